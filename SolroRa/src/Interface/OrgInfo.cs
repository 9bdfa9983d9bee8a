using System.Runtime.Serialization;

namespace SolroRa.Interface
{
    [DataContractAttribute]
    public class OrgInfo
    {
        [DataMember]
        private string BUREAU_ID;
        [DataMember]
        private string BUREAU_NAME;
        [DataMember]
        private string DISTRICT_ID;
        [DataMember]
        private string DISTRICT_NAME;
        [DataMember]
        private string IDENTITY_ID;
        [DataMember]
        private string ORG_ID;
        [DataMember]
        private string ORG_NAME;
        [DataMember]
        private string PERSON_ID;

		[DataMember]
		private string CITY_ID;
		[DataMember]
		private string CITY_NAME;

		[DataMember]
		private string PROVINCE_ID;
		[DataMember]
		private string PROVINCE_NAME;

        public string BureauId
        {
            get { return BUREAU_ID; }
            set { BUREAU_ID = value; }
        }

        public string BureauName
        {
            get { return BUREAU_NAME; }
            set { BUREAU_NAME = value; }
        }

        public string DistrictId
        {
            get { return DISTRICT_ID; }
            set { DISTRICT_ID = value; }
        }

        public string DistrictName
        {
            get { return DISTRICT_NAME; }
            set { DISTRICT_NAME = value; }
        }

        public string IdentityId
        {
            get { return IDENTITY_ID; }
            set { IDENTITY_ID = value; }
        }

        public string OrgId
        {
            get { return ORG_ID; }
            set { ORG_ID = value; }
        }

        public string OrgName
        {
            get { return ORG_NAME; }
            set { ORG_NAME = value; }
        }

        public string PersonId
        {
            get { return PERSON_ID; }
            set { PERSON_ID = value; }
        }

		public string CityId
		{
			get { return CITY_ID; }
			set { CITY_ID = value; }
		}

		public string CityName
		{
			get { return CITY_NAME; }
			set { CITY_NAME = value; }
		}

		public string ProvinceId
		{
			get { return PROVINCE_ID; }
			set { PROVINCE_ID = value; }
		}

		public string ProvinceName
		{
			get { return PROVINCE_NAME; }
			set { PROVINCE_NAME = value; }
		}
    }
}
