/*
 * Turns download-size notifications into DownMsg objects and pushes them to whatever handler is
 * attached to doSendMsg. Each OnDownloadSize variant builds a new message with tag 1 and the total
 * size. They differ only in which UI targets travel with it: a Loading view, a tool-strip progress
 * bar with its control and ManagerVarible, or none. Nothing is sent when no handler is attached,
 * and speed is never set here.
 */
namespace SolroRa.MutThreadDownLoadFile
{
    using SolroRa.Model;
using SolroRa.Views;
using System.Windows.Forms;

/// <summary>
    /// 下载进度监听器
    /// </summary>
    public class DownloadProgressListener : IDownloadProgressListener
    {
        public delegate void dlgSendMsg(DownMsg msg);
        /// <summary>
        /// Public delegate field; callers assign or combine handlers, and each one is invoked
        /// synchronously on the notifying thread.
        /// </summary>
        public dlgSendMsg doSendMsg;
        /// <summary>
        /// 下载总大小
        /// </summary>
        /// <param name="size">总大小</param>
        public void OnDownloadSize(long size,Loading load1)
        {
            DownMsg msg = new DownMsg();
            msg.size = size;
            msg.tag = 1;
            msg.load = load1;
            if (this.doSendMsg != null)
            {
                this.doSendMsg.Invoke(msg);
            }
        }

        public void OnDownloadSize1(long size, ToolStripProgressBar load1, ManagerVarible strType,UserControl control)
        {
            DownMsg msg = new DownMsg();
            msg.size = size;
            msg.Control = control;
            msg.strType = strType;
            msg.tag = 1;
            msg.load1 = load1;
            if (this.doSendMsg != null)
            {
                this.doSendMsg.Invoke(msg);
            }
        }

        public void OnDownloadSize2(long size)
        {
            DownMsg msg = new DownMsg();
            msg.size = size;           
            msg.tag = 1;          
            if (this.doSendMsg != null)
            {
                this.doSendMsg.Invoke(msg);
            }
        }

    }

    public class DownMsg
    {
        public int tag { set; get; }
        public long size { set; get; }
        public float speed { set; get; }

        public ToolStripProgressBar load1 { set; get; }
        public Loading load { set; get; }
        public ManagerVarible strType { set; get; }
        public UserControl Control { set; get; }
    }
}
