#region

using System.Runtime.Serialization;
using AlvaVo.BraneTec.entities;
using AlvaVo.BraneTec;

#endregion

namespace AlvaVo.BraneTec.Entities
{
    #region

    #region

    #region

    /// <summary>
    /// Holds the stored settings as one serializable unit. Only fields marked DataMember are
    /// written and read.
    /// </summary>
    [DataContract]
    public class ConfigInfo
    {
        [DataMember] public Cookie cookie;
        [DataMember] public OssConfig ossConfig;
        [DataMember] public OperationInfo opInfo;
        [DataMember] public LoginInfo logininfo;
    }

    #endregion
}
#endregion

#endregion
