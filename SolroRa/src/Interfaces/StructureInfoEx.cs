using System.Runtime.Serialization;

namespace SolroRa.Interfaces
{
    [DataContract]
    public class StructureInfoEx
    {
        [DataMember]
        private string structure_id;
        [DataMember]
        private string structure_name;

        public string StructureId
        {
            get { return structure_id; }
            set { structure_id = value; }
        }

        public string StructureName
        {
            get { return structure_name; }
            set { structure_name = value; }
        }
    }
}
