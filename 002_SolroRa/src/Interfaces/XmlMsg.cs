// A product of the local product list: its name with the stage (xdid) and subject (xkid) ids.
namespace SolroRa.Interfaces
{
    public class XmlMsg
    {
        public string Name { get; set; }
        public string XdID { get; set; }
        public string XkID { get; set; }
    }
}
