using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Net;
using System.Runtime.Serialization.Json;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.PowerPoint;
using System.Threading;
using Amib.Threading;
using SolroRa.Utils;


namespace ForOfficeDoc
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Activated after each successful Word task; the close handler returns early while this is
        /// null.
        /// </summary>
        private Microsoft.Office.Interop.Word.Application _appWord;

        private Microsoft.Office.Interop.PowerPoint.Application _appPPT;

        /// <summary>
        /// Tasks already opened, oldest first; read and changed only while holding locker.
        /// </summary>
        private List<appitem> TasksLst = new List<appitem>();

        private UdpClient uc;

        public delegate void DeleShowMessage(string errMsg);

        private DeleShowMessage procShowMessage;

        private readonly Amib.Threading.SmartThreadPool _smartThreadPool;

        private readonly Amib.Threading.IWorkItemsGroup _groupItemsWork;

        private readonly Amib.Threading.WorkItemCallback _cbSnapDoc;

        private bool _initThreadPoolSucc;


        /// <summary>
        /// Keyed by add-in name and seeded with false for every entry in EduOfficeAddInNames. The
        /// close handlers act only on names present here.
        /// </summary>
        public Dictionary<string, bool> StopWordEduOffice = new Dictionary<string, bool>();
        public Dictionary<string, bool> StopPptEduOffice = new Dictionary<string, bool>();
        public List<string> EduOfficeAddInNames = new List<string> {
            {"SolroRa"},
            {"AlvaVo"},
        };

        public List<Microsoft.Office.Interop.Word.Application> WordAppChecks = new List<Microsoft.Office.Interop.Word.Application>();
        public List<Microsoft.Office.Interop.PowerPoint.Application> PPtAppChecks = new List<Microsoft.Office.Interop.PowerPoint.Application>();

        public Form1()
        {
            InitializeComponent();

            InfoLog.WriteLog("启动二次备课exe");
            try
            {
                InfoLog.WriteLog("准备初始化线程池");
                _cbSnapDoc = new Amib.Threading.WorkItemCallback(WorkerThreadSnapProc);

                var starInfo = new Amib.Threading.STPStartInfo();
                // The pool is created suspended and started explicitly below. Any failure during
                // setup leaves _initThreadPoolSucc false, so requests are then processed inline.
                starInfo.StartSuspended = true;
                starInfo.MaxWorkerThreads = 8; // 最多8个工作线程
                starInfo.MinWorkerThreads = 1;
                _smartThreadPool = new Amib.Threading.SmartThreadPool(starInfo);

                var starItemInfo = new Amib.Threading.WIGStartInfo();
                starItemInfo.FillStateWithArgs = true;
                // The group allows up to 10 concurrent items, but the pool itself runs at most 8
                // worker threads.
                _groupItemsWork = _smartThreadPool.CreateWorkItemsGroup(10, starItemInfo);

                _smartThreadPool.Start();
                _groupItemsWork.Start();
                _groupItemsWork.WaitForIdle();
                _initThreadPoolSucc = true;
                InfoLog.WriteLog("初始化线程池成功");
            }
            catch (Exception)
            {

            }
            try
            {
                foreach (var item in EduOfficeAddInNames)
                {
                    // Add throws on a duplicate name, and the catch then stops seeding the
                    // remaining names.
                    StopWordEduOffice.Add(item, false);
                    StopPptEduOffice.Add(item, false);
                }
            }
            catch
            {

            }
            procShowMessage = new DeleShowMessage(ProcShowMessage);
            InfoLog.WriteLog("准备启动UDP");
            // Binds port 8888 on all local addresses; the listener thread reads from this client.
            uc = new System.Net.Sockets.UdpClient(8888);
            InfoLog.WriteLog("成功启动UDP");
            InfoLog.WriteLog("准备启动定时器");
            Thread thread = new Thread(listen);
            // As a background thread, the listener does not keep the process alive once the form
            // closes.
            thread.IsBackground = true;
            thread.Start();
            timer1.Start();
            InfoLog.WriteLog("成功启动定时器");
            // The start argument goes through the same steps as a UDP request, either queued or
            // run inline on the UI thread.
            string param = Program.argparam;
            if (_initThreadPoolSucc)
            {
                InfoLog.WriteLog("线程池分配任务开始: " + param);
                _groupItemsWork.QueueWorkItem(_cbSnapDoc, param);
                InfoLog.WriteLog("线程池分配任务结束");
            }
            else
            {
                InfoLog.WriteLog("任务开始: " + param);
                string errmsg = string.Empty;
                ConfigInfo config = new ConfigInfo();
                InfoLog.WriteLog("分析任务开始");
                ParamResolve(param, ref config);
                InfoLog.WriteLog("分析任务结束");
                appitem task = new appitem
                {
                    Content = param,
                    Info = config
                };
                // Any filetype other than "word" is treated as PowerPoint.
                if ((task.Info.opInfo.filetype == "word"))
                {
                    task.Apptype = Enum_apptype.Apptype_word;
                }
                else
                {
                    task.Apptype = Enum_apptype.Apptype_ppt;
                }

                // The duplicate check, app check, write and list update happen as one step under
                // locker, so two concurrent requests for the same resource cannot both pass
                // IsTaskValid.
                lock (locker)
                {
                    if (IsTaskValid(task) && IsAppValid(task))
                    {
                        if (WriteData(task, ref errmsg))
                        {
                            TasksLst.Add(task);
                            if ((task.Info.opInfo.filetype == "word"))
                            {
                                _appWord.Activate();
                            }
                            else
                            {
                                _appPPT.Activate();
                            }
                        }
                        else
                        {
                            InfoLog.WriteLog("处理任务失败: " + errmsg);
                        }
                    }
                }
                InfoLog.WriteLog("任务结束");
            }
        }

        //线程工作函数
        public object WorkerThreadSnapProc(object obj)
        {
            // Pool callback: obj is the raw request string. Every exception is logged and
            // swallowed, and the return value is always null.
            try
            {
                string param = obj as string;
                InfoLog.WriteLog("任务开始: " + param);
                string errmsg = string.Empty;
                ConfigInfo config = new ConfigInfo();
                InfoLog.WriteLog("分析任务开始");
                ParamResolve(param, ref config);
                InfoLog.WriteLog("分析任务结束");
                appitem task = new appitem
                {
                    Content = param,
                    Info = config
                };
                if ((task.Info.opInfo.filetype == "word"))
                {
                    task.Apptype = Enum_apptype.Apptype_word;
                }
                else
                {
                    task.Apptype = Enum_apptype.Apptype_ppt;
                }

                lock (locker)
                {
                    InfoLog.WriteLog("检查任务是否有效");
                    if (IsTaskValid(task))
                    {
                        InfoLog.WriteLog("任务有效,开始检查App是否有效");
                        if (IsAppValid(task))
                        {
                            InfoLog.WriteLog("APP有效,准备进行文档操作");
                            if (WriteData(task, ref errmsg))
                            {
                                InfoLog.WriteLog("文档操作成功");
                                TasksLst.Add(task);
                                if ((task.Info.opInfo.filetype == "word"))
                                {
                                    _appWord.Activate();
                                }
                                else
                                {
                                    _appPPT.Activate();
                                }
                                InfoLog.WriteLog("应用Activate成功");
                            }
                            else
                            {
                                InfoLog.WriteLog("处理任务失败: " + errmsg);
                            }
                        }
                        else
                        {
                            InfoLog.WriteLog("创建App失败");
                        }
                    }
                    else
                    {
                        InfoLog.WriteLog("任务无效退出");
                    }
                }
                InfoLog.WriteLog("任务结束");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog(ex.Message);
            }
            return null;
        }

        private void ProcShowMessage(string errMsg)
        {
            System.Windows.Forms.MessageBox.Show(errMsg);
        }

        private void listen()
        {
            //服务器端
            IPEndPoint iep = new IPEndPoint(IPAddress.Parse("127.0.0.1"), 8888);
            string errmsg = string.Empty;
            int begin = -1;
            // Runs for the life of the process. Receive blocks until a datagram arrives and
            // overwrites iep with the sender's endpoint; empty payloads are skipped.
            while (true)
            {
                byte[] data = uc.Receive(ref iep);
                string param = Encoding.UTF8.GetString(data);
                if (!string.IsNullOrEmpty(param))
                {
                    if (_initThreadPoolSucc)
                    {
                        _groupItemsWork.QueueWorkItem(_cbSnapDoc, param);
                    }
                    else
                    {
                        errmsg = string.Empty;
                        ConfigInfo config = new ConfigInfo();
                        ParamResolve(param, ref config);
                        appitem task = new appitem();
                        begin = param.IndexOf("dsoffice://", StringComparison.Ordinal);
                        task.Content = (begin == -1) ? param : param.Substring("dsoffice://".Length);
                        task.Content = (task.Content.EndsWith("/")) ? task.Content.Substring(0, task.Content.Length - 1) : task.Content;
                        task.Info = config;
                        if ((task.Info.opInfo.filetype == "word"))
                        {
                            task.Apptype = Enum_apptype.Apptype_word;
                        }
                        else
                        {
                            task.Apptype = Enum_apptype.Apptype_ppt;
                        }
                        lock (locker)
                        {
                            if (IsTaskValid(task) && IsAppValid(task))
                            {
                                if (WriteData(task, ref errmsg))
                                {
                                    TasksLst.Add(task);
                                    if ((task.Info.opInfo.filetype == "word"))
                                    {
                                        _appWord.Activate();
                                    }
                                    else
                                    {
                                        _appPPT.Activate();
                                    }
                                }
                                else
                                {
                                    MessageBox.Show(errmsg);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 检查任务是否有效
        /// </summary>
        /// <param name="task"></param>
        /// <returns></returns>
        private bool IsTaskValid(appitem task)
        {
            // Scans from newest to oldest, and the first entry with identical Content, or with the
            // same resourceid and application type, decides the result. If that entry's document
            // still answers a COM call, the request is a duplicate and false is returned. If the
            // call throws, the earlier document is gone and true allows it to be reopened. With no
            // match, the request is valid.
            int len = TasksLst.Count;
            for (int i = len; i > 0; i--)
            {
                if ((task.Content == TasksLst[i - 1].Content)
                    || (((task.Info.opInfo.resourceid == TasksLst[i - 1].Info.opInfo.resourceid) && ((TasksLst[i - 1].Apptype == task.Apptype)))))
                {
                    if (TasksLst[i - 1].Apptype == Enum_apptype.Apptype_word)
                    {
                        Document Doc = TasksLst[i - 1].Docu;
                        try
                        {
                            string text = Doc.Content.Text;
                            return false;
                        }
                        catch
                        {
                            return true;
                        }
                    }
                    else if ((TasksLst[i - 1].Apptype == Enum_apptype.Apptype_ppt))
                    {
                        Presentation pres = TasksLst[i - 1].Pres;
                        try
                        {
                            int num = pres.Slides.Count;
                            return false;
                        }
                        catch (System.Exception ex)
                        {
                            // These texts are the COM call-rejected and application-busy messages.
                            // A busy PowerPoint is assumed to still hold the presentation, so the
                            // request counts as a duplicate.
                            if (ex.Message.Contains("被呼叫方拒绝接收呼叫") || ex.Message.Contains("消息筛选器显示应用程序正在使用中"))
                            {
                                return false;
                            }
                            return true;
                        }
                    }
                }
            }
            return true;
        }

        //参数解析
        private void ParamResolve(string param, ref ConfigInfo context)
        {
            param = param.Replace("dsoffice://", "");
            if (param.EndsWith("/"))
            {
                param = param.Substring(0, param.Length - 1);
            }

            byte[] bytes = Convert.FromBase64String(param);
            param = Encoding.GetEncoding("UTF-8").GetString(bytes);

            object obj = null;
            string msg = string.Empty;
            ConfigInfo config = null;
            try
            {
                // If deserialization reports an error or throws, context remains the object the
                // caller passed in.
                if (SerializeUtils.Serialize(param.Trim(), typeof(ConfigInfo), ref obj, ref msg) != 0)
                {
                    throw new Exception("序列化ResourceList信息出错: " + msg);
                }
                config = (ConfigInfo)obj;
                context = config;
            }
            catch
            {
            }

        }

        /// <summary>
        /// Runs when a Word document is about to close. When it is the last open document, each
        /// tracked add-in is queried with start false, which only logs its state; results and
        /// errors are discarded.
        /// </summary>
        private void _appWord_DocumentBeforeClose(Document Doc, ref bool Cancel)
        {
            if (_appWord == null)
            {
                return;
            }
            int num = 0;
            bool enabled = false;
            string errmsg = string.Empty;
            try
            {
                num = _appWord.Documents.Count;
                if (num == 1)
                {
                    foreach (var item in EduOfficeAddInNames)
                    {
                        if (StopWordEduOffice.ContainsKey(item))
                        {
                            AddinUtil.IsAddinEnabled(_appWord, item, ref enabled, ref errmsg, false);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {

            }
        }

        /// <summary>
        /// PowerPoint counterpart of the Word close handler, driven by the presentation count and
        /// StopPptEduOffice.
        /// </summary>
        private void _appPPT_PresentationBeforeClose(Presentation Pres, ref bool Cancel)
        {
            if (_appPPT == null)
            {
                return;
            }
            int num = 0;
            bool enabled = false;
            string errmsg = string.Empty;
            try
            {
                num = _appPPT.Presentations.Count;
                if (num == 1)
                {
                    foreach (var item in EduOfficeAddInNames)
                    {
                        if (StopPptEduOffice.ContainsKey(item))
                        {
                            AddinUtil.IsAddinEnabled(_appPPT, item, ref enabled, ref errmsg, false);
                        }
                    }
                }
            }
            catch (System.Exception e)
            {

            }
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            // Stopping the timer prevents ticks from piling up while slow COM probes run; it is
            // restarted after the scan.
            timer1.Stop();
            lock (locker)
            {
                int num = TasksLst.Count;
                appitem task = null;
                // Walks backward so that removing an entry does not shift any entry not yet
                // visited.
                for (int i = num; i > 0; i--)
                {
                    task = TasksLst[i - 1];
                    try
                    {
                        // Each probe makes a COM call only to see whether the document or
                        // presentation still exists.
                        int total = 0;
                        if ((task.Apptype == Enum_apptype.Apptype_word))
                        {
                            string content = task.Docu.Content.Text;
                        }
                        else if ((task.Apptype == Enum_apptype.Apptype_ppt))
                        {
                            total = task.Pres.Slides.Count;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        bool remove = true;
                        // A call-rejected message means the application is busy, so the task is
                        // kept for the next tick; any other failure removes it.
                        if (ex.Message.Contains("被呼叫方拒绝接收呼叫"))
                        {
                            remove = false;
                        }
                        else
                        {
                            task.Pres = null;
                        }
                        if (remove)
                        {
                            TasksLst.Remove(task);
                        }
                    }
                }
            }

            timer1.Start();
        }
    }
}
