/*
 * Partial ribbon class for a Word and PowerPoint add-in that loads start-up settings and keeps the
 * per-document data for online editing. GetXmlLoginMsg reads key/value settings into static
 * ThisAddIn fields and this class's show flags. InitialDataFromDLL calls it first, then loads the
 * configuration object and builds the ribbon from it. GetFileSecondaryInfo and the static
 * GetBraneTecMsg both read the info and mark attributes from the /MiveTix custom XML part of the
 * active document. GetFileSecondaryInfo then matches that info against open edit sessions or
 * decodes it with GetSecondaryInfo, which fills a BranetecInfo and the add-in's global ConfigInfo.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Tools.Ribbon;
using Microsoft.Office.Interop.PowerPoint;
using System.Diagnostics;
using Res = AlvaVo.Views;
using System.Collections.Generic;
using MSXML2;
using log4net;
using CloudConfigInforLibrary;
using System.Data;
using AlvaVo.Views;
using AlvaVo.Utillity;
using AlvaVo.Interfaces;
using System.Collections;
using AlvaVo.web;
using AlvaVo.DataAccess.Interfaces;
using AlvaVo.DataAccess.Data;
using DsOfficeInstallLib;
using XmlHandler;
using AlvaVo.Ds.DataHandle;
using System.Threading;
using AlvaVo.Model;
using AlvaVo.Ds.Unit;
using AlvaVo.Utils;
using AlvaVo.Res.Unit;
using System.Windows;
using System.Text.RegularExpressions;
using System.Security.Cryptography.X509Certificates;
using process = System.Diagnostics.Process;

namespace AlvaVo
{
    public partial class RibbonMain : Microsoft.Office.Tools.Ribbon.RibbonBase
    {
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Standard designer dispose: the container is released only on an explicit dispose, and
        /// the base class always runs after it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// RibbonType lists both a PowerPoint presentation and a Word document, so one ribbon class
        /// serves both hosts; Load is wired here so that RibbonMain_Load runs when the ribbon is
        /// created.
        /// </summary>
        private void InitializeComponent()
        {
            this.Name = "RibbonMain";
            this.RibbonType = "Microsoft.PowerPoint.Presentation, Microsoft.Word.Document";
            this.Load += new Microsoft.Office.Tools.Ribbon.RibbonUIEventHandler(this.RibbonMain_Load);
        }

        /// <summary>
        /// Replaces the add-in's QuestionTypeMap with a new empty list each time the ribbon loads,
        /// so entries from an earlier load do not carry over.
        /// </summary>
        private void RibbonMain_Load(object sender, RibbonUIEventArgs e)
        {
            Globals.ThisAddIn.QuestionTypeMap = new List<Interfaces.QuestionType>();
        }

        #region 鼠标右键“嵌入数据”调用函数(服务器返回值：cloudCtrlID)
        /// <summary>
        /// Scans the nodes in order and stops at the first one whose LicenseType/resOnLine pair is
        /// recognised. A remote licence returns 1, and resourceIsOnline follows resOnLine. A
        /// local/local pair returns 2 with resourceIsOnline false. If no node matches, it returns
        /// -1 and resourceIsOnline is left as it was. A node without either attribute throws
        /// NullReferenceException, because the loop has no catch.
        /// </summary>
        private int getVersionFromXML(XmlNodeList nodelist)
        {
            int ret = -1;
            foreach (XmlNode node in nodelist)
            {
                string licType = node.Attributes["LicenseType"].Value;
                string resOnLine = node.Attributes["resOnLine"].Value;
                // Example: LicenseType="remote" with resOnLine="local" takes the second branch and
                // returns 1 with resourceIsOnline false. The pair local/remote matches no branch,
                // so the loop moves on to the next node.
                if (licType.Equals("remote") && resOnLine.Equals("remote"))
                {
                    ret = 1;
                    resourceIsOnline = true;
                    break;
                }
                else if (licType.Equals("remote") && resOnLine.Equals("local"))
                {
                    ret = 1;
                    resourceIsOnline = false;
                    break;
                }
                else if (licType.Equals("local") && resOnLine.Equals("local"))
                {
                    ret = 2;
                    resourceIsOnline = false;
                    break;
                }
            }
            return ret;
        }
        #endregion
        #region 是否在线
        //判断资源是否有效
        public static bool getWSStatus( string url)
        {
            // The request is synchronous (the third open argument is false), so the calling thread
            // waits until the response arrives or the timeouts set below expire.
            ServerXMLHTTP http = new ServerXMLHTTP();
            try
            {
                http.open("GET", url, false, null, null);
                http.setTimeouts(ltimeout, ltimeout, ltimeout, ltimeout);
                http.send(null);
                // Only HTTP 200 counts as available. Any other status, including other 2xx codes,
                // gives false, and so does any exception from open or send.
                int ret = http.status;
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
        #region 备课加载单实例控件
        /// <summary>
        /// Single loading control used for lesson preparation; it is shared through this field
        /// instead of creating a new one per operation.
        /// </summary>
        internal Res.Loading load;
        #endregion
        #region 成员变量
        // 备课工具箱提示信息
        public static Microsoft.Office.Tools.Ribbon.RibbonToggleButton lastBtn;
        public static System.Timers.Timer t;//计时器
        private int tInterval; //timer检测时间间隔
        int remoteTimerOut;//连接服务器端超时后显示错误信息的时间间隔
        //登录操作存储登录成功，失败按钮变量，修改按钮信息
        public ArrayList loginBtnList;
        //是否显示相应的Ribbon元素 1为显示 0为不显示 分为是否显示: 备课工具 备课、资源、试卷、试题、资源分析、重新上传（工具的显示遵从配置文件，其余均以资源包为准）
        public string showTool, showBeiKe, showZiYuan, showShiJuan, showShiTi, showAnalyze, showReShangChuan, upSource, upPaper, upPrepare;
        /// <summary>
        /// Business-layer object for the local SQLite store; it is held here so that other parts of
        /// the ribbon can reach it.
        /// </summary>
        public SqlLiteUtil.BLL sqllite_bll;
        #endregion
        #region 窗体控件
        private Microsoft.Office.Tools.CustomTaskPane taskPane;
        internal Res.XpanelUserControl userCtrl;
        //当选择资源或者试题时候显示的控件列表
        public Res.SubjectToolUserControl subjectControl;
        internal Res.SubjectToolUserControlCache subjectControlCache;
        public Res.MyWorkSpace MyWorkControl; //工作区列表
        public Res.PageUserControl RuserControl;
        public Res.CloudPaperUserControl CloudPaperControl;
        public static Res.MainUserControl MainControl;
        public Res.QuestionUserControl QuesControl;
        public Res.PrepareUserControl PrepareControl;
        #endregion
        #region 加载控件之后
        #region 初始化从dll获取数据
        //新增窗体控件
        private Res.SetProxyIpForm proxyFrom;
        #endregion
        #region 初始化加载控件
        //操作差生的控件
        private RibbonMain.ShowTabFunction showtab;
        /// <summary>
        /// Delegates built in InitialDataFromDLL from CloseShowLoadingFunction and
        /// DelChangeToolStripStatusLabel, presumably so the loading dialog and status label can be
        /// updated through a delegate call.
        /// </summary>
        private RibbonMain.ChangeToolStripStatusLabel ChangeSatausLabel;
        private RibbonMain.CloseShowLoading closeLoding;
        public System.Collections.ArrayList panelist;
        //初始化获取DLL中的数据
        public static string serviceIp { get; set; }

        /// <summary>
        /// Certificate validation callback: it accepts a server certificate only when the SSL
        /// policy check reports no errors at all.
        /// </summary>
        public static bool CheckValidationResult(object sender, X509Certificate certificate,
                    X509Chain chain, System.Net.Security.SslPolicyErrors errors)
        {
            return errors == System.Net.Security.SslPolicyErrors.None;
        }

        /// <summary>
        /// Start-up path that fills the configuration fields and builds the ribbon. GetXmlLoginMsg
        /// must run first because the enterprise fallback below needs ThisAddIn._userMsg_name, and
        /// the upload check needs ThisAddIn.isCloudUpload, and both are set there. Every early
        /// return leaves the ribbon unbuilt, except when the dataset is null, where the ribbon is
        /// built without it.
        /// </summary>
        private void InitialDataFromDLL()
        {
            GetXmlLoginMsg();
            string error = "";////获取DLL中初始化对象信息接口返回的异常信息
            try
            {
                // InitialInfor reports its own failures through the ref error string. That text is
                // logged even when list comes back non-null.
                list = CloudConfigInforLibrary.CloudConfigInforManager.InitialInfor("office", ref error);
                InfoLog.write("CloudConfigInforManager获取返回异常信息为： " + error, true);

                if (list == null)
                {
                    // When the primary source returns null, only an installtype of "ent" gets a
                    // second try through GetYeWuInfo with the login name. Any other install type
                    // shows the registry error dialog and returns.
                    if(InstallThreadMethod.installtype=="ent")
                    { 
                        InfoLog.write("首先进入InstallThreadMethod.installtype!=\"\"" + InstallThreadMethod.installtype,true);
                        list = ConstantMethod.GetYeWuInfo(ThisAddIn._userMsg_name);
                        if (list == null)
                        {
                            InfoLog.write("通过获取企业云端获取对象信息,也获取list有错误！", true);
                            new DsMessageBox(false)
                            {
                                checkBox1 = { Visible=false},
                                Messtr = new ArrayList()
                                {
                                    "1.读取注册表信息错误，请确认学科工具注册表信息是否完整？"
                                }
                            }.ShowDialog();
                            return;
                        }
                    }
                    else
                    {
                            InfoLog.write("CheckInitialize动态接口有错误！" + error, true);
                            new DsMessageBox(false)
                            {
                                checkBox1 = { Visible = false },
                                Messtr = new ArrayList()
                                {
                                    "1.读取注册表信息错误，请确认学科工具注册表信息是否完整？"
                                }
                            }.ShowDialog();
                            return;
                    }
                }
                // personList starts empty while personListCache keeps the product list from the
                // configuration. Note that officePath is built from AppDataPath plus "\Office",
                // and officePath1 comes from OfficePath directly.
                personList = new ArrayList();
                personListCache = list.ProList;
                appDataPath = list.AppDataPath;
                materialPath = list.ResourcePath;
                officePath = list.AppDataPath + @"\Office";
                officePath1 = list.OfficePath;
                thumbsPath = list.ThumbsPath;
                cloudMaterialPath = list.ResourcePath;
                InfoLog.write("materialPath" + materialPath + "officePath" + officePath +
                    "thumbsPath" + thumbsPath, true);
                // serviceIp keeps its earlier value when the configuration carries no address.
                if (list.AddressIp != null)
                {
                    serviceIp = list.AddressIp;
                }
                if (list != null)
                {
                    installPath = list.AddinPath;
                    InfoLog.debugflag = list.DebugFlag;
                    closeLoding = new RibbonMain.CloseShowLoading(CloseShowLoadingFunction);
                    ChangeSatausLabel = new RibbonMain.ChangeToolStripStatusLabel(DelChangeToolStripStatusLabel);
                    //获取资源包中材料，试题，试卷三级的数据,将其存储于tempds对象中
                    try
                    {
                        InfoLog.write("准备查询数据结构表", true);
                        // XkDs is the dataset holding the material, question and paper levels.
                        // When it is null, the ribbon is still built from the product list, with a
                        // null dataset, and the method returns before the upload check below.
                        tempds = list.XkDs;
                        InfoLog.write("数据结构表查询结束", true);
                        if (tempds == null)
                        {
                            DsMessageBox wndMsg = new DsMessageBox(false);
                            //回到本地资源表
                            this.initialRibbnControl(list.ProList, "图标在本机位置", null);
                            return;
                        }
                    }
                    catch (Exception ex)
                    {
                        (new DsMessageBox(false)
                        {
                            Messtr = new ArrayList() { "查询数据库异常：" + ex.Message }
                        }).ShowDialog();
                        InfoLog.write("查询数据异常：" + ex.Message, true);
                        return;
                    }
                    //ribbonGroupList：tabDsOffice 所有Ribbon组控件列表
                    initialRibbnControl(list.ProList, "图标在本机位置", tempds);
                    try
                    {
                        //根据配置文件控制是否上传资源
                        if (ThisAddIn.isCloudUpload.ToLower().Equals("false"))
                        {
                            foreach (RibbonGroup rb in ribbonGroupList)
                            {
                                if (!rb.Label.Equals("用户登录"))
                                {
                                    rb.Visible = false;
                                }
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        InfoLog.write("设置RibbonGroup隐藏异常：" + e.Message, true);
                    }
                }
                // messageFlag is only ever set to true here. A later start with an empty errorList
                // does not reset it.
                if (errorList.Count > 0)
                {
                    messageFlag = true;
                }
            }
            catch (Exception er)
            {
                // The dialog appears only when the noticeflag app setting is exactly "true"; in
                // every case the error is written to the log. A blank error string is replaced by
                // a generic message before it is shown.
                string notice = DSUtillity.GetAppConfig("noticeflag");
                if (notice.Equals("true"))
                {
                    DsMessageBox wndMsg = new DsMessageBox(false);
                    if (error.Equals(""))
                    {
                        error = "读取配置文件出错，请联系技术人员调试！";
                    }
                    wndMsg.Messtr = new ArrayList() { "1.初始化错误信息:" + error, "2.程序错误代码IN001：" + er.Message };
                    wndMsg.ShowDialog();
                }
                InfoLog.write("接口返回异常:" + error + "程序捕获的异常：" + er.Message, true);
            }
        }
        #endregion

        #region 备课二次编辑
        //获取二次备课信息
        public int GetFileSecondaryInfo(ref BraneTec.entities.EffectiveInfo effectiveInfo, ref BraneTec.entities.BranetecInfo info, ref string errMsg)
        {
            // Return codes: 0 means success, either because an open edit session matched
            // (effectiveInfo is set and info is untouched) or because GetSecondaryInfo succeeded.
            // 1 and 4 come from GetSecondaryInfo. 4 also covers no /MiveTix part, a non-empty mark
            // without a matching session, and any exception.
            int nRet = 0;
            Microsoft.Office.Core.CustomXMLNode BeikeNode = null;
            isRightProcess = false;
            try
            {
                // Takes the host executable's file name and lowercases it, so that the switch
                // matches no matter how it is spelled. For example, "...\Office16\POWERPNT.EXE"
                // becomes "powerpnt.exe".
                string FullName = process.GetCurrentProcess().MainModule.FileName;
                string[] str1 = FullName.Split('\\');
                FullName = str1[str1.Length - 1];
                FullName = FullName.ToLower();
                // mark is a shared field. Clearing it here means a value left by an earlier call
                // cannot send the !found branch into the "mark set" path.
                mark = string.Empty;    //重新初始化mark,有时候可能为local,导致后续解析执行
                switch (FullName)
                {
                    case "winword.exe":
                        InfoLog.write("进入GetBraneTecMsg的word中", true);
                        // CustomXMLParts is 1-based, so the loop runs from 1 to Count inclusive.
                        // Only the first part with a /MiveTix root is used.
                        for (int i = 1; i < Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts.Count + 1; i++)
                        {
                            if ((BeikeNode = Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts[i].
                                SelectSingleNode("/MiveTix")) != null)
                            {
                                foreach (Microsoft.Office.Core.CustomXMLNode node in BeikeNode.Attributes)
                                {
                                    if (string.Compare(node.BaseName, "info", true) == 0)
                                    {
                                        _secondaryInfo = node.NodeValue;
                                    }
                                    if (string.Compare(node.BaseName, "mark", true) == 0)
                                    {
                                        mark = node.NodeValue;
                                    }
                                }
                                isRightProcess = true;
                                InfoLog.write("GetBraneTecMsg方法更改isRightProcess的值为" + isRightProcess, true);
                                break;
                            }
                        }
                        break;
                    case "powerpnt.exe":
                        // Same 1-based scan as the Word case, but over the active presentation's
                        // parts. Only the first part that has a /MiveTix root is read.
                        for (int i = 1; i < Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts.Count + 1; i++)
                        {
                            if ((BeikeNode = Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts[i].SelectSingleNode("/MiveTix")) != null)
                            {
                                foreach (Microsoft.Office.Core.CustomXMLNode node in BeikeNode.Attributes)
                                {
                                    if (string.Compare(node.BaseName, "info", true) == 0)
                                    {
                                        _secondaryInfo = node.NodeValue;
                                    }
                                    if (string.Compare(node.BaseName, "mark", true) == 0)
                                    {
                                        mark = node.NodeValue;
                                    }
                                }
                                isRightProcess = true;
                                break;
                            }
                        }
                        break;
                    default:
                        //有的当前进程不是Winword也不是PowerPoint
                        break;
                }
                if (!isRightProcess)
                {
                    // Any host other than Word or PowerPoint, or a document with no /MiveTix part,
                    // ends here with 4 before _secondaryInfo is read.
                    return 4;
                }
                // The prefix and one trailing slash are removed, but the text is not
                // Base64-decoded. The match below compares this encoded form, case-insensitively,
                // with each session's Info.
                string strInfo = _secondaryInfo.Replace("dsoffice://", "");
                if (strInfo.EndsWith("/"))
                {
                    strInfo = strInfo.Substring(0, strInfo.Length - 1);
                }
                //在已打开的在线编辑文档中查找与当前信息一致的记录，失效的记录从列表中移除
                bool found = false;
                BraneTec.entities.EffectiveInfo effInfo = null;
                string content = string.Empty;
                // The loop counts down so that removing the current entry in the catch does not
                // shift the entries still to be visited.
                for (int i = Globals.ThisAddIn.config.LstEffectInfos.Count; i > 0; i--)
                {
                    try
                    {
                        effInfo = Globals.ThisAddIn.config.LstEffectInfos[i - 1];
                        switch (Globals.ThisAddIn.config.ownerType)
                        {
                            case OwnerType.word:
                                // These reads exist only so that an exception they raise sends the
                                // entry to the catch, which drops it from LstEffectInfos. The
                                // value itself is not used for the match.
                                content = effInfo.ObjInfo.Docu.Content.Text;
                                break;
                            case OwnerType.ppt:
                                effInfo.ObjInfo.Pres.Slides.Count.ToString();
                                break;
                        }
                        if (string.Compare(effInfo.Info, strInfo, true) == 0)
                        {
                            found = true;
                            effectiveInfo = effInfo;
                            break;
                        }
                    }
                    catch (Exception)
                    {
                        // A failing entry is removed and the search goes on with the next lower
                        // index. If no entry is left, found stays false.
                        Globals.ThisAddIn.config.LstEffectInfos.Remove(effInfo);
                    }
                }
                if (!found)
                {
                    // With no mark, the document is treated as a fresh online-edit file. Its
                    // folder is recorded if it looks like a temporary location, and then the info
                    // is decoded.
                    if (string.IsNullOrEmpty(mark))
                    {
                        //记录位于系统临时目录中的文件
                        switch (Globals.ThisAddIn.config.ownerType)
                        {
                            case OwnerType.ppt:
                                string pptPath = Globals.ThisAddIn.PptApplication.ActivePresentation.Path;
                                if (!string.IsNullOrEmpty(pptPath) && pptPath.ToLower().StartsWith("c:") && pptPath.ToLower().IndexOf("temp") != -1)
                                {
                                    Globals.ThisAddIn.GLstTempFiles.Add(pptPath);
                                }
                                break;
                            case OwnerType.word:
                                string docPath = Globals.ThisAddIn.WordApplication.ActiveDocument.Path;
                                if (!string.IsNullOrEmpty(docPath) && docPath.ToLower().StartsWith("c:") && docPath.ToLower().IndexOf("temp") != -1)
                                {
                                    Globals.ThisAddIn.GLstTempFiles.Add(docPath);
                                }
                                break;
                        }
                        nRet = GetSecondaryInfo(_secondaryInfo, ref info, ref errMsg); //解析二次备课信息
                    }
                    else
                    {
                        InfoLog.write("未找到有效的在线编辑xml存储信息！", true);
                        // A non-empty mark with no matching live session is not decoded. The
                        // caller gets 4.
                        nRet = 4;
                    }
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                nRet = 4;
            }
            return nRet;
        }
        /// <summary>
        /// 获取二次备课信息
        /// </summary>
        /// <param name="secondaryInfo"></param>
        /// <param name="info"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int GetSecondaryInfo(string secondaryInfo, ref BraneTec.entities.BranetecInfo info, ref string errMsg)
        {
            string str = secondaryInfo.Replace("dsoffice://", "");

            //20130506 将最后的/去掉
            if (str.EndsWith("/"))
            {
                str = str.Substring(0, str.Length - 1);
            }
            //转换为utf-8编码
            byte[] bytes = Convert.FromBase64String(str);
            string strInfo = System.Text.Encoding.GetEncoding("UTF-8").GetString(bytes);
            int nRet = 0;
            object confinfo = null;
            try
            {
                // SerializeUtils.Serialize is used here to turn the decoded XML text into a
                // ConfigInfo. Any non-zero result is turned into 4 and thrown, so the catch logs
                // the error text.
                if ((nRet = Utils.SerializeUtils.Serialize(strInfo.Trim(), typeof(BraneTec.Entities.ConfigInfo), ref confinfo, ref errMsg)) != 0)
                {
                    nRet = 4;
                    throw new Exception("序列化ResourceList信息出错: " + errMsg);
                }
                if (confinfo != null)
                {
                    // The parsed object replaces the add-in's global info before any field is
                    // copied. Later code that reads Globals.ThisAddIn.info sees this document's
                    // configuration even if a later copy fails.
                    Globals.ThisAddIn.info = (BraneTec.Entities.ConfigInfo)confinfo;

                    info.allowsum = Globals.ThisAddIn.info.logininfo.allowsum;
                    info.nowsum = Globals.ThisAddIn.info.logininfo.nowsum;

                    //计算校验是否有本机mac地址，有则开启权限；否则完全复制信息，防止管理员修改。
                    string localmac = Views.CloudLoginForm.GetMacAddressByNetworkInformation();
                    // msc_match is true only when some entry in maclist equals the local MAC
                    // string exactly, with case and separators counting. It is reset first, so a
                    // result from an earlier document does not carry over.
                    Globals.ThisAddIn.msc_match = false;
                    foreach (string str_temp in Globals.ThisAddIn.info.logininfo.maclist)
                    {
                        if (str_temp.Equals(localmac))
                        {
                            Globals.ThisAddIn.msc_match = true; break;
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
                    // paper_id_char is copied only for resources of type "paper". For other types
                    // info keeps whatever value it already had.
                    if (info.ResourceType == "paper")
                    {
                        info.paper_id_char = Globals.ThisAddIn.info.opInfo.paper_id_char;
                    }
                    // ResourceName drops the text from the last dot onward. For example,
                    // "lesson.v2.pptx" gives "lesson.v2". A name without a dot leaves ResourceName
                    // unchanged.
                    if (!string.IsNullOrEmpty(Globals.ThisAddIn.info.ossConfig.filename) && Globals.ThisAddIn.info.ossConfig.filename.IndexOf(".") != -1)
                    {
                        info.ResourceName = Globals.ThisAddIn.info.ossConfig.filename.Substring(0, Globals.ThisAddIn.info.ossConfig.filename.LastIndexOf("."));
                    }
                    // UseAliyun is true only when cloudupload equals "true" in any letter case;
                    // any other value, including null, gives false.
                    info.UseAliyun = string.Compare(Globals.ThisAddIn.info.ossConfig.cloudupload, "true", true) == 0 ? true : false;
                    info.IcometUrl = Globals.ThisAddIn.info.opInfo.icomet_url;
                    info.AddResCode = Globals.ThisAddIn.info.opInfo.addResCode;
                }
                else
                {
                    // 1 means the text parsed without error but produced no object. No info fields
                    // are changed in that case.
                    nRet = 1;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("二次备课信息获取失败：" + ex.Message, true);//解密失败
                nRet = 4;
            }
            return nRet;
        }
        #endregion
        #endregion
        //获得资源包的地址
        public void GetXmlLoginMsg()
        {
            // Loads the setting pairs into the static ThisAddIn.xmlMsg. The first loop must finish
            // before the second, because the URL cleanup below strips or adds the protocol found
            // there.
            ThisAddIn.xmlMsg = Interfaces.GetXmlMessage.GetMsg();
            try
            {
                foreach (KeyValuePair<string, string> kvpXmlMsg in ThisAddIn.xmlMsg)
                {
                    // protocol is replaced only when the Protocol value is not blank. Otherwise it
                    // keeps its earlier value. An exception in this loop is swallowed.
                    if (kvpXmlMsg.Key.Equals("Protocol") && !kvpXmlMsg.Value.Trim().Equals(""))
                    {
                        protocol = kvpXmlMsg.Value;
                    }
                }
            }
            catch
            {

            }
            foreach (KeyValuePair<string, string> kvpXmlMsg in ThisAddIn.xmlMsg)
            {
                if (kvpXmlMsg.Key.Equals("AddressIp"))
                {
                    ThisAddIn.GlobalIP = kvpXmlMsg.Value;
                    ThisAddIn.GlobalIP = ThisAddIn.GlobalIP.StartsWith(protocol) ? ThisAddIn.GlobalIP.Replace(protocol, "") : ThisAddIn.GlobalIP;
                    ThisAddIn.GlobalIP = ThisAddIn.GlobalIP.EndsWith("/") ? ThisAddIn.GlobalIP.Substring(0, ThisAddIn.GlobalIP.Length - 1) : ThisAddIn.GlobalIP;

                }
                if (kvpXmlMsg.Key.Equals("MaterialAddress"))
                {
                    ThisAddIn.GlobalDownLoadIP = kvpXmlMsg.Value;

                    string reg = @"(\d+).(\d+).(\d+).(\d+)";//匹配ip的正则表达式
                    Regex regex = new Regex(reg);
                    string mdps = ThisAddIn.GlobalDownLoadIP;
                    Match match = regex.Match(mdps);
                    if (match.Success)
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
                            ThisAddIn.GlobalDownLoadIP += "/";
                        }
                    }

                }
                if (kvpXmlMsg.Key.Equals("ProductName"))
                {
                    if (kvpXmlMsg.Value.Trim().Equals(""))
                    {
                        // A blank product name falls back to a fixed default label, which is what
                        // the ribbon shows.
                        ThisAddIn._label_text = "Office云平台";
                    }
                    else
                    {
                        ThisAddIn._label_text = kvpXmlMsg.Value;
                    }
                }
                if (kvpXmlMsg.Key.Equals("AutoLogin"))
                {
                    ThisAddIn._auto_login_flag = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("LoginProxyFlag"))
                {
                    ThisAddIn._login_proxy_flag = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("LoginIp"))
                {
                    ThisAddIn._login_ip = kvpXmlMsg.Value;
                    ThisAddIn._login_ip = ThisAddIn._login_ip.StartsWith(protocol) ? ThisAddIn._login_ip.Replace(protocol, "") : ThisAddIn._login_ip;
                    // Same rule as AddressIp: the protocol prefix and one trailing "/" are
                    // stripped.
                    ThisAddIn._login_ip = ThisAddIn._login_ip.EndsWith("/") ? ThisAddIn._login_ip.Substring(0, ThisAddIn._login_ip.Length - 1) : ThisAddIn._login_ip;
                }
                if (kvpXmlMsg.Key.Equals("ProxyIp"))
                {
                    ThisAddIn._proxy_ip = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("ProxyPort"))
                {
                    ThisAddIn._proxy_port = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("IsProxy"))
                {
                    ThisAddIn._is_proxy = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("ShowProxyBtn"))
                {
                    ThisAddIn._show_proxy = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("OffLineRes"))
                {
                    ThisAddIn._offline_res = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("LogInName"))
                {
                    ThisAddIn._userMsg_name = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("LoginPassWord"))
                {
                    ThisAddIn._userMsg_pwd = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("OssPath"))
                {
                    ThisAddIn.ossPath = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("IsCloudUpload"))
                {
                    ThisAddIn.isCloudUpload = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("QrCodeFlag"))
                {
                    ThisAddIn.QrCodeFlag = kvpXmlMsg.Value;
                }
                if (kvpXmlMsg.Key.Equals("ResUseRecord"))
                {
                    ThisAddIn.ResUseRecord = kvpXmlMsg.Value;
                }
                //控制显示Ribbon各个元素
                if (kvpXmlMsg.Key.Equals("ShowElement"))
                {
                    // Characters are read by position. The first six are required: a shorter value
                    // throws IndexOutOfRangeException, and nothing in this loop catches it.
                    char[] showEle = kvpXmlMsg.Value.ToCharArray();
                    showTool = showEle[0].ToString();
                    showBeiKe = showEle[1].ToString();
                    showZiYuan = showEle[2].ToString();
                    showShiJuan = showEle[3].ToString();
                    showShiTi = showEle[4].ToString();
                    showAnalyze = showEle[5].ToString();
                    int showLen = showEle.Length;
                    // Example: "1111011" sets showReShangChuan to "1" and turns all three upload
                    // flags on. With nine characters, characters 7 to 9 set the upload flags and
                    // showReShangChuan is left unset. Any other length sets only the first six.
                    if (showLen.Equals(7))
                    {
                        InfoLog.write("配置文件中控制显示Ribbon为7位", true);
                        showReShangChuan = showEle[6].ToString(); upSource = "1"; upPaper = "1"; upPrepare = "1";
                    }
                    if (showEle.Length.Equals(9))
                    {
                        InfoLog.write("配置文件中控制显示Ribbon为9位", true);
                        upSource = showEle[6].ToString();
                        upPaper = showEle[7].ToString();
                        upPrepare = showEle[8].ToString();
                    }
                }
                if (kvpXmlMsg.Key.Equals("UpdateOssPath"))
                {
                    ThisAddIn.UpdateOssPath = kvpXmlMsg.Value;
                    // The protocol is prepended only when it appears nowhere in the value, so a
                    // value that already contains it in any position is kept unchanged.
                    if (!ThisAddIn.UpdateOssPath.Contains(protocol))
                    {
                        ThisAddIn.UpdateOssPath = protocol + ThisAddIn.UpdateOssPath;
                    }
                }
            }
        }
        /// <summary>
        /// Static version of the lookup in GetFileSecondaryInfo. It clears and then fills the static
        /// info and mark fields and forwards info to CloudUpLoad.BraneTecMsg, empty when no part
        /// was found.
        /// </summary>
        public static void GetBraneTecMsg()
        {
            Microsoft.Office.Core.CustomXMLNode BeikeNode = null;
            // The static info, mark and isRightProcess are reset before the scan. If no /MiveTix
            // part is found, the empty info is still passed on at the end.
            info = string.Empty;
            mark = string.Empty;
            isRightProcess = false;
            // Host detection by lowercased executable file name, the same as in
            // GetFileSecondaryInfo; any other host skips the scan.
            string FullName = process.GetCurrentProcess().MainModule.FileName;
            string[] str1 = FullName.Split('\\');
            FullName = str1[str1.Length - 1];
            FullName = FullName.ToLower();
            switch (FullName)
            {
                case "winword.exe":
                    InfoLog.write("进入GetBraneTecMsg的word中", true);
                    for (int i = 1; i < Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts.Count + 1; i++)
                    {
                        if ((BeikeNode = Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts[i].SelectSingleNode("/MiveTix")) != null)
                        {
                            foreach (Microsoft.Office.Core.CustomXMLNode node in BeikeNode.Attributes)
                            {
                                if (string.Compare(node.BaseName, "info", true) == 0)
                                {
                                    info = node.NodeValue;
                                }
                                if (string.Compare(node.BaseName, "mark", true) == 0)
                                {
                                    mark = node.NodeValue;
                                }
                            }
                            // isRightProcess becomes true as soon as a /MiveTix root is found,
                            // even if it has neither an info nor a mark attribute.
                            isRightProcess = true;
                            InfoLog.write("GetBraneTecMsg方法更改isRightProcess的值为" + isRightProcess, true);
                            break;
                        }
                    }
                    break;
                case "powerpnt.exe":
                    for (int i = 1; i < Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts.Count + 1; i++)
                    {
                        if ((BeikeNode = Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts[i].SelectSingleNode("/MiveTix")) != null)
                        {
                            foreach (Microsoft.Office.Core.CustomXMLNode node in BeikeNode.Attributes)
                            {
                                if (string.Compare(node.BaseName, "info", true) == 0)
                                {
                                    info = node.NodeValue;
                                }
                                if (string.Compare(node.BaseName, "mark", true) == 0)
                                {
                                    mark = node.NodeValue;
                                }
                            }
                            isRightProcess = true;
                            break;
                        }
                    }
                    break;
                default:
                    //有的当前进程不是Winword也不是PowerPoint
                    break;
            }

            CloudUpLoad.BraneTecMsg(info);
        }

    }
}
