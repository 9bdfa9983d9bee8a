/*
 * Data-contract record for a workroom's name and numeric id. The DataMember attributes are on the
 * private fields, so the serialized member names are name and workroom_id, and the properties only
 * wrap those fields.
 */
using System.Runtime.Serialization;

namespace AlvaVo.Entities
{
    /// <summary>
    /// 工作室信息
    /// </summary>
    [DataContract]
    public class WorkRoomInfo
    {
        [DataMember]
        private string name;
        [DataMember]
        private int workroom_id;
        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public int Workroom_id
        {
            get { return workroom_id; }
            set { workroom_id = value; }
        }
    }
}
