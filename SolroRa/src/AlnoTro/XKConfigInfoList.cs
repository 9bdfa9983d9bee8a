using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.AlnoTro
{
    [DataContract]
    public class XKConfigInfoList
    {
        [DataMember]
        private bool success;
        [DataMember]
        private List<XKConfigInfo> list;

        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        public List<XKConfigInfo> List
        {
            get { return list; }
            set { list = value; }
        }
    }
}
