using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Interface
{
    /// <summary>
    /// Reply of apptype/get_apptype: the usage types of a scheme.
    /// </summary>
    [DataContract]
    public class UsingType_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public List<UsingType> list { get; set; }
    }

    [DataContract]
    public class UsingType
    {
        [DataMember]
        public string app_type_id { get; set; }
        [DataMember]
        public string app_type_name { get; set; }
    }

    /// <summary>
    /// Reply of getGroupList; the key group_List has an upper-case L, as in ShareRange_List.
    /// </summary>
    [DataContract]
    public class Group_list
    {
        [DataMember]
        private List<WebGroup> group_List;

        public List<WebGroup> Group_List
        {
            get { return group_List; }
            set { group_List = value; }
        }
    }

    [DataContract]
    public class WebGroup
    {
        [DataMember]
        private string group_id;
        [DataMember]
        private string group_name;

        public string Group_id
        {
            get { return group_id; }
            set { group_id = value; }
        }

        public string Group_name
        {
            get { return group_name; }
            set { group_name = value; }
        }
    }

    /// <summary>
    /// Reply of teacher/classList.
    /// </summary>
    [DataContract]
    public class TestClass_List
    {
        [DataMember]
        public string success { get; set; }
    }

    /// <summary>
    /// Reply of getALLTopicListByTeacherID.
    /// </summary>
    [DataContract]
    public class Topic_List
    {
        [DataMember]
        public string success { get; set; }
    }

    /// <summary>
    /// Reply of getPersonXdkm: what the user last worked on. xdkm_list holds, in order, stage id,
    /// subject id, stage name, subject name, scheme id, tree node id, "1" when a tree path follows,
    /// and the comma-separated tree path.
    /// </summary>
    [DataContract]
    public class LastLogin_list
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string[] xdkm_list { get; set; }
    }
}
