/*
 * Describes a signature listing with a count, a method string, a list of Signature items and an
 * info text. They are serialized under the private field names signature_count, method,
 * signature_list and info.
 */
#pragma warning disable 1591
namespace SolroRa.Interface
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [System.Runtime.Serialization.DataContractAttribute()]
    public class SignatureReturn
    {
        /// <summary>
        /// signature_count is read on its own, and nothing here checks it against the length of the
        /// list; a missing key gives 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private int signature_count;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string method;

        /// <summary>
        /// A missing or null signature_list leaves the property null, not an empty list.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private System.Collections.Generic.List<Signature> signature_list;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string info;

        public int SignatureCount
        {
            get
            {
                return this.signature_count;
            }
            set
            {
                this.signature_count = value;
            }
        }

        public string Method
        {
            get
            {
                return this.method;
            }
            set
            {
                this.method = value;
            }
        }

        public List<Signature> SignatureList
        {
            get
            {
                return this.signature_list;
            }
            set
            {
                this.signature_list = value;
            }
        }

        public string Info
        {
            get
            {
                return this.info;
            }
            set
            {
                this.info = value;
            }
        }
    }
}
#pragma warning restore 1591
