/*
 * Three download kinds; version info is zero and so the default.
 */
namespace SolroRa.Entities
{
    public enum EnumDownloadType
    {
        DownloadTypeVersionInfo = 0,
        DownloadTypeVersionContent = 1,
        DownloadTypeNormal = 2,
    }
}
