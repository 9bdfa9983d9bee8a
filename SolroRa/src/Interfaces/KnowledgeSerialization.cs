/*
 * Data contract whose private fields are the serialized members, so the serialized names are
 * success and structure_info, while the public Success and StructureInfo properties only read and
 * write those fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Interfaces
{
    [DataContract]
    public class KnowledgeSerialization
    {
        [DataMember]
        private string success;
        [DataMember]
        private List<Interfaces.StructureInfoEx> structure_info;
        public string Success
        {
            set { success = value; }
            get { return this.success; }
        }
        public List<StructureInfoEx> StructureInfo
        {
            set { structure_info = value; }
            get { return this.structure_info; }
        }
    }
}
