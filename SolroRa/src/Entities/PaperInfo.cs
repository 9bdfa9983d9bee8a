/*
 * Data contract for a paper response: a success flag and four ID strings. Member names are the
 * lowercase property names as written, so incoming keys must match them exactly.
 */
using System;
using System.Runtime.Serialization;
using System.Web.Script.Serialization;
namespace SolroRa.Entities
{
    [DataContract]
    public class PaperInfo
    {

        [DataMember]
        public Boolean success { get; set; }

        [DataMember]
        public String paper_id_char { get; set; }

        [DataMember]
        public String paper_base_id { get; set; }

        [DataMember]
        public String paper_info_id { get; set; }

        [DataMember]
        public String paper_myinfo_id { get; set; }
        
    }
}
