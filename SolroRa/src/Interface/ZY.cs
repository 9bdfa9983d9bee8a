using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Interface
{
    /// <summary>
    /// One page of resources. The paging fields are strings, as in GetWorkRoomRes_List.
    /// </summary>
    [DataContract]
    public class ZY_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalRow { get; set; }
        [DataMember]
        public string pageNumber { get; set; }
        [DataMember]
        public string pageSize { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public List<ZY> list { get; set; }
    }

    /// <summary>
    /// One resource; the fields the offline cache (BLL) fills from its rows.
    /// </summary>
    [DataContract]
    public class ZY
    {
        [DataMember]
        public string iid { get; set; }
        [DataMember]
        public string resource_id_int { get; set; }
        [DataMember]
        public string resource_id_char { get; set; }
        [DataMember]
        public string resource_title { get; set; }
        [DataMember]
        public string resource_type { get; set; }
        [DataMember]
        public string resource_type_name { get; set; }
        [DataMember]
        public string resource_format { get; set; }
        [DataMember]
        public string resource_page { get; set; }
        [DataMember]
        public string resource_size { get; set; }
        [DataMember]
        public string resource_size_int { get; set; }
        [DataMember]
        public string create_time { get; set; }
        [DataMember]
        public string down_count { get; set; }
        [DataMember]
        public string file_id { get; set; }
        [DataMember]
        public string thumb_id { get; set; }
        [DataMember]
        public string preview_status { get; set; }
        [DataMember]
        public string structure_id { get; set; }
        [DataMember]
        public string parent_structure_name { get; set; }
        [DataMember]
        public string scheme_id_int { get; set; }
        [DataMember]
        public string person_id { get; set; }
        [DataMember]
        public string person_name { get; set; }
        [DataMember]
        public string width { get; set; }
        [DataMember]
        public string height { get; set; }
        [DataMember]
        public string bk_type_name { get; set; }
        [DataMember]
        public string beike_type { get; set; }
        [DataMember]
        public string material_type { get; set; }
        [DataMember]
        public string for_urlencoder_url { get; set; }
        [DataMember]
        public string for_iso_url { get; set; }
    }

    /// <summary>
    /// One page of the user's own resources.
    /// </summary>
    [DataContract]
    public class MyZY_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public string totalPage { get; set; }
        [DataMember]
        public List<MyZY> list { get; set; }
    }

    [DataContract]
    public class MyZY
    {
        [DataMember]
        public string resource_id_char { get; set; }
        [DataMember]
        public string resource_title { get; set; }
        [DataMember]
        public string resource_format { get; set; }
        [DataMember]
        public string create_time { get; set; }
        [DataMember]
        public string file_id { get; set; }
        [DataMember]
        public string thumb_id { get; set; }
        [DataMember]
        public string for_urlencoder_url { get; set; }
    }

    /// <summary>
    /// A single subject-tool resource; res_info is one object, as in ResourceByChar_List.
    /// </summary>
    [DataContract]
    public class Toolres_List
    {
        [DataMember]
        public string success { get; set; }
        [DataMember]
        public Toolres res_info { get; set; }
    }

    [DataContract]
    public class Toolres : ZY
    {
        [DataMember]
        public string release_status { get; set; }
    }

    /// <summary>
    /// Generation type of a subject-tool resource.
    /// </summary>
    [DataContract]
    public class Tool_Ttpe
    {
        [DataMember]
        public string generation_type { get; set; }
    }
}
