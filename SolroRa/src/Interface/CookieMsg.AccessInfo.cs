using System.Runtime.Serialization;
using SolroRa.AlnoTro;

namespace SolroRa.Interface
{
    public partial class CookieMsg
    {
        [DataMember]
        private string q_access_token;

        [DataMember]
        private string plat_name;

        /// <summary>
        /// The products and modules the user is licensed for.
        /// </summary>
        [DataMember]
        private CrmInfo user_crm_info;

        public string Q_access_token
        {
            get { return q_access_token; }
            set { q_access_token = value; }
        }

        public string Plat_name
        {
            get { return plat_name; }
            set { plat_name = value; }
        }

        public CrmInfo UserCrmInfo
        {
            get { return user_crm_info; }
            set { user_crm_info = value; }
        }
    }
}
