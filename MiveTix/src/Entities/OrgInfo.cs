#pragma warning disable 1591

namespace MiveTix.entities
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Only members marked DataMember are serialized, and the properties below carry no attribute,
    /// so they add no keys of their own and no value appears twice.
    /// </summary>
    [System.Runtime.Serialization.DataContractAttribute()]
    public class OrgInfo
    {
        /// <summary>
        /// A key missing from the input leaves its field null, since data members are optional by
        /// default and no constructor or initializer sets them.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string BUREAU_ID;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string BUREAU_NAME;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string DISTRICT_ID;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string DISTRICT_NAME;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string IDENTITY_ID;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string ORG_ID;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string ORG_NAME;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string PERSON_ID;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string CITY_ID;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string CITY_NAME;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string PROVINCE_ID;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private string PROVINCE_NAME;

        /// <summary>
        /// The properties add no checks or conversion, so a null or empty value is stored and
        /// returned exactly as given.
        /// </summary>
        public string BureauId
        {
            get
            {
                return this.BUREAU_ID;
            }
            set
            {
                this.BUREAU_ID = value;
            }
        }

        public string BureauName
        {
            get
            {
                return this.BUREAU_NAME;
            }
            set
            {
                this.BUREAU_NAME = value;
            }
        }

        public string DistrictId
        {
            get
            {
                return this.DISTRICT_ID;
            }
            set
            {
                this.DISTRICT_ID = value;
            }
        }

        public string DistrictName
        {
            get
            {
                return this.DISTRICT_NAME;
            }
            set
            {
                this.DISTRICT_NAME = value;
            }
        }

        public string IdentityId
        {
            get
            {
                return this.IDENTITY_ID;
            }
            set
            {
                this.IDENTITY_ID = value;
            }
        }

        public string OrgId
        {
            get
            {
                return this.ORG_ID;
            }
            set
            {
                this.ORG_ID = value;
            }
        }

        public string OrgName
        {
            get
            {
                return this.ORG_NAME;
            }
            set
            {
                this.ORG_NAME = value;
            }
        }

        public string PersonId
        {
            get
            {
                return this.PERSON_ID;
            }
            set
            {
                this.PERSON_ID = value;
            }
        }

        public string CityId
        {
            get
            {
                return this.CITY_ID;
            }
            set
            {
                this.CITY_ID = value;
            }
        }

        public string CityName
        {
            get
            {
                return this.CITY_NAME;
            }
            set
            {
                this.CITY_NAME = value;
            }
        }

        /// <summary>
        /// The province, city and district ids sit beside their names, and nothing here checks that
        /// ids and names agree with one another; each is set on its own.
        /// </summary>
        public string ProvinceId
        {
            get
            {
                return this.PROVINCE_ID;
            }
            set
            {
                this.PROVINCE_ID = value;
            }
        }

        public string ProvinceName
        {
            get
            {
                return this.PROVINCE_NAME;
            }
            set
            {
                this.PROVINCE_NAME = value;
            }
        }
    }
}
#pragma warning restore 1591
