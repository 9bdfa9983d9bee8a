/*
 * Holds the object-storage settings for one upload or download as eight public string fields.
 * Every field is a [DataMember], so a DataContract serializer reads and writes them all by field
 * name. Nothing checks the values, and any field left out stays null.
 */
using System.Runtime.Serialization;

namespace SolroRa.BraneTec.Entities
{
    //读取oss配置信息
    [DataContract]
    public class OssConfig
    {
        /// <summary>
        /// 文件所在oss块中的地址，具体上传文件路径
        /// </summary>
        [DataMember]
        public string osspath;
        /// <summary>
        /// 上传文件时用的，oss配置服务返回地址。
        /// </summary>
        [DataMember]
        public string cloudupload;
        [DataMember]
        public string file_id;
        [DataMember]
        public string filename;
        [DataMember]
        public string OSSAccessKeyId;
        [DataMember]
        public string Signature;
        /// <summary>
        /// OSS块名称，固定为resources2
        /// </summary>
        [DataMember]
        public string bucketName;
        /// <summary>
        /// 需要下载的地址
        /// </summary>
        [DataMember]
        public string materialDownPath;
    }
}
