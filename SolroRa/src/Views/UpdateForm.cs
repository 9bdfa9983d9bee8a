using System;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class UpdateForm : System.Windows.Forms.Form
    {
        public delegate bool DeleGetManualUpdateInfo();
        public delegate void DeleDoManualUpdate();
        public delegate void DoWorkDelegated();
        private DoWorkDelegated request_delegated;
        public static System.Timers.Timer t;

        #region 设置圆角窗体
        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        public static extern int CreateRoundRectRgn(int x1, int y1, int x2, int y2, int x3, int y3);
        [System.Runtime.InteropServices.DllImport("user32.dll")]
        public static extern int SetWindowRgn(IntPtr hwnd, int hRgn, bool bRedraw);
        [System.Runtime.InteropServices.DllImport("gdi32.dll", CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern int DeleteObject(int hObject);

        public static void SetFormRoundRectRgn(System.Windows.Forms.Form form, int rgnRadius)
        {
            //This is where you set the size and shape of the form.
            int hRgn = 0;
            //create a rounded rectangular region.
            hRgn = CreateRoundRectRgn(0, 0, form.Width + 1, form.Height + 1, rgnRadius, rgnRadius);
            //set the form region to the shape of the new region
            SetWindowRgn(form.Handle, hRgn, true);
            DeleteObject(hRgn);
        }
        #endregion

        #region 成员
        public System.Threading.ManualResetEvent EventWaitForManualUpdate = new System.Threading.ManualResetEvent(false);
        public System.Threading.ManualResetEvent EventWaitForManualUpdateDownload = new System.Threading.ManualResetEvent(false);
        public System.Threading.ManualResetEvent EventWaitForManualUpdateWorkerDownload = new System.Threading.ManualResetEvent(false);
        public System.Collections.Generic.List<Entities.UpdateDownloadInfo> Tasks = new System.Collections.Generic.List<Entities.UpdateDownloadInfo>();
        public string ManualUpdateVersionInfo = string.Empty;
        public string ManualUpdateContentInfo = string.Empty;
        public string ManualUpdateBaseUrl = string.Empty;
        public object LockTask = new object();
        #endregion

        public bool DoingManualUpdate = false;
        public bool GetManualUpdateInfo = false;
        public bool GetManualUpdateVersionInfo = false;
        public bool GetManualUpdateContentInfo = false;
        public bool ErrorOccursWhenGettingUpdateInfo = false;
        public bool ExitManualUpdateWorkerThread = false;

        public DeleGetManualUpdateInfo _DeleGetManualUpdateInfo;
        public DeleDoManualUpdate _DeleDoManualUpdate;
        public System.Threading.Thread WorkerThreadDownload;

        private System.Drawing.Point DragStart = System.Drawing.Point.Empty;
        public bool Dragging = false;

        public UpdateForm()
        {
            InitializeComponent();

            //设置圆角窗体
            if (Environment.OSVersion.Platform == PlatformID.Win32NT) SetFormRoundRectRgn(this, 6); //调用函数 (gdi32 only on Windows)
            this.BackColor = System.Drawing.Color.FromArgb(0, 153, 204);
            panel1.BackColor = System.Drawing.Color.FromArgb(0, 153, 204);
            this.progressBar1.Visible = false;



            request_delegated = new DoWorkDelegated(DoWork);
            t = new System.Timers.Timer(5000); //每5秒检测
            t.Elapsed += new System.Timers.ElapsedEventHandler(checkLicenseFlagTimer);
            t.AutoReset = true;
            t.Enabled = true;


            _DeleGetManualUpdateInfo = new DeleGetManualUpdateInfo(ProcGetManualUpdateInfo);
            _DeleDoManualUpdate = new DeleDoManualUpdate(ProcDoManualUpdate);


            this.WorkerThreadDownload = new System.Threading.Thread(this.WorkerThreadDownloadManualUpdate);
            this.WorkerThreadDownload.Start(this.LockTask);
        }
        public bool ProcGetManualUpdateInfo()
        {
            bool ret = false;

            string zippath = string.Empty;
            string url = string.Empty;
            string url1 = string.Empty;
            string tmpfile = string.Empty;

            FileDownload.FileDownload filedownload = new FileDownload.FileDownload();
            try
            {
                ManualUpdateVersionInfo = string.Empty;
                ManualUpdateContentInfo = string.Empty;

                filedownload.SetDownloadBehavior(new FileDownload.HttpDownload());
                if (Globals.ThisAddIn.AddinInfo != null && Globals.ThisAddIn.AddinInfo.SuccGetInfo)
                {
                    url = ThisAddIn.UpdateOssPath;
                    if (!url.StartsWith("http"))
                    {
                        if (string.IsNullOrEmpty(RibbonMain.protocol))
                        {
                            url = "http://" + url;
                        }
                        else
                        {
                            url = RibbonMain.protocol + url;
                        }
                    }
                    if (!url.EndsWith("/"))
                        url += "/";
                    url += "renbeto/update/data/";
                    url = url + Globals.ThisAddIn.AddinInfo.Id + "/";
                    url = url + Entities.EduOfficeIds.ManualUpdateId + "/";


                    url1 = url;
                    ManualUpdateBaseUrl = url;
                    url = url + Entities.EduOfficeIds.ManualUpdateVersionName;
                    url1 = url1 + Entities.EduOfficeIds.ManualUpdateVersionContent;

                    tmpfile = System.IO.Path.GetTempPath();
                    if (!tmpfile.EndsWith("\\"))
                        tmpfile += "\\";
                    tmpfile = tmpfile + System.Guid.NewGuid().ToString() + ".txt";

                    Entities.UpdateDownloadInfo updateDownloadInfo = new Entities.UpdateDownloadInfo()
                    {
                        DownloadUrl = url,
                        SavePath = tmpfile,
                        FileMd5 = string.Empty,
                        RetryMaxCount = 1,
                        ErrorOccursWhenGettingUpdateInfo = false,
                        GetManualUpdateInfo = false,
                        DownloadType = Entities.EnumDownloadType.DownloadTypeVersionInfo
                    };
                    this.Tasks.Add(updateDownloadInfo);

                    updateDownloadInfo = new Entities.UpdateDownloadInfo()
                    {
                        DownloadUrl = url1,
                        SavePath = tmpfile,
                        FileMd5 = string.Empty,
                        RetryMaxCount = 1,
                        ErrorOccursWhenGettingUpdateInfo = false,
                        GetManualUpdateInfo = false,
                        DownloadType = Entities.EnumDownloadType.DownloadTypeVersionContent
                    };
                    this.Tasks.Add(updateDownloadInfo);

                    EventWaitForManualUpdateWorkerDownload.Set();
                    ret = true;
                }
            }
            catch (System.Exception ex)
            {
                ErrorOccursWhenGettingUpdateInfo = true;
            }

            if (!ret)
                ErrorOccursWhenGettingUpdateInfo = true;

            return ret;
        }
        public void ProcDoManualUpdate()
        {
            string errormsg = string.Empty;
            string[] content = null;
            string url = string.Empty;
            string zippath = string.Empty;
            string tmppath = string.Empty;
            string tmpfile = string.Empty;
            bool BeOk = false;

            try
            {
                DoingManualUpdate = true;

                progressBar1.Value = 5; Application.DoEvents();

                if (string.IsNullOrEmpty(ManualUpdateVersionInfo))
                {
                    errormsg = "版本信息为空";
                }
                else
                {
                    content = ManualUpdateVersionInfo.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);

                    if (content.Length != 6)
                    {
                        errormsg = "非法的版本信息内容，请稍后重试！";
                        label2.Text = "非法的版本信息内容，请稍后重试！";
                    }
                    else if (Utils.CompareUtil.CompareVersion(Version_str, content[2]) <= 0)
                    {
                        errormsg = "当前是最新版本，不需要更新！";
                        label2.Text = "当前是最新版本，不需要更新！";
                    }
                    else
                    {
                        progressBar1.Value = 10;
                        Application.DoEvents();

                        url = ManualUpdateBaseUrl;
                        if (!url.EndsWith("/"))
                            url += "/";

                        url = url + content[3] + "?super=1";

                        zippath = System.IO.Path.GetTempPath();
                        if (!zippath.EndsWith("\\"))
                            zippath += "\\";
                        zippath = zippath + System.Guid.NewGuid().ToString();
                        tmppath = zippath + "\\";
                        Utils.FileHelper.CreateDirPath(tmppath);
                        zippath = zippath + content[3];

                        progressBar1.Value = 20;
                        Application.DoEvents();

                        ErrorOccursWhenGettingUpdateInfo = false;

                        Entities.UpdateDownloadInfo updateDownloadInfo = new Entities.UpdateDownloadInfo()
                        {
                            DownloadUrl = url,
                            SavePath = zippath,
                            FileMd5 = content[4],
                            RetryMaxCount = 3,
                            ErrorOccursWhenGettingUpdateInfo = false,
                            GetManualUpdateInfo = false,
                            DownloadType = Entities.EnumDownloadType.DownloadTypeNormal
                        };
                        this.Tasks.Add(updateDownloadInfo);
                        EventWaitForManualUpdateWorkerDownload.Set();

                        do
                        {
                            if (EventWaitForManualUpdateDownload.WaitOne(50))
                            {

                                break;
                            }
                            Application.DoEvents();
                        } while (!updateDownloadInfo.GetManualUpdateInfo && !updateDownloadInfo.ErrorOccursWhenGettingUpdateInfo);

                        this.GetManualUpdateInfo = updateDownloadInfo.GetManualUpdateInfo;
                        this.ErrorOccursWhenGettingUpdateInfo = updateDownloadInfo.ErrorOccursWhenGettingUpdateInfo;

                        if (updateDownloadInfo.ErrorOccursWhenGettingUpdateInfo)
                        {
                            errormsg = "下载更新文件时发生异常！";
                        }
                        else
                        {
                            EventWaitForManualUpdateDownload.Reset();
                            progressBar1.Value = 50;
                            Application.DoEvents();

                            if (Utils.DsProcess.IsProcessRun("ForOfficeDoc.exe"))
                            {
                                Utils.DsProcess.DsKillProcess("ForOfficeDoc");
                            }

                            EventWaitForManualUpdateDownload.WaitOne(300);
                            progressBar1.Value = 55;
                            Application.DoEvents();
                            if (0 != Utils.ZipUtils.UnZipFile(zippath, tmppath, ref errormsg))
                            {
                                Utillity.InfoLog.write("解压文件失败, " + zippath + "_zippath: " + tmppath, true);
                                errormsg = "解压更新文件时发生异常！";
                            }
                            else
                            {
                                EventWaitForManualUpdateDownload.WaitOne(300);
                                progressBar1.Value = 60;
                                Application.DoEvents();
                                //检查版本之后更新对应的文件
                                string addinfilepath = tmppath;
                                string OfficeVersion = string.Empty;
                                string namekey = "OfficeVersion";
                                string xmlfilename = "DsProduct_Office.xml";
                                string paramkey = "AlvaVo";
                                string productname = "AlvaVo";
                                System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                                xmldoc.XmlResolver = null;
                                System.IO.File.Copy(Globals.ThisAddIn.AddinInfo.AppDataPath + (Globals.ThisAddIn.AddinInfo.AppDataPath.EndsWith("\\") ? "" : "\\") + xmlfilename, Globals.ThisAddIn.AddinInfo.AppDataPath + (Globals.ThisAddIn.AddinInfo.AppDataPath.EndsWith("\\") ? "" : "\\") + xmlfilename + ".bak", true);

                                System.IO.StreamReader fs = new System.IO.StreamReader(Globals.ThisAddIn.AddinInfo.AppDataPath + (Globals.ThisAddIn.AddinInfo.AppDataPath.EndsWith("\\") ? "" : "\\") + xmlfilename + ".bak");
                                xmldoc.Load(fs);
                                OfficeVersion = GetOfficeVersion();
                                progressBar1.Value = 65;
                                Application.DoEvents();
                                EventWaitForManualUpdateDownload.WaitOne(300);
                                if (string.Compare(OfficeVersion, "12") == 0)
                                {
                                    addinfilepath = addinfilepath + productname + (productname.EndsWith("\\") ? "" : "\\"); ;
                                }
                                else if (string.Compare(OfficeVersion, "14") == 0 || string.Compare(OfficeVersion, "15") == 0)
                                {
                                    if (this.IsOffice64())
                                    {
                                        addinfilepath = addinfilepath + (paramkey.EndsWith("\\") ? paramkey.Substring(0, paramkey.LastIndexOf("\\")) : paramkey) + "X64\\";
                                    }
                                    else
                                    {
                                        addinfilepath = addinfilepath + (paramkey.EndsWith("\\") ? paramkey.Substring(0, paramkey.LastIndexOf("\\")) : paramkey) + "X86\\";
                                    }
                                }
                                else
                                {
                                    addinfilepath = addinfilepath + (paramkey.EndsWith("\\") ? paramkey.Substring(0, paramkey.LastIndexOf("\\")) : paramkey) + "X86\\";
                                }
                                progressBar1.Value = 70;
                                Application.DoEvents();
                                EventWaitForManualUpdateDownload.WaitOne(300);
                                if (System.IO.Directory.Exists(addinfilepath))
                                {
                                    if (!Utils.FileHelper.CopyDir(addinfilepath, Globals.ThisAddIn.AddinInfo.AddInPath))
                                    {
                                        Utillity.InfoLog.write("拷贝目录出错：" + addinfilepath + "_" + Globals.ThisAddIn.AddinInfo.AddInPath, true);
                                        errormsg = "更新学科Office文件时发生异常！";
                                        goto OVER;
                                    }
                                    progressBar1.Value = 75;
                                    Application.DoEvents();
                                    //取出节点 
                                    System.Xml.XmlNode rootNode = xmldoc.DocumentElement;
                                    //节点赋值
                                    rootNode.Attributes[namekey].Value = content[2];
                                    progressBar1.Value = 80;
                                    Application.DoEvents();
                                }
                                addinfilepath = tmppath;
                                addinfilepath += (tmppath.EndsWith("\\") ? "" : "\\") + ("RenbeToProduct1.0\\");
                                if (System.IO.Directory.Exists(addinfilepath))
                                {
                                    string pppath = Globals.ThisAddIn.AddinInfo.AppDataPath;
                                    if (!pppath.EndsWith("\\"))
                                        pppath += "\\";
                                    if (!Utils.FileHelper.CopyDir(addinfilepath, pppath))
                                    {
                                        Utillity.InfoLog.write("拷贝目录出错：" + addinfilepath + "_" + pppath, true);
                                        errormsg = "更新学科Office文件时发生异常！";
                                        goto OVER;
                                    }
                                    progressBar1.Value = 90;
                                    Application.DoEvents();
                                }
                                EventWaitForManualUpdateDownload.WaitOne(300);
                                fs.Close();
                                xmldoc.Save(Globals.ThisAddIn.AddinInfo.AppDataPath + (Globals.ThisAddIn.AddinInfo.AppDataPath.EndsWith("\\") ? "" : "\\") + xmlfilename + ".bak");

                                progressBar1.Value = 95;
                                Application.DoEvents();
                                System.IO.File.Copy(Globals.ThisAddIn.AddinInfo.AppDataPath + (Globals.ThisAddIn.AddinInfo.AppDataPath.EndsWith("\\") ? "" : "\\") + xmlfilename + ".bak", Globals.ThisAddIn.AddinInfo.AppDataPath + (Globals.ThisAddIn.AddinInfo.AppDataPath.EndsWith("\\") ? "" : "\\") + xmlfilename, true);

                                try
                                {
                                    System.IO.File.Delete(Globals.ThisAddIn.AddinInfo.AppDataPath + (Globals.ThisAddIn.AddinInfo.AppDataPath.EndsWith("\\") ? "" : "\\") + xmlfilename + ".bak");
                                    System.IO.Directory.Delete(tmppath, true);
                                }
                                catch (System.Exception)
                                {
                                }

                                progressBar1.Value = 100;
                                Application.DoEvents();
                                EventWaitForManualUpdateDownload.WaitOne(200);

                                BeOk = true;
                                // 修改更新标志位
                                Globals.ThisAddIn.HasEduOfficeUpdate = false;

                                label2.Text = string.Format("已将程序更新到最新版本，请关闭全部Office文档来完成更新！", content[2]);
                                label3.Text = string.Format("当前版本： V{0}", content[2]);

                                string sPath = string.Empty;
                                if (Globals.ThisAddIn.AddinInfo != null && Globals.ThisAddIn.AddinInfo.SuccGetInfo)
                                {
                                    sPath = Globals.ThisAddIn.AddinInfo.AddInPath;
                                }
                                else
                                {
                                    sPath = System.IO.Directory.GetCurrentDirectory(); ;
                                }
                                if (!sPath.EndsWith("\\"))
                                    sPath += "\\";
                                sPath += "Resources\\updatesucc.swf";
                                this.axShockwaveFlash1.Movie = sPath;
                            }
                        }
                    }
                }

            OVER:
                ;
            }
            catch (System.Exception ex)
            {
                errormsg = "更新过程中发生严重异常，详查日志！";
            }


            if (!BeOk && !string.IsNullOrEmpty(errormsg))
            {
                label2.Text = errormsg;
            }

            DoingManualUpdate = false;
            label4.Visible = false;
            dsButton1.Visible = true;
            if (BeOk)
            {
                dsButton1.Text = "完   成";
                dsButton2.Text = "完   成";
            }
            else
            {
                dsButton1.Text = "关   闭";
                dsButton2.Text = "关   闭";
            }
        }
        private void WorkerThreadDownloadManualUpdate(object obj)
        {
            FileDownload.FileDownload filedownload = new FileDownload.FileDownload();
            bool RetrySuccOrFailed = true;
            Entities.UpdateDownloadInfo updateDownloadInfo = null;
            int loopTimes = 0;
            int retryMaxCount = 0;
            string errormsg = string.Empty;
            try
            {
                filedownload.SetDownloadBehavior(new FileDownload.HttpDownload());

                do
                {
                    EventWaitForManualUpdateWorkerDownload.WaitOne();
                    EventWaitForManualUpdateWorkerDownload.Reset();

                    while (Tasks.Count > 0)
                    {
                        lock (obj)
                        {
                            updateDownloadInfo = this.Tasks[0];
                            this.Tasks.RemoveAt(0);
                        }
                        if (updateDownloadInfo != null)
                        {
                            loopTimes = 0;
                            RetrySuccOrFailed = true;
                            retryMaxCount = updateDownloadInfo.RetryMaxCount;
                            while (loopTimes++ < retryMaxCount)
                            {
                                int ret = filedownload.PerformDownload(updateDownloadInfo.DownloadUrl, updateDownloadInfo.SavePath, updateDownloadInfo.FileMd5);
                                if (ret == 0)
                                    break;
                            }
                            if (loopTimes != retryMaxCount + 1)
                            {
                                RetrySuccOrFailed = false;
                            }
                        }
                        if (RetrySuccOrFailed)
                        {
                            updateDownloadInfo.ErrorOccursWhenGettingUpdateInfo = true;
                            this.ErrorOccursWhenGettingUpdateInfo = true;
                        }
                        else
                        {
                            try
                            {
                                switch (updateDownloadInfo.DownloadType)
                                {
                                    case Entities.EnumDownloadType.DownloadTypeVersionContent:
                                        {
                                            ManualUpdateContentInfo = Utils.FileHelper.ReadFileToEnd(updateDownloadInfo.SavePath);
                                            GetManualUpdateContentInfo = true;
                                        }
                                        break;
                                    case Entities.EnumDownloadType.DownloadTypeVersionInfo:
                                        {
                                            this.ErrorOccursWhenGettingUpdateInfo = updateDownloadInfo.ErrorOccursWhenGettingUpdateInfo;
                                            if (!updateDownloadInfo.ErrorOccursWhenGettingUpdateInfo)
                                            {
                                                if (0 == Utils.FileHelper.ReadLastLine(updateDownloadInfo.SavePath, ref ManualUpdateVersionInfo, ref errormsg))
                                                {
                                                    if (!string.IsNullOrEmpty(ManualUpdateVersionInfo))
                                                    {
                                                        GetManualUpdateVersionInfo = true;
                                                    }
                                                }
                                            }
                                            if (!GetManualUpdateVersionInfo)
                                            {
                                                this.ErrorOccursWhenGettingUpdateInfo = true;
                                            }
                                        }
                                        break;
                                    case Entities.EnumDownloadType.DownloadTypeNormal:
                                        EventWaitForManualUpdateDownload.Set();
                                        break;
                                }
                            }
                            catch (System.Exception ex)
                            {
                                this.ErrorOccursWhenGettingUpdateInfo = true;
                            }
                        }
                        updateDownloadInfo.GetManualUpdateInfo = true;
                    }
                } while (!ExitManualUpdateWorkerThread);
            }
            catch (System.Exception ex)
            {
                this.ErrorOccursWhenGettingUpdateInfo = true;
            }
        }
        #region 获取Office的版本


        private string GetOfficeVersion()
        {
            string ret = string.Empty;

            using (Microsoft.Win32.RegistryKey localKey = Microsoft.Win32.Registry.ClassesRoot)
            {
                try
                {
                    Microsoft.Win32.RegistryKey localKey2;
                    localKey2 = localKey.OpenSubKey("Word.Application\\CurVer", false);
                    object version = (object)(localKey2.GetValue(null, "获取Office版本失败"));
                    ret = version.ToString().Substring(version.ToString().LastIndexOf(".") + 1, 2);
                }
                catch (System.Security.SecurityException ex)
                {
                }
            }

            return ret;
        }
        public bool IsOffice64()
        {
            string version = "";
            using (Microsoft.Win32.RegistryKey localKey = Microsoft.Win32.Registry.ClassesRoot)
            {
                try
                {
                    Microsoft.Win32.RegistryKey localKey2;
                    localKey2 = localKey.OpenSubKey("Word.Application\\CurVer", false);
                    object sversion = (object)(localKey2.GetValue(null, "获取Office版本失败"));
                    version = sversion.ToString().Substring(sversion.ToString().LastIndexOf(".") + 1, 2);
                }
                catch (System.Security.SecurityException ex)
                {
                }
                catch (System.Exception ex)
                {
                }
            }
            bool isx64 = false;

            using (Microsoft.Win32.RegistryKey basekey = Microsoft.Win32.Registry.LocalMachine)
            {
                try
                {
                    Microsoft.Win32.RegistryKey localKey2 = null;
                    string keyforx64 = "SOFTWARE\\Microsoft\\Office\\" + version + ".0\\Outlook";
                    localKey2 = basekey.OpenSubKey(keyforx64, false);
                    object sversion = (object)(localKey2.GetValue("Bitness", "x86"));
                    if (sversion.ToString().IndexOf("64") != -1)
                    {
                        isx64 = true;
                    }
                }
                catch (System.Exception ex)
                {
                }
            }
            return isx64;

        }
        #endregion
        public void checkLicenseFlagTimer(object source, System.Timers.ElapsedEventArgs e)
        {
            this.request_delegated.Invoke();
            t.Elapsed -= checkLicenseFlagTimer;
        }

        private void DoWork()
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new DoWorkDelegated(this.DoWork));
            }
            else
            {
                string errormsg = string.Empty;
                bool BeOk = false;

                try
                {
                    do
                    {
                        EventWaitForManualUpdate.WaitOne(100);
                        Application.DoEvents();
                    } while (!ErrorOccursWhenGettingUpdateInfo && (!GetManualUpdateVersionInfo || !GetManualUpdateContentInfo));

                    if (ErrorOccursWhenGettingUpdateInfo)
                    {
                        errormsg = "获取更新版本信息时发生网络异常，了解具体原因请详查日志！";
                        Utillity.InfoLog.write(errormsg, true);
                    }
                    else
                    {
                        if ((GetManualUpdateVersionInfo || GetManualUpdateContentInfo))
                        {
                            if (string.IsNullOrEmpty(ManualUpdateVersionInfo))
                            {
                                errormsg = "当前没有可用更新版本信息，请稍后重试！";
                                Utillity.InfoLog.write(errormsg, true);
                            }
                            else
                            {
                                string[] content = ManualUpdateVersionInfo.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);

                                if (content.Length != 6)
                                {
                                    errormsg = "非法的版本信息内容，请稍后重试！";
                                    Utillity.InfoLog.write(errormsg + ": " + ManualUpdateVersionInfo, true);
                                }
                                else if (Utils.CompareUtil.CompareVersion(Version_str, content[2]) <= 0)
                                {
                                    errormsg = "当前是最新版本，不需要更新！";
                                    BeOk = true;
                                    Utillity.InfoLog.write(errormsg, true);
                                }
                                else
                                {
                                    label2.Text = string.Format("发现新版本，是否要升级到最新版本V{0}？", content[2]);
                                    dsButton2.Location = dsButton1.Location;
                                    dsButton2.Visible = true;
                                    dsButton1.Visible = false;
                                    panel3.Visible = true;
                                    richTextBox1.Visible = true;
                                    if (!string.IsNullOrEmpty(ManualUpdateContentInfo))
                                    {
                                        richTextBox1.Text = ManualUpdateContentInfo;
                                    }
                                    else
                                    {
                                        richTextBox1.Text = "本版本的更新内容说明为空！";
                                    }
                                }
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(errormsg))
                    {
                        panel3.Visible = false;
                        panel2.Visible = true;
                        label2.Text = errormsg;
                        string sPath = string.Empty;
                        if (Globals.ThisAddIn.AddinInfo != null && Globals.ThisAddIn.AddinInfo.SuccGetInfo)
                        {
                            sPath = Globals.ThisAddIn.AddinInfo.AddInPath;

                        }
                        else
                        {
                            sPath = System.IO.Directory.GetCurrentDirectory();
                        }
                        if (!sPath.EndsWith("\\"))
                            sPath += "\\";
                        if (!BeOk)
                        {
                            sPath += "Resources\\updatefailed.swf";
                        }
                        else
                        {
                            sPath += "Resources\\updatesucc.swf";
                        }
                        this.axShockwaveFlash1.Movie = sPath;
                    }

                    dsButton1.Text = "关   闭";
                }
                catch (System.Exception ex)
                {
                    ;
                }
            }
        }

        private void skinPanel3_Click(object sender, EventArgs e)
        {
            if (DoingManualUpdate)
            {
                Views.DSAutoUpdateMessageClose messageclose = new DSAutoUpdateMessageClose();
                messageclose.ShowDialog();
            }
            else
            {
                this.Close();
            }
        }

        private void skinPanel3_MouseLeave(object sender, EventArgs e)
        {
            var img = sender as PictureBox;
            img.Image = Properties.Resources.btn_close_disable;

        }

        private void skinPanel3_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var img = sender as PictureBox;
            img.Image = global::SolroRa.Properties.Resources.btn_close_disable;
        }



        private void skinPanel3_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            var img = sender as PictureBox;
            img.Image = Properties.Resources.btn_close_down;

        }

        private void skinPanel3_MouseEnter(object sender, EventArgs e)
        {
            var img = sender as PictureBox;
            img.Image = Properties.Resources.btn_close_highlight;

        }

        private void UpdateForm_MouseDown(object sender, MouseEventArgs e)
        {
            Dragging = true;

            DragStart = new System.Drawing.Point(e.X, e.Y);

            this.Capture = true;  //设置鼠标支持
        }

        private void UpdateForm_MouseMove(object sender, MouseEventArgs e)
        {
            if (Dragging)
            {
                this.Location = new System.Drawing.Point(Math.Max(0, e.X + this.Left - DragStart.X), Math.Max(0, e.Y + this.Top - DragStart.Y));
            }
        }

        private void UpdateForm_MouseUp(object sender, MouseEventArgs e)
        {
            Dragging = false;

            this.Capture = false;//释放鼠标支持
        }

        private void dsButton1_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void UpdateForm_Load(object sender, EventArgs e)
        {
            string path = string.Empty;
            if (Globals.ThisAddIn.AddinInfo != null && Globals.ThisAddIn.AddinInfo.SuccGetInfo)
            {
                path = Globals.ThisAddIn.AddinInfo.AddInPath;

            }
            else
            {
                path = System.IO.Directory.GetCurrentDirectory();
            }
            if (!path.EndsWith("\\"))
                path += "\\";
            path += "Resources\\update.swf";
            this.axShockwaveFlash1.Movie = path;
            this.BeginInvoke(this._DeleGetManualUpdateInfo);
        }
        private string version_str = "";
        public String Version_str
        {
            get
            {
                return version_str;
            }
            set
            {
                version_str = value;
                this.label3.Text = "当前版本： V" + version_str;
            }
        }

        private void dsButton2_Click(object sender, EventArgs e)
        {
            label2.Text = "正在下载并安装更新文件，请耐心等待...";
            if (this._DeleDoManualUpdate != null)
            {
                this.progressBar1.Visible = true;
                panel3.Visible = false;
                dsButton2.Visible = false;
                dsButton1.Visible = false;
                label4.Visible = true;
                this.BeginInvoke(this._DeleDoManualUpdate);
            }
        }

        private void UpdateForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.Tasks.Clear();
            ExitManualUpdateWorkerThread = true;
            EventWaitForManualUpdateWorkerDownload.Set();
        }
    }
}
