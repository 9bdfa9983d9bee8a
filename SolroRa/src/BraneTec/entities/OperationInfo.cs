using System.Runtime.Serialization;

namespace SolroRa.BraneTec.entities
{
    /// <summary>
    /// 用户操作实体类(使用频率修改使用)
    /// </summary>
    [DataContract]
    public class OperationInfo
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        [DataMember]
        public string type;
        /// <summary>
        /// Serialized under the member name, so the field name is the wire key. The empty-typed
        /// name field holds the file type, beside the resource type and the numeric resource ID.
        /// </summary>
        [DataMember]
        public string filetype;

        /// <summary>
        /// 主题类型
        /// </summary>
        [DataMember]
        public string resourcetype;

        /// <summary>
        /// 所属机构ID
        /// </summary>
        [DataMember]
        public string ownerid;

        /// <summary>
        /// 主题ID
        /// </summary>
        [DataMember]
        public int resourceid;

        /// <summary>
        /// 文件唯一标识
        /// </summary>
        [DataMember]
        public string paper_id_char;

        /// <summary>
        /// 资源查重Code
        /// </summary>
        [DataMember]
        public string addResCode;

        /// <summary>
        /// 教案/课件推送Url
        /// </summary>
        [DataMember]
        public string icomet_url;
    }
}
