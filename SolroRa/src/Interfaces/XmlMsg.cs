namespace SolroRa.Interfaces
{
    public class XmlMsg
    {
        public string Name { get; set; }
        public string XdID { get; set; }
        public string XkID { get; set; }
    }
}
