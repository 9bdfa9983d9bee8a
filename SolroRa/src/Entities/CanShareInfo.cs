/*
 * Serializable data contract that carries two boolean flags under the member names can_share and
 * success.
 */
using System;
using System.Runtime.Serialization;

namespace SolroRa.Entities
{
    [DataContract]
    public class CanShareInfo
    {
        [DataMember]
        public Boolean can_share { set; get; }
        [DataMember]
        public Boolean success { set; get; }
    }
}
