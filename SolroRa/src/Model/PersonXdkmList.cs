/*
 * Data contract for a reply holding a success flag and a list of strings, read from the private
 * fields success and xdkm_list. xdkm_name has no DataMember, so the serializer skips it and it
 * stays empty.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Model
{
    [DataContract]
    public class PersonXdkmList
    {
        [DataMember]
        private bool success;

        [DataMember]
        private List<string> xdkm_list;

        public bool Success
        {
            get { return success; }
            set { success = value; }
        }

        /// <summary>
        /// 教师学段科目集合 
        /// </summary>
        public List<string> Xdkm_list
        {
            get { return xdkm_list; }
            set { xdkm_list = value; }
        }
        public string xdkm_name = "";
    }
}
