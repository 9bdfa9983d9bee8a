/*
 * Serializable data contract with two integer counts and a string list, each exposed to the
 * serializer through DataMember.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace SolroRa.BraneTec
{
    // DataContract为通信数据类(类似于返回js的更灵活的模型对象)
   [DataContract]
    public class LoginInfo
    {
        [DataMember]
        public int nowsum;
        [DataMember]
        public int allowsum;
        [DataMember]
        public List<string> maclist;

    }
}
