/*
 * Five zero-based selector values; IDownloadProgressListener.OnDownloadSize1 receives one of them
 * as strType.
 */
namespace SolroRa.Model
{
    public enum ManagerVarible
    {
        ziyunaku = 0,
        beikeku = 1,
        shijuanku = 2,
        shitiku = 3,
        gongju = 4,
    }
}
