namespace DsOfficeExchangeDll.com.evredor.Bean
{
    /// <summary>
    /// 待验证的产品及其验证结果
    /// </summary>
    public class ProductBean
    {
        public string KeyN { get; set; }
        public string CloudVersion { get; set; }
        /// <summary>0：失败，1：成功</summary>
        public int CheckResult { get; set; }
        /// <summary>1：网络验证，2：本地文件，3：离线使用</summary>
        public int CheckType { get; set; }
        public int IsAnonymous { get; set; }
        public int IsLogin { get; set; }
        public string ErrorMessage { get; set; } = "";
        public string EndTime { get; set; }
        public int OfflineCount { get; set; }
    }
}
