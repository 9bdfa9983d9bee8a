/*
 * Groups cookie, OssConfig, operation and login settings as data-contract members, so a
 * data-contract serializer can handle the whole configuration as one object.
 */
#region

using System.Runtime.Serialization;
using SolroRa.BraneTec.entities;
using SolroRa.BraneTec;

#endregion

namespace SolroRa.BraneTec.Entities
{
    #region

    #region

    #region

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
