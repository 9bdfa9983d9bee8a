/*
 * Data-contract object holding two strings, Success and Info, that default to empty. The
 * DataMember attributes sit on the private fields, so serialization reads and writes those fields.
 */
using System.Runtime.Serialization;

namespace SolroRa.Model
{
    /// <summary>
    /// 二期测试调试用结构
    /// </summary>
    [DataContract]
    public class SecondaryModel
    {
        public string Success
        {
            get { return success;  }
            set { success = value; }
        }

        public string Info
        {
            get { return info; }
            set { info = value; }
        }

        [DataMember]
        private string success = "";
        [DataMember]
        private string info = "";
    }
}
