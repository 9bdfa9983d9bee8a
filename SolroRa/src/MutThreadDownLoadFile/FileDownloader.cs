using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Model;
using SolroRa.Utillity;

namespace SolroRa.MutThreadDownLoadFile
{
    public class FileDownloader
    {
        public Dictionary<int, long> data = new Dictionary<int, long>();   // thread id -> bytes done
        public long downloadSize;
        public string cfgFile;
        private readonly string downloadUrl, saveFile;
        private readonly DownloadThread[] threads;
        private long fileSize, block;

        public FileDownloader(string downloadUrl, string saveFile, int threadNum)
        {
            this.downloadUrl = downloadUrl;
            this.saveFile = saveFile;
            threads = new DownloadThread[threadNum];
            cfgFile = saveFile + ".cfg";
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(downloadUrl);
            req.UserAgent = DSUtillity.DefaultUserAgent;
            req.Proxy = null;
            if (GetWebMessage.Cookiemsg != null) req.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
            using (WebResponse resp = req.GetResponse()) fileSize = resp.ContentLength;
            if (fileSize <= 0) throw new Exception("无法获知文件大小 " + downloadUrl);
            block = (fileSize + threadNum - 1) / threadNum;
            if (File.Exists(cfgFile) && File.Exists(saveFile))
            {
                foreach (string item in File.ReadAllText(cfgFile).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] kv = item.Split(':');
                    data[int.Parse(kv[0])] = long.Parse(kv[1]);
                }
            }
            foreach (long done in data.Values) downloadSize += done;
        }

        public long getFileSize() { return fileSize; }
        public int getThreadSize() { return threads.Length; }

        public void append(long size)
        {
            Interlocked.Add(ref downloadSize, size);
        }

        // Runs the threads until all have finished, reporting progress to the listener; a thread
        // that failed is started again from where it stopped. True when the whole file is there.
        public bool download1(IDownloadProgressListener listener, ToolStripProgressBar prog, ManagerVarible strType, UserControl control)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(saveFile));
            DSUtillity.stopDown = false; // a stop asked by the panes ends the downloads running then, not the later ones
            if (data.Count != threads.Length)
            {
                data.Clear();
                downloadSize = 0;
                for (int i = 1; i <= threads.Length; i++) data[i] = 0;
                using (FileStream fs = new FileStream(saveFile, FileMode.Create)) fs.SetLength(fileSize);
            }
            for (int i = 0; i < threads.Length; i++) threads[i] = data[i + 1] >= Segment(i) ? null : StartThread(i + 1, data[i + 1]);
            bool running = true;
            while (running && !DSUtillity.stopDown)
            {
                Thread.Sleep(300);
                running = false;
                for (int i = 0; i < threads.Length; i++)
                {
                    DownloadThread t = threads[i];
                    if (t == null) continue;
                    if (t.isFinish()) { data[i + 1] = Segment(i); threads[i] = null; continue; }
                    running = true;
                    if (t.getDownLength() == -1 || !t.td.IsAlive) threads[i] = StartThread(i + 1, data[i + 1]);
                    else data[i + 1] = t.getDownLength();
                }
                SaveCfg();
                if (listener != null) listener.OnDownloadSize1(downloadSize, prog, strType, control);
                Application.DoEvents();
            }
            SaveCfg();
            return !running && downloadSize >= fileSize;
        }

        private long Segment(int i) { return Math.Min(block, fileSize - block * i); }

        private DownloadThread StartThread(int id, long done)
        {
            DownloadThread t = new DownloadThread(this, downloadUrl, saveFile, block, done, id);
            t.ThreadRun();
            return t;
        }

        private void SaveCfg()
        {
            string s = "";
            foreach (var kv in data) s += kv.Key + ":" + kv.Value + ";";
            try { File.WriteAllText(cfgFile, s); }
            catch (IOException ex) { InfoLog.write("保存下载进度失败: " + ex.Message, true); }
        }
    }
}
