/*
 * Holds a scheme's display name and its ID as plain strings.
 */
namespace SolroRa.Interface
{
    /// <summary>
    /// 方案实体类
    /// </summary>
    public class Scheme
    {
        public string SchemeName { get; set; }

        public string SchemeId { get; set; }
    }
}
