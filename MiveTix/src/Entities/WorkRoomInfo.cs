/*
 * Describes a workroom as a data contract with a name and an integer id, serialized under the
 * private field names name and workroom_id.
 */
#pragma warning disable 1591
namespace MiveTix.Entities
{
    using System.Runtime.Serialization;

    /// <summary>
    /// 备课室实体类
    /// </summary>
    [DataContract]
    public class WorkRoomInfo
    {
        [DataMember]
        private string name;

        /// <summary>
        /// 备课室名称
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// workroom_id is an int, so a missing key yields 0 rather than null.
        /// </summary>
        [DataMember]
        private int workroom_id;

        /// <summary>
        /// 备课室ID
        /// </summary>
        public int Workroom_id
        {
            get
            {
                return this.workroom_id;
            }
            set
            {
                this.workroom_id = value;
            }
        }
    }
}
#pragma warning restore 1591
