/*
 * Holds the update download settings got from the server: the file's source, its save path, the
 * MD5 to check it against and a retry limit. It is a plain mutable object with public fields, and
 * its constructor only sets defaults.
 */
namespace AlvaVo.Entities
{
    /// <summary>
    /// 从服务端得到的更新信息结构
    /// </summary>
    public class UpdateDownloadInfo
    {
        /// <summary>
        /// 下载地址
        /// </summary>
        public string DownloadUrl;
        /// <summary>
        /// 保存路径
        /// </summary>
        public string SavePath;
        /// <summary>
        /// 校验MD5
        /// </summary>
        public string FileMd5;
        /// <summary>
        /// 重试次数
        /// </summary>
        public int RetryMaxCount;
        /// <summary>
        /// 手动
        /// </summary>
        public bool GetManualUpdateInfo;
        /// <summary>
        /// 发生错误
        /// </summary>
        public bool ErrorOccursWhenGettingUpdateInfo;
        /// <summary>
        /// 下载类型
        /// </summary>
        public EnumDownloadType DownloadType;

        /// <summary>
        /// 构造函数
        /// </summary>
        public UpdateDownloadInfo()
        {
            // A new instance allows 3 retries and marks neither a manual update nor an error, with
            // normal download type, until a caller changes them.
            RetryMaxCount = 3;
            GetManualUpdateInfo = false;
            ErrorOccursWhenGettingUpdateInfo = false;
            DownloadType = EnumDownloadType.DownloadTypeNormal;
        }
    }
}
