/*
 * The private data members keep the serialized names success and structure_info, while the public
 * properties expose them under Pascal-case names without changing what is serialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace AlvaVo.Interfaces
{
    [DataContract]
    public class KnowledgeSerialization
    {
        [DataMember]
        string success;
        [DataMember]
        List<StructureInfoEx> structure_info;
        public string Success { get { return success; } set { success = value; } }
        public List<StructureInfoEx> StructureInfo { get { return structure_info; } set { structure_info = value; } }
    }
}
