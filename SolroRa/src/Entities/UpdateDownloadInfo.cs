/*
 * Mutable settings for one download: source URL, save path, expected MD5, retry cap, two
 * update-info flags and a download type.
 */
namespace SolroRa.Entities
{
    public class UpdateDownloadInfo
    {
        public string DownloadUrl;
        public string SavePath;
        public string FileMd5;
        public int RetryMaxCount;
        public bool GetManualUpdateInfo;
        public bool ErrorOccursWhenGettingUpdateInfo;

        public EnumDownloadType DownloadType;

        /// <summary>
        /// Defaults are three retries, both flags false and the normal type; the string fields stay
        /// null until set.
        /// </summary>
        public UpdateDownloadInfo()
        {
            RetryMaxCount = 3;
            GetManualUpdateInfo = false;
            ErrorOccursWhenGettingUpdateInfo = false;
            DownloadType = EnumDownloadType.DownloadTypeNormal;
        }
    }
}
