/*
 * Carries a person id and name, an identity, a token, a success value and an info text as a data
 * contract. Its values are bound through private fields and one auto-property.
 */
#pragma warning disable 1591

namespace SolroRa.Interface
{
    using System.Runtime.Serialization;

    [System.Runtime.Serialization.DataContractAttribute()]
    public partial class CookieMsg
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string person_id;

        /// <summary>
        /// success is a string, so a missing key yields null rather than false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string success;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string person_name;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string identity;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string token;

        /// <summary>
        /// Here the DataMember attribute sits on an auto-property instead of a field, so its JSON
        /// key is info. Data contract serialization needs both its get and its set accessor.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string info
        {
            get;
            set;
        }

        public string Person_id
        {
            get
            {
                return this.person_id;
            }
            set
            {
                this.person_id = value;
            }
        }

        public string Success
        {
            get
            {
                return this.success;
            }
            set
            {
                this.success = value;
            }
        }

        public string Person_name
        {
            get
            {
                return this.person_name;
            }
            set
            {
                this.person_name = value;
            }
        }

        public string Identity
        {
            get
            {
                return this.identity;
            }
            set
            {
                this.identity = value;
            }
        }

        public string Token
        {
            get
            {
                return this.token;
            }
            set
            {
                this.token = value;
            }
        }
    }
}
#pragma warning restore 1591
