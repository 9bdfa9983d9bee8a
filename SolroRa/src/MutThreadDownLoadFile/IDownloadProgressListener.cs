/*
 * Callback interface for download progress: each method receives a size and differs in which
 * progress display, if any, it also gets.
 */
namespace SolroRa.MutThreadDownLoadFile
{
    public interface IDownloadProgressListener
    {
        void OnDownloadSize(long size, Views.Loading load1);
        void OnDownloadSize1(long size, System.Windows.Forms.ToolStripProgressBar load1, Model.ManagerVarible strType, System.Windows.Forms.UserControl control);
        void OnDownloadSize2(long size);
    }
}
