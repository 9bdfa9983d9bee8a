namespace DsOfficeExchangeDll.com.evredor.Bean
{
    /// <summary>
    /// 服务器验证信息中单个产品的结果（itembeanMap 的值）
    /// </summary>
    public class ItemBean
    {
        public int is_success { get; set; }
        public string is_anonymous { get; set; }
        public string message { get; set; }
    }
}
