using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Model
{
    [DataContract]
    public class StructureInfos
    {
        [DataMember]
        private bool success;
        [DataMember]
        private List<StructureInfo> structures;

        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        public List<StructureInfo> Structures
        {
            get { return structures; }
            set { structures = value; }
        }
    }
}
