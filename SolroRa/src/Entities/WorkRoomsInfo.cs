/*
 * Data contract for a workroom response. DataMember sits on the private fields, so the serializer
 * reads and writes success, workroom_ids and workroom_list directly, and the public properties are
 * only wrappers. If a key is absent, its field keeps its default, so the list stays null.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Entities
{
    /// <summary>
    /// 工作室信息
    /// 2012-01-15
    /// </summary>

    [DataContract]
    public class WorkRoomsInfo
    {
        [DataMember]
        private Boolean success;

        public Boolean Success
        {
            get { return success; }
            set { success = value; }
        }

        [DataMember]
        private String workroom_ids;

        public String Workroom_ids
        {
            get { return workroom_ids; }
            set { workroom_ids = value; }
        }

        [DataMember]
        private List<WorkRoomInfo> workroom_list;
        public List<WorkRoomInfo> Workroom_list
        {
            get { return workroom_list; }
            set { workroom_list = value; }
        }
    }
}
