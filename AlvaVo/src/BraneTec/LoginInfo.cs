/*
 * A data contract with two integer counts and a string list, each a data member serialized under
 * its own field name.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using AlvaVo.BraneTec.Entities;
using System.Runtime.Serialization;

namespace AlvaVo.BraneTec
{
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
