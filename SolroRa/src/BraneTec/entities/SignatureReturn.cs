/*
 * Holds the result of a signature query: a count, a method text, a list of Signature entries and
 * an info text, all read and written through DataContractSerializer.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.BraneTec.entities
{
    [DataContract]
    public class SignatureReturn
    {
        /// <summary>
        /// Only these private fields carry DataMember, so the serialized names are the field names,
        /// such as signature_count, not the property names.
        /// </summary>
        [DataMember]
        private int signature_count;
        [DataMember]
        private string method;
        [DataMember]
        private List<Signature> signature_list;
        [DataMember]
        private string info;
      

        /// <summary>
        /// 数量
        /// </summary>
        public int SignatureCount
        {
            // Stored separately from SignatureList, and nothing here keeps the count and the list
            // in step.
            get { return signature_count; }
            set { signature_count = value; }
        }

        public string Method
        {
            get { return method; }
            set { method = value; }
        }
        /// <summary>
        /// 签名人列表
        /// </summary>
        public List<Signature> SignatureList
        {
            get { return signature_list; }
            set { signature_list = value; }
        }

        public string Info
        {
            get { return info; }
            set { info = value; }
        }
    }
}
