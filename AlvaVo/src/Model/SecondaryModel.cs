/*
 * Holds two strings, Success and Info, with DataMember set on the private fields. A
 * DataContractSerializer therefore reads and writes the fields themselves, and it skips field
 * initializers, so the "" defaults hold only for objects built with new.
 */
using System.Xml.Serialization;

namespace AlvaVo.Model
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class SecondaryModel
    {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string success = "";

        public string Success
        {
            get { return success; }
            set { success = value; }
        }

         [System.Runtime.Serialization.DataMemberAttribute()]
        private string info = "";

         public string Info
        {
            get { return info; }
            set { info = value; }
        }
    }
}
