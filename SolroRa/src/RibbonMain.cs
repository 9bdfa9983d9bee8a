/*
 * Starts the add-in's ribbon for Word and PowerPoint and reads its settings and the data attached
 * to an open document. InitialDataFromDLL calls GetXmlLoginMsg first, which copies the XML login
 * settings into ThisAddIn statics and into the show flags on this class. It then loads paths and
 * the data set from CloudConfigInforLibrary, builds the ribbon and, when cloud upload is off,
 * hides every group except login. GetBraneTecMsg and GetFileSecondaryInfo find the MiveTix custom
 * XML part of the active document or presentation and share the info, mark, _secondaryInfo and
 * isRightProcess fields. GetSecondaryInfo then decodes that payload into Globals.ThisAddIn.info
 * and copies its values into a BranetecInfo.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows.Forms;
using SolroRa.SqlLiteUtil;
using SolroRa.Utillity;
using SolroRa.Views;
using MSXML2;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Tools;
using System.Data;
using System.Xml;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Linq;
using System.Text.RegularExpressions;
using CloudConfigInforLibrary;
using System.Collections.Generic;
using SolroRa.Interfaces;
using SolroRa.Utils;
using SolroRa.BraneTec.Entities;
using SolroRa.BraneTec.entities;


namespace SolroRa
{
    public partial class RibbonMain : RibbonBase
    {
        /// <summary>
        /// Designer container; it is released only when Dispose runs with disposing set to true.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        internal XpanelUserControl userCtrl;
        public SubjectToolUserControl subjectControl;
        internal SubjectToolUserControlCache subjectControlCache;
        public MyWorkSpace MyWorkControl;
        public PageUserControl RuserControl;
        public CloudPaperUserControl CloudPaperControl;
        public static MainUserControl MainControl;
        public QuestionUserControl QuesControl;
        public PrepareUserControl PrepareControl;
        /// <summary>
        /// Static, so this value is shared by every RibbonMain instance and not kept per window.
        /// </summary>
        public static RibbonToggleButton lastBtn;
        public static System.Timers.Timer t;
        private Microsoft.Office.Tools.CustomTaskPane taskPane;
        private ShowTabFunction showtab;
        private ChangeToolStripStatusLabel ChangeSatausLabel;
        private CloseShowLoading closeLoding;
        private SetProxyIpForm proxyFrom;
        public ArrayList loginBtnList;
        /// <summary>
        /// Each show flag holds a single character taken by position from the ShowElement setting
        /// in GetXmlLoginMsg.
        /// </summary>
        public string showTool;
        public string showBeiKe;
        public string showZiYuan;
        public string showShiJuan;
        public string showShiTi;
        public string showAnalyze;
        public string showReShangChuan;
        /// <summary>
        /// The three upload flags are set to "1" when ShowElement has 7 characters and read from
        /// positions 6 to 8 when it has 9. Any other length leaves them as they were.
        /// </summary>
        public string upSource;
        public string upPaper;
        public string upPrepare;
        public BLL sqllite_bll;
        public ArrayList panelist = new ArrayList();

        /// <summary>
        /// Releases the designer container when it exists, then lets the base ribbon release its
        /// own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The RibbonType value lets this one ribbon load in both PowerPoint presentations and Word
        /// documents, and every load goes through RibbonMain_Load.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "RibbonMain";
            this.RibbonType = "Microsoft.PowerPoint.Presentation, Microsoft.Word.Document";
            this.Load += new RibbonUIEventHandler(this.RibbonMain_Load);
        }

        /// <summary>
        /// Static, so every ribbon shares one value. InitialDataFromDLL overwrites it only when the
        /// library returns a non-null AddressIp.
        /// </summary>
        public static string serviceIp
        {
            get;
            set;
        }
        /// <summary>
        /// 获取资源是本地还是在线
        /// </summary>
        private int getVersionFromXML(XmlNodeList nodelist)
        {
            // Stays -1 when no node matches a known pair. The first matching node ends the loop.
            // For example, LicenseType "remote" with resOnLine "local" returns 1 and sets
            // resourceIsOnline to false. A "local"/"remote" pair is skipped. Each node must carry
            // both attributes, because .Value is read without a null check.
            int result = -1;
            foreach (XmlNode node in nodelist)
            {
                string lictype = node.Attributes["LicenseType"].Value;
                string resOnline = node.Attributes["resOnLine"].Value;
                if (lictype.Equals("remote") && resOnline.Equals("remote"))
                {
                    result = 1;
                    resourceIsOnline = true;
                    break;
                }
                if (lictype.Equals("remote") && resOnline.Equals("local"))
                {
                    result = 1;
                    resourceIsOnline = false;
                    break;
                }
                if (lictype.Equals("local") && resOnline.Equals("local"))
                {
                    result = 2;
                    resourceIsOnline = false;
                    break;
                }
            }
            return result;
        }
        internal Loading load;
        /// <summary>
        /// Replaces the add-in's question type map with a new empty list each time the ribbon
        /// loads, so entries from an earlier load are dropped.
        /// </summary>
        private void RibbonMain_Load(object sender, RibbonUIEventArgs e)
        {
            Globals.ThisAddIn.QuestionTypeMap = new List<SolroRa.Interfaces.QuestionType>();
        }
        /// <summary>
        /// Has the signature of a certificate validation callback and accepts a server certificate
        /// only when SslPolicyErrors reports no error at all.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
        {
            return errors == SslPolicyErrors.None;
        }
        #region 初始化软件数据
        private int tInterval;
        private int remoteTimerOut;
        /// <summary>
        /// Runs in this order: the XML settings, the library data, the paths, the data set,
        /// building the ribbon, then hiding groups. Any step that returns early skips everything
        /// after it.
        /// </summary>
        private void InitialDataFromDLL()
        {

            // Must run first, because it sets ThisAddIn.isCloudUpload and the show flags that are
            // read further down this method.
            GetXmlLoginMsg();
            string errorMsg = "";
            try
            {
                // errorMsg is passed by ref and is logged even when the call succeeds, so an empty
                // message is written to the log as well.
                list = CloudConfigInforLibrary.CloudConfigInforManager.InitialInfor("office", ref errorMsg);
                InfoLog.write("CloudConfigInforManager获取返回异常信息为： " + errorMsg, true);
                // A null result shows a dialog and returns before any path is set, so every path
                // field keeps its earlier value.
                if (list == null)
                {
                    InfoLog.write("CheckInitialize动态接口有错误！" + errorMsg, true);
                    new DsMessageBox(false) { Messtr = new System.Collections.ArrayList() { "1.读取注册表信息错误，请确认学科工具注册表信息是否完整？" }, checkBox1 = { Visible = false } }.ShowDialog();
                    return;
                }
                personList = new ArrayList();
                // personList starts as a new empty list, while personListCache points at the
                // product list returned by the library.
                personListCache = list.ProList;
                //appDataPath, officePath, materialPath, installPath
                appDataPath = list.AppDataPath;
                materialPath = list.ResourcePath;
                // officePath is built from AppDataPath plus "\Office", while officePath1 keeps the
                // library's own OfficePath. The two can differ.
                officePath = list.AppDataPath + @"\Office";
                officePath1 = list.OfficePath;
                thumbsPath = list.ThumbsPath;
                cloudMaterialPath = list.ResourcePath;
                InfoLog.write("materialPath" + materialPath + "officePath" + officePath + "thumbsPath" + thumbsPath, true);
                if (list.AddressIp != null) serviceIp = list.AddressIp;
                if (list != null)
                {
                    installPath = list.AddinPath;
                    InfoLog.debugflag = list.DebugFlag;
                    ArrayList debugInfolist = list.DebugInfoList;
                    if (debugInfolist != null) { foreach (string str in debugInfolist) { InfoLog.write("接口日志信息输出： " + str, true); } }
                    // The delegates are bound before the ribbon is built, so code reached from
                    // initialRibbnControl can call them.
                    closeLoding = new CloseShowLoading(CloseShowLoadingFunction);
                    ChangeSatausLabel = new ChangeToolStripStatusLabel(DelChangeToolStripStatusLabel);
                    try
                    {
                        InfoLog.write("准备查询数据结构表", true);
                        tempds = list.XkDs;
                        InfoLog.write("数据结构表查询结束", true);                
                        // When there is no data set, the ribbon is still built with null. The
                        // method then returns, so the hide step and the errorList check are
                        // skipped.
                        if (tempds == null)
                        {
                            new DsMessageBox(false);
                            initialRibbnControl(list.ProList, "图标在本机位置", null);
                            return;
                        }
                    }
                    catch (Exception e)
                    {
                        // An exception while reading the data set shows its message and returns
                        // before any ribbon control is built.
                        new DsMessageBox(false) { Messtr = new System.Collections.ArrayList { "查询数据库异常：" + e.Message } }.ShowDialog();
                        InfoLog.write("查询数据异常：" + e.Message, true);
                        return;
                    }

                    initialRibbnControl(list.ProList, "图标在本机位置", tempds);

                    #region 隐藏功能区
                    //隐藏功能区
                    try
                    {
                        // Compared in lower case, so "False" or "FALSE" also hide groups. An
                        // exception here, for example a null setting, is only logged and the
                        // ribbon stays as built.
                        if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                        {
                            foreach (RibbonGroup r in ribbonGroupList)
                            {
                                if (!r.Label.Equals("用户登录"))
                                {
                                    r.Visible = false;
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        InfoLog.write("设置RibbonGroup隐藏异常：" + e.Message, true);
                    }
                    #endregion
                }


                // messageFlag is only ever set to true here. An empty errorList leaves it
                // unchanged.
                if (errorList.Count > 0) { messageFlag = true; }
            }
            catch (Exception e)
            {
                // The dialog appears only when the "noticeflag" app setting is exactly "true". The
                // log entry is always written. An empty errorMsg is replaced by a fixed text
                // before it is shown.
                string showerror = DSUtillity.GetAppConfig("noticeflag");
                if (showerror.Equals("true"))
                {
                    DsMessageBox d = new DsMessageBox(false);
                    if (errorMsg.Equals("")) { errorMsg = "读取配置文件出错，请联系技术人员调试！"; }
                    d.Messtr = new System.Collections.ArrayList { "1.初始化错误信息:" + errorMsg, "2.程序错误代码IN001：" + e.Message };
                    d.ShowDialog();
                }
                InfoLog.write("接口返回异常:" + errorMsg + "程序捕获的异常：" + e.Message, true);
            }
        }

        /// <summary>
        /// Sends a synchronous GET, with false meaning not async, through MSXML ServerXMLHTTP. It
        /// returns true only for status 200. Any other status, or any exception such as a timeout,
        /// gives false.
        /// </summary>
        public static bool getWSStatus(String url)
        {
            ServerXMLHTTP xmlHttp = new ServerXMLHTTP();
            try
            {
                xmlHttp.open("GET", url, false, null, null);
                // The same ltimeout value is used for all four limits: resolve, connect, send and
                // receive.
                xmlHttp.setTimeouts(ltimeout, ltimeout, ltimeout, ltimeout);
                xmlHttp.send(null);
                int ret = xmlHttp.status;
                if (ret == 200)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                return false;
            }
        }
        #endregion
        public void GetXmlLoginMsg()
        {
            // The dictionary is walked twice. The first pass only finds Protocol, so the second
            // pass can strip or add it whatever order the keys come in.
            ThisAddIn.xmlMsg = GetXmlMessage.GetMsg();
            try
            {
                foreach (KeyValuePair<string, string> kv in ThisAddIn.xmlMsg)
                {
                    // A blank Protocol value leaves protocol at its earlier value. Exceptions in
                    // this first pass are swallowed.
                    if (kv.Key.Equals("Protocol") && !kv.Value.Trim().Equals(""))
                    {
                        protocol = kv.Value;
                    }
                }
            }
            catch
            {

            }
            foreach (KeyValuePair<string, string> kv in ThisAddIn.xmlMsg)
            {
                if (kv.Key.Equals("AddressIp"))
                {
                    ThisAddIn.GlobalIP = kv.Value;
                    ThisAddIn.GlobalIP = ThisAddIn.GlobalIP.StartsWith(protocol) ? ThisAddIn.GlobalIP.Replace(protocol, "") : ThisAddIn.GlobalIP;
                    ThisAddIn.GlobalIP = ThisAddIn.GlobalIP.EndsWith("/") ? ThisAddIn.GlobalIP.Substring(0, ThisAddIn.GlobalIP.Length - 1) : ThisAddIn.GlobalIP;
                }
                if (kv.Key.Equals("MaterialAddress"))
                {
                    ThisAddIn.GlobalDownLoadIP = kv.Value;
                    string strRegex = @"(\d+).(\d+).(\d+).(\d+)";
                    Regex re = new Regex(strRegex);
                    string str = ThisAddIn.GlobalDownLoadIP;
                    Match m = re.Match(str);
                    if (m.Success)
                    {
                        if (ThisAddIn.GlobalDownLoadIP.StartsWith(protocol))
                        {
                            ThisAddIn.GlobalDownLoadIP = ThisAddIn.GlobalDownLoadIP.Replace(protocol, "");
                        }
                        if (ThisAddIn.GlobalDownLoadIP.EndsWith("/"))
                        {
                            ThisAddIn.GlobalDownLoadIP = ThisAddIn.GlobalDownLoadIP.Substring(0, ThisAddIn.GlobalDownLoadIP.Length - 1);
                        }
                    }
                    else
                    {
                        if (!ThisAddIn.GlobalDownLoadIP.StartsWith(protocol))
                        {
                            ThisAddIn.GlobalDownLoadIP = protocol + ThisAddIn.GlobalDownLoadIP;
                        }
                        if (!ThisAddIn.GlobalDownLoadIP.EndsWith("/"))
                        {
                            ThisAddIn.GlobalDownLoadIP = ThisAddIn.GlobalDownLoadIP + "/";
                        }
                    }
                }
                if (kv.Key.Equals("ProductName"))
                {
                    // A blank product name falls back to the fixed label, and any other value is
                    // used as it is.
                    if (kv.Value.Trim().Equals(""))
                    {
                        ThisAddIn._label_text = "Office云平台";
                    }
                    else
                    { ThisAddIn._label_text = kv.Value; }
                }
                if (kv.Key.Equals("AutoLogin"))
                {
                    ThisAddIn._auto_login_flag = kv.Value;
                }
                if (kv.Key.Equals("LoginProxyFlag"))
                {
                    ThisAddIn._login_proxy_flag = kv.Value;
                }
                if (kv.Key.Equals("LoginIp"))
                {
                    ThisAddIn._login_ip = kv.Value;
                    // Normalised the same way as GlobalIP: protocol removed and one trailing slash
                    // cut.
                    ThisAddIn._login_ip = ThisAddIn._login_ip.StartsWith(protocol) ? ThisAddIn._login_ip.Replace(protocol, "") : ThisAddIn._login_ip;
                    ThisAddIn._login_ip = ThisAddIn._login_ip.EndsWith("/") ? ThisAddIn._login_ip.Substring(0, ThisAddIn._login_ip.Length - 1) : ThisAddIn._login_ip;
                }
                if (kv.Key.Equals("ProxyIp"))
                {
                    ThisAddIn._proxy_ip = kv.Value;
                }
                if (kv.Key.Equals("ProxyPort"))
                {
                    ThisAddIn._proxy_port = kv.Value;
                }
                if (kv.Key.Equals("IsProxy"))
                {
                    ThisAddIn._is_proxy = kv.Value;
                }
                if (kv.Key.Equals("ShowProxyBtn"))
                {
                    ThisAddIn._show_proxy = kv.Value;
                }
                if (kv.Key.Equals("OffLineRes"))
                {
                    ThisAddIn._offline_res = kv.Value;
                }
                if (kv.Key.Equals("LogInName"))
                {
                    ThisAddIn._userMsg_name = kv.Value;
                }
                if (kv.Key.Equals("LoginPassWord"))
                {
                    ThisAddIn._userMsg_pwd = kv.Value;
                }
                if (kv.Key.Equals("OssPath"))
                {
                    ThisAddIn.ossPath = kv.Value;
                }
                if (kv.Key.Equals("IsCloudUpload"))
                {
                    ThisAddIn.isCloudUpload = kv.Value;
                }
                if (kv.Key.Equals("QrCodeFlag"))
                {
                    ThisAddIn.QrCodeFlag = kv.Value;
                }
                if (kv.Key.Equals("ResUseRecord"))
                {
                    ThisAddIn.ResUseRecord = kv.Value;
                }
                if (kv.Key.Equals("ShowElement"))
                {
                    // Positions 0 to 5 always map to the six show flags, so a value shorter than
                    // six characters throws here. For example, "110101101" gives showTool "1",
                    // showZiYuan "0", showAnalyze "1", upSource "1", upPaper "0" and upPrepare
                    // "1".
                    char[] character = kv.Value.ToCharArray();
                    showTool = character[0].ToString();
                    showBeiKe = character[1].ToString();
                    showZiYuan = character[2].ToString();
                    showShiJuan = character[3].ToString();
                    showShiTi = character[4].ToString();
                    showAnalyze = character[5].ToString();
                    int cltCount = character.Length;

                    if (cltCount.Equals(7))
                    {
                        InfoLog.write("配置文件中控制显示Ribbon为7位", true);
                        // Only the 7-character form sets showReShangChuan. The 9-character form
                        // leaves it unchanged.
                        showReShangChuan = character[6].ToString();
                        upSource = "1";
                        upPaper = "1";
                        upPrepare = "1";
                    }
                    if (character.Length.Equals(9))
                    {
                        InfoLog.write("配置文件中控制显示Ribbon为9位", true);
                        upSource = character[6].ToString();
                        upPaper = character[7].ToString();
                        upPrepare = character[8].ToString();
                    }
                }
                if (kv.Key.Equals("UpdateOssPath"))
                {
                    ThisAddIn.UpdateOssPath = kv.Value;
                    // Uses Contains, not StartsWith, so a value that has the protocol anywhere
                    // inside it is left alone.
                    if (!ThisAddIn.UpdateOssPath.Contains(protocol))
                    {
                        ThisAddIn.UpdateOssPath = protocol + ThisAddIn.UpdateOssPath;
                    }
                }
            }
        }
        #region 二次备课

        /// <summary>
        /// 获取二次备课的资源信息
        /// </summary>
        public static void GetBraneTecMsg()
        {
            // The shared static fields are cleared first, so a document without a MiveTix part
            // does not keep values from an earlier call.
            CustomXMLNode node = null;
            info = string.Empty;
            mark = string.Empty;
            isRightProcess = false;
            // The host is chosen by the executable file name of the current process. Any name
            // other than winword.exe or powerpnt.exe skips both branches, and the empty info is
            // passed on.
            string processPath = Process.GetCurrentProcess().MainModule.FileName;
            // Only the file name after the last backslash is kept, in lower case. For example, a
            // path ending in "\WINWORD.EXE" becomes "winword.exe".
            string[] tatems = processPath.Split('\\');
            processPath = tatems[tatems.Length - 1];
            processPath = processPath.ToLower();
            switch (processPath)
            {
                case "winword.exe":
                    InfoLog.write("进入GetBraneTecMsg的word中", true);
                    // CustomXMLParts is indexed from 1, so the loop runs from 1 to Count
                    // inclusive. The first part whose root is MiveTix wins.
                    for (int i = 1; i < Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts.Count + 1; i++)
                    {
                        node = Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts[i].SelectSingleNode("/MiveTix");
                        if (node != null)
                        {
                            // Attribute names are matched ignoring case. If a name appears twice,
                            // the later value wins. A missing attribute leaves its field as the
                            // empty string.
                            foreach (CustomXMLNode node1 in node.Attributes)
                            {
                                if (string.Compare(node1.BaseName, "info", true) == 0)
                                {
                                    info = node1.NodeValue;
                                }
                                if (string.Compare(node1.BaseName, "mark", true) == 0)
                                {
                                    mark = node1.NodeValue;
                                }
                            }
                            // Set to true only when a MiveTix part is found. Otherwise it stays
                            // false from the reset above.
                            isRightProcess = true;
                            InfoLog.write("GetBraneTecMsg方法更改isRightProcess的值为" + isRightProcess, true);
                            break;
                        }
                    }
                    break;
                case "powerpnt.exe":
                    // Same search as the Word branch, run over the active presentation's custom
                    // XML parts.
                    for (int i = 1; i < Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts.Count + 1; i++)
                    {
                        node = Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts[i].SelectSingleNode("/MiveTix");
                        if (node != null)
                        {
                            foreach (CustomXMLNode node1 in node.Attributes)
                            {
                                if (string.Compare(node1.BaseName, "info", true) == 0)
                                {
                                    info = node1.NodeValue;
                                }
                                if (string.Compare(node1.BaseName, "mark", true) == 0)
                                {
                                    mark = node1.NodeValue;
                                }
                            }
                            isRightProcess = true;
                            break;
                        }
                    }
                    break;
            }
            // Always called, even when nothing was found, in which case it receives the empty
            // string.
            CloudUpLoad.BraneTecMsg(info);
        }
        /// <summary>
        /// 获取二次备课的资源信息
        /// </summary>
        /// <param name="effectiveInfo">二次备课传入参数(null)</param>
        /// <param name="info">输出信息</param>
        /// <param name="errMsg">获取二次备课时的错误信息</param>
        public int GetFileSecondaryInfo(ref EffectiveInfo effectiveInfo, ref BranetecInfo info, ref string errMsg)
        {
            // Returns 0 on success and 4 when the host does not match, the part is missing, mark
            // is set without a match, or any exception occurs. Other non-zero codes come from
            // GetSecondaryInfo.
            int result = 0;
            CustomXMLNode node = null;
            string processPath = string.Empty;
            string[] paths = null;
            isRightProcess = false;
            try
            {
                processPath = Process.GetCurrentProcess().MainModule.FileName;
                paths = processPath.Split('\\');
                processPath = paths[paths.Length - 1];
                processPath = processPath.ToLower();
                mark = string.Empty;
                // Same discovery as GetBraneTecMsg, except the info attribute is written to
                // _secondaryInfo and the static info field is left alone.
                switch (processPath)
                {
                    case "winword.exe":
                        InfoLog.write("进入GetBraneTecMsg的word中", true);
                        for (int i = 1; i < Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts.Count + 1; i++)
                        {
                            node = Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts[i].SelectSingleNode("/MiveTix");
                            if (node != null)
                            {
                                foreach (CustomXMLNode node1 in node.Attributes)
                                {
                                    if (string.Compare(node1.BaseName, "info", true) == 0)
                                    {
                                        _secondaryInfo = node1.NodeValue;
                                    }
                                    if (string.Compare(node1.BaseName, "mark", true) == 0)
                                    {
                                        mark = node1.NodeValue;
                                    }
                                }
                                isRightProcess = true;
                                InfoLog.write("GetBraneTecMsg方法更改isRightProcess的值为" + isRightProcess, true);
                                break;
                            }
                        }
                        break;
                    case "powerpnt.exe":
                        for (int i = 1; i < Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts.Count + 1; i++)
                        {
                            node = Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts[i].SelectSingleNode("/MiveTix");
                            if (node != null)
                            {
                                foreach (CustomXMLNode node1 in node.Attributes)
                                {
                                    if (string.Compare(node1.BaseName, "info", true) == 0)
                                    {
                                        _secondaryInfo = node1.NodeValue;
                                    }
                                    if (string.Compare(node1.BaseName, "mark", true) == 0)
                                    {
                                        mark = node1.NodeValue;
                                    }
                                }
                                isRightProcess = true;
                                break;
                            }
                        }
                        break;
                }
                // Covers both a host other than Word or PowerPoint and a document with no MiveTix
                // part.
                if (!isRightProcess)
                {
                    return 4;//进程不匹配
                }

                string strInfo = _secondaryInfo.Replace("dsoffice://", "");
                if (strInfo.EndsWith("/"))
                {
                    strInfo = strInfo.Substring(0, strInfo.Length - 1);
                }
                bool isEquals = false;
                int iCount = Globals.ThisAddIn.config.LstEffectInfos.Count;
                EffectiveInfo info1 = null;
                string DocType = string.Empty;
                // Walks the list from the end. The newest matching entry wins, and removing item
                // i-1 in the catch does not shift the indices still to visit. With 3 entries, it
                // reads indices 2, 1, then 0.
                for (int i = iCount; i > 0; i--)
                {
                    try
                    {
                        info1 = Globals.ThisAddIn.config.LstEffectInfos[i - 1];

                        // This touches the live Word content or the slide count. If that COM
                        // object is gone, the exception lands in the catch and the entry is
                        // removed.
                        switch (Globals.ThisAddIn.config.ownerType)
                        {
                            case OwnerType.word://获取word文档正文
                                DocType = info1.ObjInfo.Docu.Content.Text;
                                break;
                            case OwnerType.ppt://获取PPT页数
                                DocType = info1.ObjInfo.Pres.Slides.Count.ToString();
                                break;
                            default:
                                break;
                        }
                        // Matched ignoring case. On a match the ref parameter gets the stored
                        // entry, and the method returns 0 without decoding anything.
                        if (string.Compare(info1.Info, strInfo, true) == 0)
                        {
                            isEquals = true;
                            effectiveInfo = info1;
                            break;
                        }
                    }
                    catch (Exception)//如果资源被手工删除了,直接从列表中移除
                    {
                        Globals.ThisAddIn.config.LstEffectInfos.Remove(info1);
                    }
                }

                if (!isEquals)
                {
                    // Only a document with no mark attribute is decoded afresh. A mark with no
                    // stored match returns 4.
                    if (string.IsNullOrEmpty(mark))
                    {
                        if (Globals.ThisAddIn.config.ownerType == OwnerType.ppt)
                        {
                            // A file whose folder starts with "c:" and contains "temp" in any
                            // case, for example "C:\Temp\docs", is recorded in GLstTempFiles.
                            if (!string.IsNullOrEmpty(Globals.ThisAddIn.PptApplication.ActivePresentation.Path) && Globals.ThisAddIn.PptApplication.ActivePresentation.Path.ToLower().StartsWith("c:") && Globals.ThisAddIn.PptApplication.ActivePresentation.Path.ToLower().IndexOf("temp") != -1)
                            {
                                Globals.ThisAddIn.GLstTempFiles.Add(Globals.ThisAddIn.PptApplication.ActivePresentation.Path);
                            }
                        }
                        else if (Globals.ThisAddIn.config.ownerType == OwnerType.word)
                        {
                            if (!string.IsNullOrEmpty(Globals.ThisAddIn.WordApplication.ActiveDocument.Path) && Globals.ThisAddIn.WordApplication.ActiveDocument.Path.ToLower().StartsWith("c:") && Globals.ThisAddIn.WordApplication.ActiveDocument.Path.ToLower().IndexOf("temp") != -1)
                            {
                                Globals.ThisAddIn.GLstTempFiles.Add(Globals.ThisAddIn.WordApplication.ActiveDocument.Path);
                            }
                        }
                        // Passes the raw _secondaryInfo, because GetSecondaryInfo strips the
                        // scheme itself. A non-zero code is returned unchanged.
                        if ((result = GetSecondaryInfo(_secondaryInfo, ref info, ref errMsg)) != 0)
                        {
                            return result;
                        }
                    }
                    else
                    {
                        InfoLog.write("未找到有效的在线编辑xml存储信息！", true);
                        return 4;//进程不匹配
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown inside GetSecondaryInfo, is logged and
                // turned into 4.
                InfoLog.write(ex.Message, true);
                result = 4;
            }
            return result;
        }

        /// <summary>
        /// 解析二次备课信息字符串并填充资源信息
        /// </summary>
        public int GetSecondaryInfo(string secondaryInfo, ref BranetecInfo info, ref string errMsg)
        {
            // Steps: strip the scheme and trailing slash, Base64-decode, read the bytes as UTF-8,
            // then deserialize into ConfigInfo. Returns 0 when filled, 1 when the result is null
            // and 4 on failure.
            int result = 0;
            string strInfo = secondaryInfo.Replace("dsoffice://", "");
            if (strInfo.EndsWith("/"))
            {
                strInfo = strInfo.Substring(0, strInfo.Length - 1);
            }
            // This runs outside the try, so bad Base64 throws FormatException to the caller. In
            // GetFileSecondaryInfo that becomes 4.
            byte[] outputb = Convert.FromBase64String(strInfo);
            string objectXml = Encoding.GetEncoding("UTF-8").GetString(outputb);
            try
            {

                object sobj = null;
                // A non-zero code is thrown so the catch logs it, and the catch then sets 4 again.
                if ((result = SerializeUtils.Serialize(objectXml.Trim(), typeof(ConfigInfo), ref sobj, ref errMsg)) != 0)
                {
                    result = 4;
                    throw new Exception("序列化ResourceList信息出错: " + errMsg);
                }

                if (sobj != null)
                {
                    // Overwrites the add-in-wide ConfigInfo, so other code reading
                    // Globals.ThisAddIn.info sees this document's values.
                    Globals.ThisAddIn.info = (ConfigInfo)sobj;
                    info.allowsum = Globals.ThisAddIn.info.logininfo.allowsum;
                    info.nowsum = Globals.ThisAddIn.info.logininfo.nowsum;
                    // msc_match is reset to false and becomes true only when a listed MAC is
                    // exactly equal to the local one, compared as case-sensitive text.
                    string mac = CloudLoginForm.GetMacAddressByNetworkInformation();
                    Globals.ThisAddIn.msc_match = false;
                    foreach (string macInfo in Globals.ThisAddIn.info.logininfo.maclist)
                    {
                        if (macInfo.Equals(mac))
                        {
                            Globals.ThisAddIn.msc_match = true;
                            break;
                        }
                    }
                    info.PersonId = Globals.ThisAddIn.info.cookie.person_id;
                    info.PersonName = Globals.ThisAddIn.info.cookie.person_name;
                    info.IdentityId = Globals.ThisAddIn.info.cookie.identity_id;
                    info.Token = Globals.ThisAddIn.info.cookie.token;
                    info.Ip = Globals.ThisAddIn.info.cookie.server;
                    info.OssPath = Globals.ThisAddIn.info.ossConfig.osspath;
                    info.FileId = Globals.ThisAddIn.info.ossConfig.file_id;
                    info.OwnerId = Globals.ThisAddIn.info.opInfo.ownerid;
                    info.ResourceId = Globals.ThisAddIn.info.opInfo.resourceid.ToString();
                    info.ResourceType = Globals.ThisAddIn.info.opInfo.resourcetype;
                    // paper_id_char is copied only for the "paper" resource type. Other types
                    // leave it as it was.
                    if (info.ResourceType == "paper")
                    {
                        info.paper_id_char = Globals.ThisAddIn.info.opInfo.paper_id_char;
                    }
                    // Cuts the name at the last dot. For example, "lesson.v2.pptx" gives
                    // "lesson.v2". A name with no dot leaves ResourceName unchanged.
                    if (!string.IsNullOrEmpty(Globals.ThisAddIn.info.ossConfig.filename) && Globals.ThisAddIn.info.ossConfig.filename.IndexOf(".") != -1)
                    {
                        info.ResourceName = Globals.ThisAddIn.info.ossConfig.filename.Substring(0, Globals.ThisAddIn.info.ossConfig.filename.LastIndexOf("."));
                    }
                    // True only when cloudupload equals "true" ignoring case. Any other value,
                    // including null, gives false.
                    info.UseAliyun = string.Compare(Globals.ThisAddIn.info.ossConfig.cloudupload, "true", true) == 0;
                    info.IcometUrl = Globals.ThisAddIn.info.opInfo.icomet_url;
                    info.AddResCode = Globals.ThisAddIn.info.opInfo.addResCode;
                }
                else
                {
                    result = 1;
                }
            }
            catch (Exception err)
            {
                InfoLog.write("二次备课信息获取失败：" + err.Message, true);
                result = 4;
            }
            return result;
        }
        #endregion
    }
}
