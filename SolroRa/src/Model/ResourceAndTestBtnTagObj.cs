namespace SolroRa.Model
{
    public class ResourceAndTestBtnTagObj
    {
        public string TagLabel { get; set; }
        public string SchemId { get; set; }
    }
}
