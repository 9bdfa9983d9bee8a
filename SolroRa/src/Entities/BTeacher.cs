/*
 * Holds a reply with a boolean success flag and an integer bteacher value, serialized under those
 * private field names by the DataContract serializers. Missing keys give false and 0.
 */
#pragma warning disable 1591
namespace SolroRa.Entities
{
    using System.Runtime.Serialization;

    [DataContract]
    public class BTeacher
    {
        [DataMember]
        private bool success;

        [DataMember]
        private int bteacher;

        public bool Success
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

        public int Bteacher
        {
            get
            {
                return this.bteacher;
            }
            set
            {
                this.bteacher = value;
            }
        }
    }
}
#pragma warning restore 1591
