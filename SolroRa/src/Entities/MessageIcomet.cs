using System.Runtime.Serialization;

namespace SolroRa.Entities
{
    [DataContract]
    public class MessageIcomet
    {
        [DataMember]
        private string type;
        [DataMember]
        private long seq;
        [DataMember]
        private string content;

        public string Type
        {
            get { return type; }
            set { type = value; }
        }

        public long Seq
        {
            get { return seq; }
            set { seq = value; }
        }

        public string Content
        {
            get { return content; }
            set { content = value; }
        }
    }
}
