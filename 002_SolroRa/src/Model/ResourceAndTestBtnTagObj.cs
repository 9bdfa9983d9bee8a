// Tag of the library and editing ribbon buttons: the label of the subject tab and the scheme id.
namespace SolroRa.Model
{
    public class ResourceAndTestBtnTagObj
    {
        public string TagLabel { get; set; }
        public string SchemId { get; set; }
    }
}
