namespace SolroRa.Interface
{
    public class GetQueryRange
    {
        public GetQueryRange(string m_GroupName, string m_GroupId)
        {
            this.GroupName = m_GroupName;
            this.GroupId = m_GroupId;
        }

        public string GroupName
        {
            get;
            set;
        }

        public string GroupId
        {
            get;
            set;
        }
    }
}
