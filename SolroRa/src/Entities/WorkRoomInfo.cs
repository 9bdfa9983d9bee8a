/*
 * Data contract pairing a work room name with its integer id, each wrapped in a get/set property.
 */
using System;
using System.Runtime.Serialization;

namespace SolroRa.Entities
{
    /// <summary>
    /// 工作室列表信息
    /// </summary>
    [DataContractAttribute]
    public class WorkRoomInfo
    {
        [DataMemberAttribute]
        private String name;
        public String Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        /// <summary>
        /// Serialized under the field names name and workroom_id; if workroom_id is absent from the
        /// input, it deserializes as 0.
        /// </summary>
        [DataMemberAttribute]
        private int workroom_id;
        public int Workroom_id
        {
            get
            {
                return workroom_id;
            }
            set
            {
                workroom_id = value;
            }

        }

    }
}
