/*
 * Data contract for a share range made of a Share list, a group-share flag, an OrgInfo and a
 * success value. The [DataMember] attributes sit on the private fields, so serialized member names
 * are the field names (groupInfo, hasGroupShare, orgInfo, success). The properties only pass
 * values through.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Interface
{
    [DataContractAttribute]
    public class ResShareRange
    {
        [DataMember]
        private List<Share> groupInfo;
        [DataMember]
        private bool hasGroupShare;
        [DataMember]
        private OrgInfo orgInfo;
        /// <summary>
        /// Held as a string rather than a bool, so callers compare text.
        /// </summary>
        [DataMember]
        private string success;

        public List<Share> GroupInfo
        {
            get
            {
                return groupInfo;
            }

            set
            {
                groupInfo = value;
            }
        }

        public bool HasGroupShare
        {
            get
            {
                return hasGroupShare;
            }

            set
            {
                hasGroupShare = value;
            }
        }

        public OrgInfo OrgInfo
        {
            get
            {
                return orgInfo;
            }

            set
            {
                orgInfo = value;
            }
        }

        public string Success
        {
            get
            {
                return success;
            }

            set
            {
                success = value;
            }
        }
    }
}
