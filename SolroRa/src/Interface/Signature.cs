using System.Runtime.Serialization;

namespace SolroRa.Interface
{
    /// <summary>
    /// The OSS signature and its time for one file of a batch signature request; file_name and key
    /// echo the request item.
    /// </summary>
    [DataContract]
    public class Signature
    {
        [DataMember]
        private string file_name;
        [DataMember]
        private string key;
        [DataMember]
        private string signature;
        [DataMember]
        private string signature_time;

        public string FileName
        {
            get { return file_name; }
            set { file_name = value; }
        }

        public string Key
        {
            get { return key; }
            set { key = value; }
        }

        public string Sign
        {
            get { return signature; }
            set { signature = value; }
        }

        public string SignatureTime
        {
            get { return signature_time; }
            set { signature_time = value; }
        }
    }
}
