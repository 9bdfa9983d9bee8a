using System;
using System.Collections.Generic;
using System.IO;
using SolroRa.BraneTec.entities;
using SolroRa.Entities;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Utils;
using SolroRa.Utillity;

namespace SolroRa
{
    public partial class ThisAddIn
    {
        private System.Timers.Timer updateTimer;
        private System.Timers.Timer dataUpdateTimer;

        /// <summary>
        /// 日志：InfoLog 经 log4net 写入 AppData 文件夹下的 EduOffice.log（Word 与 PowerPoint 共用）
        /// </summary>
        static ThisAddIn()
        {
            log4net.Appender.FileAppender log = new log4net.Appender.FileAppender();
            log.File = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RenbeToProduct1.0", "EduOffice.log");
            log.LockingModel = new log4net.Appender.FileAppender.MinimalLock();
            log.Layout = new log4net.Layout.PatternLayout("%date [%thread] %message%newline");
            log.ActivateOptions();
            log4net.Config.BasicConfigurator.Configure(log);
        }

        /// <summary>
        /// 加载项启动：宿主、全局对象、更新定时器和 Word/PowerPoint 事件
        /// </summary>
        private void ThisAddIn_Startup(object sender, EventArgs e)
        {
            Owner = WordApplication != null ? (int)OwnerType.word : (int)OwnerType.ppt;
            config = new SecondaryConfig { ownerType = (OwnerType)Owner, GlobalIp = GlobalIP, OssPath = ossPath };
            dataInterface = new ResourceData();
            config.dataInterface = dataInterface;
            httpUploadClient = config.HttpUploadClient;
            ossClient = new PelleRiaSDK(ossPath, GlobalIP);
            config.OssClient = ossClient;
            TeacherInfo = config.TeacherInfo;
            UseAliyunOss = config.UseAliyunOss;
            ReuploadLimit = 2; ReuploadInterval = 1000;   // tries of each question file upload (a third count is a failure) and the pause between them
            lstEffectiveMarks = new List<string>();
            InitEffectiveMarks(ref lstEffectiveMarks);
            QuestionTypeMap = new List<QuestionType>();
            BasicQuestionTypeNames = new List<string>(); ComplexQuestionTypeNames = new List<string>();
            qr = new QuestionRegconization();
            hook = new KeyboardHook();
            GetXmlMessage.GetSavePath();

            string errorMessage = string.Empty;
            AddinInfo = new EduOfficeInfo();
            if (AddinInfo.GetInfo(ref errorMessage) != 0)
            {
                InfoLog.write("获取Office信息失败：" + errorMessage, true);
            }
            AddinInfo.SetInfo(EduOfficeIds.AddinId, EduOfficeIds.VersionId, EduOfficeIds.UpdateId, ref errorMessage);
            AddinInfo.GetProductInfo(ref errorMessage);
            _fileDownload = new FileDownload.FileDownload();
            _fileDownload.SetDownloadBehavior(new FileDownload.HttpDownload());
            VersionTxtPath = Path.Combine(Path.GetTempPath(), "EduOffice_" + Guid.NewGuid().ToString("N") + ".txt");
            FirstTimeOfficeUpdate = true;

            if (WordApplication != null)
            {
                WordApplication.DocumentBeforeClose += WordApplication_DocumentBeforeClose;
            }
            if (PptApplication != null)
            {
                PptApplication.WindowSelectionChange += PptApplication_WindowSelectionChange;
                PptApplication.SlideShowBegin += PptApplication_SlideShowBegin;
                PptApplication.PresentationBeforeClose += PptApplication_PresentationBeforeClose;
            }

            updateTimer = new System.Timers.Timer(30 * 1000);
            updateTimer.Elapsed += Elapsed;
            updateTimer.Start();
            dataUpdateTimer = new System.Timers.Timer(60 * 1000);
            dataUpdateTimer.Elapsed += DataUpdateElapsed;
            dataUpdateTimer.Start();
            if (_auto_login_flag.ToLower().Equals("true"))
            {
                Globals.Ribbons.RibbonMain.loginBtnStatic_Click(null, null);
            }
        }

        /// <summary>
        /// 加载项关闭：停止定时器，解除事件和键盘钩子
        /// </summary>
        private void ThisAddIn_Shutdown(object sender, EventArgs e)
        {
            updateTimer.Dispose();
            dataUpdateTimer.Dispose();
            if (WordApplication != null)
            {
                WordApplication.DocumentBeforeClose -= WordApplication_DocumentBeforeClose;
            }
            if (PptApplication != null)
            {
                PptApplication.WindowSelectionChange -= PptApplication_WindowSelectionChange;
                PptApplication.SlideShowBegin -= PptApplication_SlideShowBegin;
                PptApplication.PresentationBeforeClose -= PptApplication_PresentationBeforeClose;
            }
            if (hook != null)
            {
                hook.UnHook();
            }
        }
    }
}
