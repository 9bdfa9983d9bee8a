using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SolroRa.Interface
{
    /// <summary>
    /// 试卷类型列表（question/getPaperTypeList 的回复）
    /// </summary>
    public partial class PaperTypes
    {
        [DataMember(Name = "paper_type_list")]
        public List<PaperType> PaperTypeLst { get; set; }
    }

    [DataContract]
    public class PaperType
    {
        [DataMember(Name = "id")]
        public string Id { get; set; }
        [DataMember(Name = "type_name")]
        public string TypeName { get; set; }
    }
}
