namespace SolroRa.Interfaces
{
    public class UpLoadMessage
    {
        public UpLoadMessage(string id,string name,bool org){
            upLoadMessage_id = id;
            upLoadMessage_name = name;
            is_org = org;

        }
        public string upLoadMessage_id
        {
            get;
            set;
        }
        public string upLoadMessage_name
        {
            get;
            set;
        }
        public bool is_org
        {
            get;
            set;
        }
    }
}
