/*
 * Data contract for a success flag and an avatar file id. The private fields carry [DataMember],
 * so they serialize as success and avatar_file_id, and the properties only wrap them.
 */
using System.Runtime.Serialization;

namespace SolroRa.Model
{
    [DataContract]
    public class UserImageModel
    {
        [DataMember]
        private bool success;
        public bool Success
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
        [DataMember]
        private string avatar_file_id = "";
        public string Avatar_file_id
        {
            get
            {
                return avatar_file_id;
            }
            set
            {
                avatar_file_id = value;
            }
        }
    }
}
