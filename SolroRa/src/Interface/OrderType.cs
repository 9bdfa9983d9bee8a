namespace SolroRa.Interface
{
    public class OrderType
    {
        public string OrderName
        {
            get;
            set;
        }
    }
    /// <summary>
    /// One file to download: its source URL, its local name and its checksum. All three fields
    /// start null.
    /// </summary>
    public class DownloadInfo
    {
        /// <summary>
        /// 下载地址
        /// </summary>
        public string URL;
        /// <summary>
        /// 下载后的名称
        /// </summary>
        public string FileName;

        /// <summary>
        /// 效验码
        /// </summary>
        public string MD5;
    }
}
