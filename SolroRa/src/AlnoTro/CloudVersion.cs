/*
 * Data-contract types for a version list tree. An SSVT node holds an xd_name, an xk_id, an xk_name
 * and a list of CrmSubjectVersion entries, each with a version name and id. Serialization works on
 * the private fields, so their snake_case names are the contract member names.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.AlnoTro
{
    /// <summary>
    /// 版本按 学段 学科 版本 组织的 版本列表树 之 学段
    /// </summary>
    [DataContract]
    public class SSVT
    {
        [DataMember]
        private string xd_name;
        [DataMember]
        private string xk_id;
        [DataMember]
        private string xk_name;
        /// <summary>
        /// Nothing here creates this list, so it stays null until it is set or filled by
        /// deserialization, and readers must check for null before iterating.
        /// </summary>
        [DataMember]
        private List<CrmSubjectVersion> version_list;
        public string XdName
        {
            get { return xd_name; }
            set { xd_name = value; }
        }
        public string XkId
        {
            get { return xk_id; }
            set { xk_id = value; }
        }
        public string XkName
        {
            get { return xk_name; }
            set { xk_name = value; }
        }
        public List<CrmSubjectVersion> VersionList
        {
            get { return version_list; }
            set { version_list = value; }
        }
    }

    /// <summary>
    /// 版本
    /// </summary>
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
