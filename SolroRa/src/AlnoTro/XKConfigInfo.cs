/*
 * Holds nine strings and a success flag as a data contract. The [DataMember] attributes sit on the
 * private fields, so a DataContract serializer reads and writes them under the field names, such
 * as product_id and structure_name. The public properties only get and set those fields. The
 * empty-string initializers apply only to objects made with new: DataContract serializers create
 * instances without running constructors or initializers, so a field missing from the payload
 * stays null.
 */
using System.Runtime.Serialization;
namespace SolroRa.AlnoTro
{
    [DataContract]
    public class XKConfigInfo
    {
        [DataMember]
        private string id = "";
        [DataMember]
        private string xdid = "";
        [DataMember]
        private bool success;
        [DataMember]
        private string xkid = "";
        [DataMember]
        private string product_id = "";
        [DataMember]
        private string name = "";
        [DataMember]
        private string scheme_id = "";
        [DataMember]
        private string info = "";
        [DataMember]
        private string structure_id = "";
        [DataMember]
        private string structure_name = "";

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public string Xdid
        {
            get { return xdid; }
            set { xdid = value; }
        }

        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        public string Xkid
        {
            get { return xkid; }
            set { xkid = value; }
        }

        public string Product_id
        {
            get { return product_id; }
            set { product_id = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Scheme_id
        {
            get { return scheme_id; }
            set { scheme_id = value; }
        }

        public string Info
        {
            get { return info; }
            set { info = value; }
        }

        public string Structure_id
        {
            get { return structure_id; }
            set { structure_id = value; }
        }

        public string Structure_name
        {
            get { return structure_name; }
            set { structure_name = value; }
        }
    }
}
