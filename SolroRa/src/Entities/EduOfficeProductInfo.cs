/*
 * Carries five string values as auto-properties with no defaults or checks, so each stays null
 * until it is set.
 */
namespace SolroRa.Entities
{
    /// <summary>
    /// 线上产品信息
    /// </summary>
    public class EduOfficeProductInfo
    {

        public string ID { get; set; }

        public string VersionId { get; set; }

        public string VersionCode { get; set; }

        public string TS { get; set; }

        public string SchemeId { get; set; }
    }



}
