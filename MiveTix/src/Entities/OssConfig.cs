/*
 * Data contract that carries the OSS upload settings fetched before a file upload, such as the
 * access key ID, signature, bucket and file paths.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;

namespace MiveTix.Entities
{
    /// <summary>
    /// 获取上传文件前会获取OSS上传需要的参数配置等
    /// </summary>
    [DataContract]
    public class OssConfig
    {
        /// <summary>
        /// No DataMember sets a Name, so each serialized key is the field name exactly as written,
        /// with the same casing, for example OSSAccessKeyId or file_id.
        /// </summary>
        [DataMember]
        public string osspath;
        //主要用到cloudupload与file_id与filename
        [DataMember]
        public string cloudupload;
        //文件ID
        [DataMember]
        public string file_id;
        [DataMember]
        public string filename;
        //OSSAccessKeyId
        [DataMember]
        public string OSSAccessKeyId;
        //签名
        [DataMember]
        public string Signature;
        //桶
        [DataMember]
        public string bucketName;
        [DataMember]
        public string materialDownPath;
    }
}
