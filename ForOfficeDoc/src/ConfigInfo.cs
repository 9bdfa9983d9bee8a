/*
 * Data contracts describing the JSON that Form1.ParamResolve decodes from each Base64 request.
 * Because DataMember has no Name set, each JSON key must match its field name exactly, including
 * case.
 */
using System.Runtime.Serialization;

namespace ForOfficeDoc
{
    [DataContract]
    internal class ConfigInfo
    {
        [DataMember]
        public Cookie cookie;

        [DataMember]
        public OssConfig ossConfig;

        /// <summary>
        /// An opInfo.filetype of "word" routes a task to Word; any other value routes it to
        /// PowerPoint.
        /// </summary>
        [DataMember]
        public OperationInfo opInfo;

        [DataMember]
        public LoginInfo logininfo;
    }

    [DataContract]
    public class Cookie
    {
        [DataMember]
        public string server;

        [DataMember]
        public string person_id;

        [DataMember]
        public string identity_id;

        [DataMember]
        public string token;

        [DataMember]
        public string person_name;
    }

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
        public string materialDownPath;
    }

    [DataContract]
    public class LoginInfo
    {
        [DataMember]
        public int nowsum;

        [DataMember]
        public int allowsum;

        [DataMember]
        public System.Collections.Generic.List<string> maclist;
    }

    [DataContract]
    public class OperationInfo
    {
        [DataMember]
        public string type;

        [DataMember]
        public string filetype;

        [DataMember]
        public string resourcetype;

        [DataMember]
        public string ownerid;

        /// <summary>
        /// Together with the application type, resourceid identifies a duplicate request in
        /// Form1.IsTaskValid.
        /// </summary>
        [DataMember]
        public int resourceid;
    }
}
