/*
 * Plain data contract: every field is a string data member, so a serializer maps the storage path,
 * file identity, bucket, key id and signature by field name.
 */
using System.Runtime.Serialization;

namespace AlvaVo.BraneTec.Entities
{
    [DataContract]
    public class OssConfig
    {
        [DataMember]
        public string osspath;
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
        [DataMember]
        public string bucketName;
        [DataMember]
        public string materialDownPath;
    }

}
