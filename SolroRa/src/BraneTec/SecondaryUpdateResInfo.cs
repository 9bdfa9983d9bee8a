using System.Runtime.Serialization;

namespace SolroRa.BraneTec
{
    /// <summary>
    /// 资源属性更改类
    /// </summary>
    [DataContract]
    public class SecondaryUpdateResInfo
    {
        /// <summary>
        /// 判断方法是否成功
        /// </summary>
        [DataMember]
        public bool success;

        /// <summary>
        /// 资源类型
        /// </summary>
        [DataMember]
        public string media_type;

        /// <summary>
        /// 资源ID
        /// </summary>
        [DataMember]
        public string resource_id_int;
    }
}
