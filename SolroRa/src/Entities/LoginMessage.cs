/*
 * Data contracts for a login reply. DataMember sits on the private fields, so the serializer uses
 * the names service_code and service_content, while code uses ServiceCode and ServiceContent.
 */
using SolroRa.Interfaces;
using System.Runtime.Serialization;

namespace SolroRa.Entities
{
    [DataContract]
    public class BaseMessage
    {
        [DataMember]
        private string service_code;

        public string ServiceCode
        {
            get { return service_code; }
            set { service_code = value; }
        }
    }

    [DataContract]
    public class LoginMessage : BaseMessage
    {
        [DataMember]
        private TokenInfo service_content;

        public TokenInfo ServiceContent
        {
            get { return service_content; }
            set { service_content = value; }
        }
    }

}
