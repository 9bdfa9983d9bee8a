/*
 * Wraps a reply that pairs an OrgInfo with a list of Share items, a group-share flag and a success
 * value. All of them are bound through the private DataMember fields, so the JSON keys are
 * groupInfo, hasGroupShare, orgInfo and success.
 */
#pragma warning disable 1591

namespace MiveTix.entities
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    [System.Runtime.Serialization.DataContractAttribute()]
    public class ResShareRange
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private System.Collections.Generic.List<Share> groupInfo;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private bool hasGroupShare;

        [System.Runtime.Serialization.DataMemberAttribute()]
        private OrgInfo orgInfo;

        /// <summary>
        /// success is held as a string rather than a bool. When its key is missing it stays null,
        /// as do groupInfo and orgInfo, while hasGroupShare stays false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string success;

        public List<Share> GroupInfo
        {
            get
            {
                return this.groupInfo;
            }
            set
            {
                this.groupInfo = value;
            }
        }

        public bool HasGroupShare
        {
            get
            {
                return this.hasGroupShare;
            }
            set
            {
                this.hasGroupShare = value;
            }
        }

        public OrgInfo OrgInfo
        {
            get
            {
                return this.orgInfo;
            }
            set
            {
                this.orgInfo = value;
            }
        }

        public string Success
        {
            get
            {
                return this.success;
            }
            set
            {
                this.success = value;
            }
        }
    }
}
#pragma warning restore 1591
