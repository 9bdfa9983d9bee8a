using System.Runtime.Serialization;

namespace SolroRa.Entities
{
    /// <summary>
    /// 二次编辑：服务器记录的原上传信息（secondary/getUploadInfoByID）
    /// </summary>
    [DataContract]
    public class UploadInfoEx
    {
        [DataMember(Name = "structure_ids")]
        public string StructureIds { get; set; }
        [DataMember(Name = "scheme_id")]
        public string SchemeId { get; set; }
        [DataMember(Name = "subject_id")]
        public string SubjectId { get; set; }
        [DataMember(Name = "share_type")]
        public string ShareType { get; set; }
        [DataMember(Name = "share_ids")]
        public string ShareIds { get; set; }
        [DataMember(Name = "checkboxids")]
        public string CheckboxIds { get; set; }
        [DataMember(Name = "group_id")]
        public string GroupId { get; set; }
        [DataMember(Name = "media_type")]
        public string MediaType { get; set; }
        [DataMember(Name = "res_type")]
        public string ResType { get; set; }
        [DataMember(Name = "bk_type")]
        public string BkType { get; set; }
        [DataMember(Name = "bk_type_name")]
        public string BkTypeName { get; set; }
        [DataMember(Name = "paper_app_type")]
        public string PaperAppType { get; set; }
        [DataMember(Name = "paper_app_type_name")]
        public string PaperAppTypeName { get; set; }
        [DataMember(Name = "paper_type")]
        public string PaperType { get; set; }
        [DataMember(Name = "obj_type")]
        public string ObjType { get; set; }
        [DataMember(Name = "pub_target")]
        public string PubTarget { get; set; }
    }
}
