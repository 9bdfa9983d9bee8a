using System.Runtime.Serialization;

namespace SolroRa.Interfaces
{
    [DataContractAttribute]
    public class QuestionType
    {
        [DataMember]
        private string qt_id;

        [DataMember]
        private string qt_name;

        [DataMember]
        private string qt_type;

        public string Qt_id
        {
            get { return qt_id; }
            set { qt_id = value; }
        }

        public string Qt_name
        {
            get { return qt_name; }
            set { qt_name = value; }
        }

        public string Qt_type
        {
            get { return qt_type; }
            set { qt_type = value; }
        }
    }
}
