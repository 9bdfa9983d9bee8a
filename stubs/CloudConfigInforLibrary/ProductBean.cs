// Stand-in for CloudConfigInforLibrary.Model.ProductBean: one product (subject) of the local settings, with the members the add-in reads and sets (not the real library).
namespace CloudConfigInforLibrary.Model
{
    public class ProductBean
    {
        public string ProductName { get; set; }
        public string ProductId { get; set; }
        public string SchemeId { get; set; }
        public string XkId { get; set; }
        public string XdId { get; set; }
        public string Structure_id { get; set; }
        public string Structure_name { get; set; }
        public string CloudVersion { get; set; } = "";
    }
}
