/*
 * Holds a subject version's name and id in private fields marked for data-contract serialization,
 * so a serializer reads and writes the fields themselves; the public properties only wrap them.
 */
using System.Runtime.Serialization;

namespace SolroRa.AlnoTro
{
    [DataContract]
    public class CrmSubjectVersion
    {
        [DataMember]
        private string version_name;
        [DataMember]
        private string version_id;

        public string VersionName
        {
            get { return version_name; }
            set { version_name = value; }
        }
        public string VersionId
        {
            get { return version_id; }
            set { version_id = value; }
        }
    }
}
