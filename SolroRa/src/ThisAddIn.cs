/*
 * Adds the add-in's shared state and its background maintenance to the host class, whose
 * initialization calls InternalStartup before OnStartup. Two timer handlers keep local data
 * current. DataUpdateElapsed downloads an index.xml and compares product timestamps; for newer
 * products it installs JSON into a staging "bak" folder and then merges the result into
 * DsStructureForOffice.xml and DsProduct_Office.xml through ".bak" working copies. Elapsed
 * downloads and unpacks a newer add-in package when one is listed, then scans an Office version
 * index and may open UpdateForm. Smaller helpers toggle a ribbon button from the PowerPoint
 * selection and maintain the effective-info list in config.
 */
using ICSharpCode.SharpZipLib.Zip;
using log4net;
using log4net.Appender;
using log4net.Layout;
using log4net.Repository.Hierarchy;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Tools;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Security.Cryptography;
using System.Linq;
using System.Threading;
using Microsoft.Win32;
using System.Diagnostics;
using Microsoft.Office.Interop.Word;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Runtime.Serialization.Json;
using System.Windows.Forms;
using System.Timers;
using System.Management;
using System.Web;
using Ionic.Zip;
using SolroRa.Interfaces;
using SolroRa.Utils;
using SolroRa.Utillity;
using SolroRa.Entities;
using DsOfficeInstallLib;
using SolroRa.FileDownload;
using SolroRa.BraneTec.entities;
using SolroRa.BraneTec;
using SolroRa.Interface;
using PdfToImage;
using SolroRa.Views;
using Office=Microsoft.Office.Core;
using FileHelper = SolroRa.Utils.FileHelper;

namespace SolroRa
{
    public partial class ThisAddIn
    {
        public static Dictionary<string, string> xmlMsg;
        public static Dictionary<string, string> xmlMsgProxy;//用来保存所有代理相关信息
        public static SolroRa.Model.CRMUpLoadModel crm_upload_model = new SolroRa.Model.CRMUpLoadModel();
        #region 基本变量
        public static readonly int charLengthMes = 100;
        // 学科 学段
        public static RecordXmlTree xmlTree = new RecordXmlTree();
        public List<ResourceType> lstResourceType;
        public QusetionType_list lstQuestionTypes;
        public Sort_List lstSotr;
        public ResourceTypes_List lstResourceTypes;
        public QueryRange_List lstQueryRange;
        public List<string> lstEffectiveMarks;
        /// <summary>
        /// Created up front, unlike most lists here, so callers can add groups without a null
        /// check.
        /// </summary>
        public List<GetQueryRange> lstGroups = new List<GetQueryRange>();
        public List<SortObject> lstSort;
        public bool useRadio;
        /// <summary>
        /// Chooses the download base for DataUpdateElapsed: GlobalDownLoadIP when true,
        /// UpdateOssPath when false, which also inserts an extra "html/" path segment.
        /// </summary>
        public bool UseAliyunOss;
        public bool UseKnowledgeIds;
        public char chKnowledgeSeperator;
        public List<char> lstKnowledgeSeperators;
        public bool ResumeQuestionTransferWhenFailed;
        public bool UseQuestionShareRange;
        public bool UseJudgeComplexQuestion;
        public bool UploadLikeAliyunUpload;
        public HttpUploadFile httpUploadClient;
        public List<string> BasicQuestionTypeNames;
        public List<string> ComplexQuestionTypeNames;
        public string Policy;
        public string BucketName;
        public string OssAccessId;
        public string QuesParsedPath;
        public string QuestPngPath;
        public string QuesPrimitivePath;
        public string ResourcePath;
        public bool UseGzipSignature;
        public bool UseGroupSignature;

        public string PatchSignatureCount;
        /// <summary>
        /// AddEffectiveInfo reads and appends to config.LstEffectInfos, so config and that list
        /// must be assigned before it is called.
        /// </summary>
        public SolroRa.BraneTec.entities.SecondaryConfig config;

        #endregion

        /// <summary>
        /// Created with the add-in, so code that reads _info never sees null unless it is replaced.
        /// </summary>
        public BranetecInfo _info = new BranetecInfo();

        #region 编辑选项
        public static int _shareType;
        public BTeacherInfo TeacherInfo;
        #endregion
        /// <summary>
        /// 重传所用变量
        /// </summary>
        #region 重传
        public int ReuploadLimit;
        public int ReuploadInterval;
        /// <summary>
        /// Starts empty and is filled by other code.
        /// </summary>
        public List<string> SecondaryTempFiles = new List<string>();
        #endregion

        public bool ClearBlankParagraph;

        //添加关闭快捷键
        public static KeyboardHook hook = null;

        /// <summary>
        /// 加锁生成试卷
        /// </summary>
        #region 加锁
        public Mutex GLockGeneratingWord = new Mutex();
        /// <summary>
        /// Both mutexes are created unowned; a thread that waits on one owns it until it calls
        /// ReleaseMutex, and only that thread can release it.
        /// </summary>
        public Mutex GLockSnapingWord = new Mutex();
        public string GGeneratingWordPath = string.Empty;
        public List<string> GLstSnapingWord = new List<string>();
        #endregion
        public Microsoft.Office.Interop.Word.Application regconizeApp = null;
        /// <summary>
        /// GLstTempDirs is appended to by DataUpdateElapsed, which records the per-run folder it
        /// creates under the system temp path.
        /// </summary>
        public List<string> GLstTempFiles = new List<string>();
        public List<string> GLstTempDirs = new List<string>();

        public static List<SolroRa.Interfaces.XmlMsg> XmlIdMsg = new List<SolroRa.Interfaces.XmlMsg>();

        /// <summary>
        /// These counters start at zero and nothing in this class writes them.
        /// </summary>
        public long GnOutputWordTime;
        public long GnProcessTime;
        public long GnCheckTime;
        public long GnGenerateDocxTime;
        public long GnSnapTime;
        public long GnFormatTime;
        public long GnGenerateJson;
        public long GnUploadTime;
        public long GnSnapWaitTime;

        public long GnDocumentAddTime;
        public long GnDocumentOpenTime;
        public long GnDocumentCloseTime;
        public long GnDocumentSaveAsTime;
        public long GnDocumentSaveTime;
        public long GnGetTextTime;
        public long GnCriticalOperationTime;

        public bool UseGlobalQrToGenerateJson;

        public PelleRiaSDK ossClient;

        public int DefaultPrinterResolution;

        public static LastLogin_list lastLogin = null;

        public static string _userMsg_name = string.Empty;
        public static string _userMsg_pwd = string.Empty;
        public static string _auto_login = string.Empty;
        public static string _keep_pw = "0";
        public static string _show_proxy = string.Empty;
        public static string _proxy_ip = string.Empty;
        public static string _proxy_port = string.Empty;
        public static string _offline_res = string.Empty;
        public static string _is_proxy = string.Empty;
        public static string _login_proxy_flag = string.Empty;
        public static string _auto_login_flag = string.Empty;
        public static string _selectTreeNodePath;
        public static string _label_text = string.Empty;
        public static string _login_ip = string.Empty;
        public static string person_id = string.Empty;
        public static string identity = string.Empty;
        public static string ossPath = string.Empty;
        /// <summary>
        /// Base URL for the add-in and Office version checks in Elapsed, and the data index base in
        /// DataUpdateElapsed when UseAliyunOss is false.
        /// </summary>
        public static string UpdateOssPath = string.Empty;
        public static string isCloudUpload = string.Empty;
        public static string QrCodeFlag = string.Empty;
        public static string ResUseRecord = string.Empty;
        public static string GlobalIP = string.Empty;
        /// <summary>
        /// When UseAliyunOss is true, DataUpdateElapsed uses this value as the download host and
        /// prefixes RibbonMain.protocol only if it does not already contain "http".
        /// </summary>
        public static string GlobalDownLoadIP = string.Empty;
        public static SolroRa.Interface.Semester _currentSemester;
        public static SolroRa.Interface.Subject _currentSubject;
        public static SolroRa.Interface.Scheme _currentScheme;

        public List<QuestionType> QuestionTypeMap;

        public static bool shitix_flag = false;

        public static string itemName = "";
        public static string subItemName = "选择题";

        public SolroRa.Interface.ResourceData dataInterface;

        public static List<SolroRa.Interface.Semester> lstSemesters = null;
        public static List<SolroRa.Interface.Subject> lstSubject = null;
        public static List<SolroRa.Interface.Scheme> lstSchemes = null;
        public static SolroRa.Interfaces.FunctionUtil functionUtil = new FunctionUtil();

        public static SolroRa.Interfaces.QuestionRegconization qr;

        public static Thread WorkThread = null;

        public static int screenHeight = 0;

        public static int screenWidth = 0;

        /// <summary>
        /// Constructed non-signaled, so the first WaitOne blocks until some thread calls Set, and
        /// each Set releases a single waiter before the event resets itself.
        /// </summary>
        public static AutoResetEvent mEvent = new AutoResetEvent(false);

        public static Microsoft.Office.Core.CommandBars mzBars = null;

        public static ArrayList bfCheckList = new ArrayList();

        public static bool environmentFlag = false;

        CommandBarControl menuTop;
        CommandBarControl menuCreateMail;

        /// <summary>
        /// Created lazily by RequestComAddInAutomationService and then reused for every later
        /// request.
        /// </summary>
        AddInUtilities utilities;

        public bool UseForFuZhong;
        public bool CheckContentWhenCheckingQuestion;
        public Microsoft.Office.Interop.Word.Document DocCheckContent;
        public bool SuccGetQuestionType;

        /// <summary>
        /// Set by Elapsed when any line of the Office version index reports a newer build for the
        /// add-in or an installed product; nothing here resets it.
        /// </summary>
        public bool HasEduOfficeUpdate;
        /// <summary>
        /// While true, Elapsed may open UpdateForm and then changes its timer to an hourly
        /// interval; Elapsed clears it after the first pass.
        /// </summary>
        public bool FirstTimeOfficeUpdate;
        /// <summary>
        /// Both timer handlers download through this object and treat any nonzero PerformDownload
        /// result as failure, so it must be assigned before either timer fires.
        /// </summary>
        private FileDownload.FileDownload _fileDownload;
        /// <summary>
        /// Elapsed downloads both version indexes to this one file, one after the other, and
        /// deletes it when the pass ends.
        /// </summary>
        public string VersionTxtPath;
        public string VersionTxt;
        /// <summary>
        /// Both update handlers stop at once when this is null or SuccGetInfo is false; its paths,
        /// ids and version codes drive every URL and folder they build.
        /// </summary>
        public SolroRa.Entities.EduOfficeInfo AddinInfo;

        public bool UseSignatureTimeSpan;
        public bool UseBase64Signature;

        public bool msc_match;
        public bool IsSecondaryForWebmessage;
        public int Owner;

        private CommandBarControl comControl;
        private CommandBarButton comButton;
        private CommandBarControls bars;
        private CommandBar mzBar;
        private CommandBarControl comControl1;
        private CommandBarButton comButton1;
        private CommandBarControls bars1;
        private CommandBar mzBar1;

        private bool closeCOMAddInWord;
        private bool closeCOMAddInPPT;

        /// <summary>
        /// The host exposes the returned object to COM callers of the add-in; because the instance
        /// is cached, every caller gets the same AddInUtilities.
        /// </summary>
        protected override object RequestComAddInAutomationService()
        {
            if (utilities == null)
            {
                utilities = new AddInUtilities();
            }

            return utilities;
        }

        /// <summary>
        /// One data and icon refresh pass. A leftover product ".bak" means a pass that took its
        /// backups never reached the final copy-back. Such a pass is finished first: staged folders
        /// are copied in and ".bak" files that parse are promoted. The pass then compares remote
        /// timestamps with AddinInfo.ProductInfos, installs newer products through a staging
        /// folder, and edits the ".bak" working copies. These are copied over the live XML only at
        /// the very end.
        /// </summary>
        private void DataUpdateElapsed(object sender, ElapsedEventArgs e)
        {
            System.Timers.Timer t = (System.Timers.Timer)sender;
            // The timer is switched off for the whole pass and is never switched back on here, so
            // the handler runs once each time the timer is enabled.
            t.Enabled = false;

            string strRet = string.Empty;
            string strPath = string.Empty;
            string strAppDataPath = string.Empty;
            string strSrcStructurePath = string.Empty;
            string strSrcProductPath = string.Empty;
            string strResourcePath = string.Empty;
            string strTempPath = string.Empty;
            string strDstProductPath = string.Empty;
            string strDstStructurePathBak = string.Empty;
            string strDstProductPathBak = string.Empty;
            string strIndex = string.Empty;
            string strBakPath = string.Empty;
            List<EduOfficeProductInfo> lstProductsNotLocal = new List<EduOfficeProductInfo>();
            string strURL = string.Empty;
            string strJson = string.Empty;
            string strXml = string.Empty;
            XmlUtil xmlUtil = new XmlUtil();
            string strXPath = string.Empty;
            XmlDocument xdoc = new XmlDocument();
            try
            {
                // The exceptions thrown inside this try are all caught by the handler at the end,
                // which logs them, so the pass just stops.
                if (AddinInfo == null)
                {
                    throw new Exception("未正常获取Office信息");
                }

                if (false == AddinInfo.SuccGetInfo)
                {
                    throw new Exception(@"未成功获取Office信息");
                }

                InfoLog.write(@"开始进行数据及图标更新", true);

                strAppDataPath = AddinInfo.AppDataPath;
                // Each configured root is given one trailing backslash, so the file and folder
                // names below can be added directly.
                strAppDataPath = strAppDataPath + (strAppDataPath.EndsWith("\\") ? "" : "\\");

                strResourcePath = AddinInfo.ResourcePath;
                strResourcePath = strResourcePath + (strResourcePath.EndsWith("\\") ? "" : "\\");
                // Product folders live at ResourcePath\Office\<ID>\<SchemeId>.
                strResourcePath = strResourcePath + "Office\\";

                strTempPath = Path.GetTempPath();
                if (!strTempPath.EndsWith("\\"))
                {
                    strTempPath += "\\";
                }

                // The ".bak" paths are working copies beside the live files; the last step of a
                // full pass copies them back and deletes them.
                strSrcStructurePath = strAppDataPath + "DsStructureForOffice.xml";
                strSrcProductPath = strAppDataPath + "DsProduct_Office.xml";
                strDstStructurePathBak = strAppDataPath + "DsStructureForOffice.xml" + ".bak";
                strDstProductPathBak = strAppDataPath + "DsProduct_Office.xml" + ".bak";


                // The product ".bak" file is deleted only by the final step of a pass or by this
                // recovery branch, so its presence selects recovery.
                if (File.Exists(strDstProductPathBak))
                {
                    foreach (EduOfficeProductInfo product in AddinInfo.ProductInfos)
                    {
                        strDstProductPath = strResourcePath + product.ID + "\\" + product.SchemeId;
                        // No separator comes before "bak", so the staging folder is a sibling of
                        // the product folder. For example, ID "p1" and scheme "s1" under
                        // "D:\Res\Office\" give "D:\Res\Office\p1\s1bak\".
                        strPath = strDstProductPath + "bak\\";
                        if (Directory.Exists(strPath))
                        {
                            // The staging folder is removed only after a successful copy; on
                            // failure it stays, and a later recovery pass tries again.
                            if (FileHelper.CopyDir(strPath, strDstProductPath))
                            {
                                Directory.Delete(strPath, true);
                                InfoLog.write(@"删除目录: " + strPath, true);
                            }
                        }
                    }
                    if (File.Exists(strDstStructurePathBak))
                    {
                        try
                        {
                            StreamReader reader = null;
                            try
                            {
                                reader = new StreamReader(strDstStructurePathBak);
                                // A parse failure is swallowed, so the ChildNodes test below
                                // decides whether the backup is usable.
                                xdoc.Load(reader);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (null != reader)
                                {
                                    reader.Close();
                                }
                            }

                            // The backup replaces the live file only if it parsed to at least one
                            // node; it is deleted in both cases, so a damaged backup is thrown
                            // away.
                            if (xdoc.ChildNodes.Count > 0)
                            {
                                File.Copy(strDstStructurePathBak, strSrcStructurePath, true);
                            }
                            File.Delete(strDstStructurePathBak);
                        }
                        catch (Exception ex)
                        { }
                    }

                    if (File.Exists(strDstProductPathBak))
                    {
                        try
                        {
                            StreamReader reader = null;
                            try
                            {
                                reader = new StreamReader(strDstProductPathBak);
                                xdoc.Load(reader);
                            }
                            catch
                            {
                            }
                            finally
                            {
                                if (null != reader)
                                {
                                    reader.Close();
                                }
                            }

                            if (xdoc.ChildNodes.Count > 0)
                            {
                                File.Copy(strDstProductPathBak, strSrcProductPath, true);
                            }
                            File.Delete(strDstProductPathBak);
                        }
                        catch (Exception ex)
                        { }
                    }
                }
                else
                {
                    // With no product backup there is nothing to finish, so a lone structure
                    // backup and any staging folders are discarded.
                    if (File.Exists(strDstStructurePathBak))
                    {
                        File.Delete(strDstStructurePathBak);
                    }
                    foreach (EduOfficeProductInfo product in AddinInfo.ProductInfos)
                    {
                        strPath = strResourcePath + product.ID + "\\" + product.SchemeId;
                        strPath = strPath + "bak";
                        if (Directory.Exists(strPath))
                        {
                            Directory.Delete(strPath, true);
                            InfoLog.write(@"删除目录: " + strPath, true);
                        }
                    }
                }

                //从网上获取对应最新版本信息，并保存到临时index.xml内
                DirectoryInfo directory;
                // Every pass downloads into a fresh GUID-named folder under the system temp path.
                strTempPath += Guid.NewGuid().ToString() + "\\";
                directory = new DirectoryInfo(strTempPath);
                directory.Create();
                GLstTempDirs.Add(strTempPath);

                strURL = UseAliyunOss ? (GlobalDownLoadIP.Contains("http") ? GlobalDownLoadIP : RibbonMain.protocol + GlobalDownLoadIP) : UpdateOssPath;
                strURL += (strURL.EndsWith("/") ? "" : "/");
                strIndex = @strURL;
                if (!UseAliyunOss)
                {
                    strIndex += "html/";
                }
                strIndex += "down/OfficeJson/index.xml";
                string strTempIndexPath = strTempPath + Guid.NewGuid().ToString() + ".xml";
                // Without the index nothing can be compared, so a failed download ends the pass
                // before any backup is taken.
                if (_fileDownload.PerformDownload(strIndex, strTempIndexPath, string.Empty) != 0)
                {
                    throw new Exception(@"下载index.xml失败: " + strIndex);
                }

                try
                {
                    XmlDocument xdocIndex = new XmlDocument();
                    StreamReader reader = null;
                    try
                    {
                        reader = new StreamReader(strTempIndexPath);
                        // If parsing fails, the document stays empty and SelectNodes finds
                        // nothing, so no product is marked for update.
                        xdocIndex.Load(reader);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (null != reader)
                        {
                            reader.Close();
                        }
                    }

                    string strProductId = string.Empty;
                    string strSchemeId = string.Empty;
                    string strVersion = string.Empty;

                    // Each /StructureJson/root element describes one remote product. Its
                    // product_id, scheme_id_char and ts attributes are matched by name without
                    // regard to case.
                    XmlNodeList nodeList = xdocIndex.SelectNodes("/StructureJson/root");
                    if (null != nodeList)
                    {
                        foreach (XmlNode node in nodeList)
                        {
                            strProductId = string.Empty;
                            strSchemeId = string.Empty;
                            strVersion = string.Empty;

                            foreach (XmlAttribute attr in node.Attributes)
                            {
                                if (string.Compare(attr.Name, "product_id", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    strProductId = attr.Value;
                                }
                                if (string.Compare(attr.Name, "scheme_id_char", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    strSchemeId = attr.Value;
                                }
                                if (string.Compare(attr.Name, "ts", StringComparison.OrdinalIgnoreCase) == 0)
                                {
                                    strVersion = attr.Value;
                                }
                            }
                            // An entry missing any of the three attributes is logged with the
                            // values found and skipped.
                            if (string.IsNullOrEmpty(strProductId)
                                || string.IsNullOrEmpty(strSchemeId)
                                || string.IsNullOrEmpty(strVersion))
                            {
                                InfoLog.write(strTempIndexPath + "_" + strProductId + "_" + strSchemeId + "_" + strVersion, true);
                                continue;
                            }

                            // VersionCode and VersionId are fixed placeholders; only ID, SchemeId
                            // and TS are used in the comparison below.
                            var product = new EduOfficeProductInfo()
                            {
                                ID = strProductId,
                                SchemeId = strSchemeId,
                                TS = strVersion,
                                VersionCode = @"1.0",
                                VersionId = @"1.0"
                            };
                            lstProductsNotLocal.Add(product);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception(@"从临时index.xml加载版本信息异常" + ex.Message);
                }

                //备份信息（备份原本structure信息与产品信息）
                File.Copy(strSrcStructurePath, strDstStructurePathBak);
                // File.Copy is called without overwrite, so an existing ".bak" makes it throw and
                // the pass ends. Normally the branches above have already removed any such file.
                File.Copy(strSrcProductPath, strDstProductPathBak);
                
                // A product is updated only when ID and SchemeId both match and the remote TS
                // sorts after the local one under string.Compare. For example, local "20200101"
                // and remote "20200202" give a positive result.
                foreach (EduOfficeProductInfo product in AddinInfo.ProductInfos)
                {
                    foreach (EduOfficeProductInfo p in lstProductsNotLocal)
                    {
                        if (p.ID == product.ID
                            && p.SchemeId == product.SchemeId
                            && string.Compare(p.TS, product.TS) > 0)
                        {
                            strIndex = @strURL;
                            if (!UseAliyunOss)
                            {
                                strIndex += "html/";
                            }
                            strIndex = strIndex + "down/OfficeJson/";
                            strIndex = strIndex + @p.ID + "/";
                            strIndex = strIndex + @p.SchemeId + "/";
                            // The per-product payload URL is
                            // <base>[html/]down/OfficeJson/<ID>/<SchemeId>/json.txt.
                            strIndex = strIndex + @"json.txt";

                            //下载最新版本信息
                            Guid guid = Guid.NewGuid();
                            // The downloaded JSON and the XML produced from it share one GUID, so
                            // the pair is easy to match in the temp folder.
                            strJson = strTempPath + guid.ToString() + @".json";
                            strXml = strTempPath + guid.ToString() + @".xml";
                            if (_fileDownload.PerformDownload(strIndex, strJson, string.Empty) != 0)
                            {
                                // A failed payload download skips only this product; the others
                                // are still checked.
                                continue;
                            }

                            strDstProductPath = strResourcePath + @p.ID + @"\" + @p.SchemeId;
                            strBakPath = strDstProductPath + "bak\\";
                            directory = new DirectoryInfo(strBakPath);
                            directory.Create();

                            string strIconURL = strURL;
                            if (!UseAliyunOss)
                            {
                                strIconURL += "html/";
                            }
                            // Icons come from a parallel tree,
                            // <base>[html/]down/icon/<ID>/<SchemeId>/, given to InstallJson
                            // together with the staging folder.
                            strIconURL = strIconURL + "down/icon/" + @p.ID + "/" + @p.SchemeId + "/";

                            // The live product folder is overwritten from staging only if
                            // InstallJson returns 0 and the copy succeeds; otherwise the staging
                            // folder stays for the next recovery pass.
                            if (InstallUtil.InstallJson(strJson, strXml, p.SchemeId, strIconURL, strBakPath) == 0
                                && FileHelper.CopyDir(strBakPath, strDstProductPath))
                            {
                                Directory.Delete(strBakPath, true);
                                InfoLog.write(@"删除目录: " + strBakPath, true);

                                //先改StructureJson的信息
                                strXPath = string.Format("/StructData/root[@SCHEME_ID_CHAR='{0}']", @p.SchemeId);

                                // 转换XML文件结构
                                if (xmlUtil.CombineXml(strDstStructurePathBak, strXml, ref strRet, true, strXPath) != 0)
                                {
                                    InfoLog.write(@"整合xml出错！" + strRet, true);
                                    // A failed merge leaves the product record without its new
                                    // structurets, but the product folder has already been
                                    // replaced.
                                    continue;
                                }

                                StreamReader reader = null;
                                try
                                {
                                    reader = new StreamReader(strDstProductPathBak);
                                    // The product backup is reloaded on every update, so the saves
                                    // from earlier products in this loop are kept.
                                    xdoc.Load(reader);
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    if (null != reader)
                                    {
                                        reader.Close();
                                    }
                                }

                                // Every product entry whose scheme_id equals the updated scheme
                                // gets structurets set to the remote TS.
                                XmlNodeList xnListTarget = xdoc.SelectNodes(@"/DsProduct/product[@scheme_id='" + @p.SchemeId + "']");
                                if (null == xnListTarget)
                                {
                                    throw new Exception(@"数据异常");
                                }
                                else
                                {
                                    foreach (XmlNode xn in xnListTarget)
                                    {
                                        try
                                        {
                                            // The attribute indexer gives null when structurets is
                                            // missing, so the resulting exception leads to the
                                            // attribute being created and added instead.
                                            xn.Attributes["structurets"].Value = p.TS;
                                        }
                                        catch (Exception ex)
                                        {
                                            XmlAttribute attr = xdoc.CreateAttribute("structurets");
                                            attr.Value = p.TS;
                                            xn.Attributes.Append(attr);
                                        }
                                    }
                                }

                                //再改DsProduct的信息
                                xdoc.Save(strDstProductPathBak);
                            }
                        }
                    }
                }

                // Promoting the working copies and deleting them marks the pass complete; from now
                // on the next pass skips recovery.
                File.Copy(strDstStructurePathBak, strSrcStructurePath, true);
                File.Delete(strDstStructurePathBak);

                File.Copy(strDstProductPathBak, strSrcProductPath, true);
                File.Delete(strDstProductPathBak);

                InfoLog.write(@"结束数据及图标更新", true);
            }
            catch (Exception ex)
            {
                // A failure here can leave the ".bak" files in place; the next pass treats them as
                // an interrupted run.
                InfoLog.write(@"数据及图标更新发生异常: " + ex.Message + "_" + ex.StackTrace, true);
            }

            return;
        }

        /// <summary>
        /// One add-in and Office version check. The first part downloads the add-in index and, if
        /// its last line names a newer version, replaces the add-in files from a zip package. The
        /// second part reads the Office index to set HasEduOfficeUpdate. The timer is off while
        /// this runs and is switched back on at the end.
        /// </summary>
        private void Elapsed(object sender, ElapsedEventArgs e)
        {
            System.Timers.Timer t = (System.Timers.Timer)sender;
            t.Enabled = false;

            string strRet = string.Empty;
            string strIndex = string.Empty;
            string strPath = string.Empty;
            string strURL = string.Empty;
            string strUpdateDataPath = string.Empty;
            string strAddInPath = string.Empty;
            string strTempPath = string.Empty;
            string strTempPath2 = string.Empty;
            string[] arrVersioninfo = null;
            string strLastLine = string.Empty;
            string strAppDataPath = string.Empty;

            try
            {
                // blRawtxt is cleared at the end of the first pass, so the loop body runs once;
                // the loop exists so that break can jump straight to cleanup.
                bool blRawtxt = true;
                bool blStepError = false;
                do
                {
                    if (null != AddinInfo && AddinInfo.SuccGetInfo)
                    {
                        strIndex = UpdateOssPath + (UpdateOssPath.EndsWith("/") ? "" : "/");
                        strIndex += "renbeto/update/data/";
                        strIndex = strIndex + AddinInfo.Id + "/";
                        strURL = strIndex;
                        //检测OFFICE
                        strIndex += AddinInfo.VersionId + "/";
                        strIndex += "index.txt?super=1";

                        //检查插件版本
                        strURL = strURL + AddinInfo.UpdateId + "/";
                        strUpdateDataPath = strURL;
                        strURL += "index.txt?super=1";

                        strPath = VersionTxtPath;

                        // Only the last non-blank line of the add-in index is used; a failed
                        // download or read simply skips the package step.
                        if (_fileDownload.PerformDownload(strURL, strPath, string.Empty) == 0
                            && FileHelper.ReadLastLine(strPath, ref strLastLine, ref strRet) == 0
                            && !string.IsNullOrEmpty(strLastLine.Trim()))
                        {
                            // The line is split on ':' into fields: [0] is a version, [1] is the
                            // package file name under the update folder, and [2] goes to
                            // PerformDownload as its third argument. A line with fewer than three
                            // fields throws, which skips cleanup but still re-enables the timer.
                            arrVersioninfo = strLastLine.Split(new char[] { ':' });
                            // The package is installed only when CompareVersion(current
                            // UpdateVersionCode, listed version) returns a positive value.
                            if (CompareUtil.CompareVersion(AddinInfo.UpdateVersionCode, arrVersioninfo[0]) > 0)
                            {
                                strUpdateDataPath = strUpdateDataPath + arrVersioninfo[1] + "?super=1";
                                strAddInPath = AddinInfo.AddInPath + (AddinInfo.AddInPath.EndsWith("\\") ? "" : "\\");

                                strTempPath2 = Path.GetTempPath();
                                strTempPath2 += (strTempPath2.EndsWith("\\") ? "" : "\\");
                                // Layout: a GUID folder under temp holds the archive, named after
                                // field [1], next to a second GUID folder that receives the
                                // unzipped files.
                                strTempPath2 = strTempPath2 + Guid.NewGuid().ToString() + "\\";
                                strTempPath = strTempPath2 + Guid.NewGuid().ToString() + "\\";
                                FileHelper.CreateDirPath(strTempPath);
                                strTempPath2 += arrVersioninfo[1];
                                FileHelper.CreateFilePath(strTempPath2);

                                //下载并解压插件更新包
                                string strProcessName = EduOfficeIds.UpdateToolName.Substring(0, EduOfficeIds.UpdateToolName.LastIndexOf("."));
                                // The steps run in a chain: kill, download, unzip, then copy over
                                // the add-in folder. The first one that fails sets blStepError and
                                // skips the rest, including the version record.
                                if (DsProcess.IsProcessRun(strProcessName) && DsProcess.DsKillProcess(strProcessName) != 0)
                                {
                                    blStepError = true;
                                }
                                else if (_fileDownload.PerformDownload(strUpdateDataPath, strTempPath2, arrVersioninfo[2]) != 0)
                                {
                                    blStepError = true;
                                }
                                else if (ZipUtils.UnZipFile(strTempPath2, strTempPath, ref strRet) != 0)
                                {
                                    blStepError = true;
                                }
                                else if (!FileHelper.CopyDir(strTempPath, strAddInPath))
                                {
                                    blStepError = true;
                                }
                                else
                                {
                                    // Once the files are copied, the new version is written to the
                                    // UpdateVersion attribute on the root of DsProduct_Office.xml
                                    // and to AddinInfo, so the next check compares against it.
                                    strAppDataPath = AddinInfo.AppDataPath.EndsWith("\\") ? AddinInfo.AppDataPath : AddinInfo.AppDataPath + "\\";
                                    strAppDataPath += "DsProduct_Office.xml";
                                    XmlDocument xdoc = new XmlDocument();
                                    StreamReader reader = null;
                                    try
                                    {
                                        reader = new StreamReader(strAppDataPath);
                                        xdoc.Load(reader);
                                    }
                                    catch
                                    {
                                    }
                                    finally
                                    {
                                        if (null != reader)
                                        {
                                            reader.Close();
                                        }
                                    }
                                    xdoc.DocumentElement.Attributes["UpdateVersion"].Value = arrVersioninfo[0];
                                    AddinInfo.UpdateVersionCode = arrVersioninfo[0];
                                    xdoc.Save(strAppDataPath);
                                }
                            }
                        }

                        // The same local file now receives the Office index. A failed package step
                        // or download ends the pass here, so the Office check is skipped.
                        if (blStepError || _fileDownload.PerformDownload(strIndex, strPath, string.Empty) != 0)
                        {
                            break;
                        }

                        FileStream fs = null;
                        StreamReader sr = null;
                        string strLine = string.Empty;
                        bool blAddInOfficeRetWithJson;
                        try
                        {
                            blAddInOfficeRetWithJson = false;
                            fs = new FileStream(strPath, FileMode.Open, FileAccess.Read);
                            sr = new StreamReader(fs, Encoding.UTF8);
                            // Reading stops at end of file or at the first empty line, so entries
                            // after a blank line are never examined.
                            while (!string.IsNullOrEmpty(strLine = sr.ReadLine()))
                            {
                                // A line reporting a newer Office build for this add-in sets the
                                // flag. If IgnoreOfficeVersionCode is set, the line must also
                                // compare as newer against that code. Lines that fail the add-in
                                // test are checked against each installed product's version
                                // instead.
                                if (CompareUtil.CompareVersion(strLine, AddinInfo.Id, AddinInfo.VersionId, AddinInfo.OfficeVersionCode, ref strRet) == 1)
                                {
                                    if (!String.IsNullOrEmpty(AddinInfo.IgnoreOfficeVersionCode))
                                    {
                                        if (CompareUtil.CompareVersion(strLine, AddinInfo.Id, AddinInfo.VersionId, AddinInfo.IgnoreOfficeVersionCode, ref strRet) == 1)
                                        {
                                            blAddInOfficeRetWithJson = true;
                                            HasEduOfficeUpdate = true;
                                        }
                                    }
                                    else
                                    {
                                        blAddInOfficeRetWithJson = true;
                                        HasEduOfficeUpdate = true;
                                    }
                                }
                                else
                                {
                                    foreach (EduOfficeProductInfo product in AddinInfo.ProductInfos)
                                    {
                                        if (CompareUtil.CompareVersion(strLine, product.ID, product.VersionId, product.VersionCode, ref strRet) == 1)
                                        {
                                            blAddInOfficeRetWithJson = true;
                                            HasEduOfficeUpdate = true;
                                            break;
                                        }
                                    }
                                }
                                // The scan stops at the first line that marks an update; the flag
                                // alone is what later code reads.
                                if (blAddInOfficeRetWithJson)
                                {
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                        finally
                        {
                            if (null != sr)
                            {
                                sr.Close();
                            }
                            if (null != fs)
                            {
                                fs.Close();
                            }
                        }
                    }

                    blRawtxt = false;
                } while (blRawtxt);

                // Removes the downloaded index, the package archive and the extraction folder; any
                // failure is swallowed so the timer is still re-enabled.
                try
                {
                    if (!string.IsNullOrEmpty(strPath))
                    {
                        File.Delete(strPath);
                    }
                    if (!string.IsNullOrEmpty(strTempPath2))
                    {
                        File.Delete(strTempPath2);
                    }
                    if (!string.IsNullOrEmpty(strTempPath))
                    {
                        Directory.Delete(strTempPath, true);
                        InfoLog.write(@"删除目录: " + strTempPath, true);
                    }
                }
                catch (Exception ex)
                { }
            }
            catch (Exception ex1)
            { }

            // 有学科Office新版本：打开手动更新窗口
            if (HasEduOfficeUpdate && FirstTimeOfficeUpdate)
            {
                // UpdateForm runs ShowDialog on its own STA background thread, because WinForms
                // dialogs need an STA thread and the timer callback thread is not one. Being a
                // background thread, it does not keep the process alive.
                Thread updateThread = new Thread(() => new UpdateForm { Version_str = AddinInfo.OfficeVersionCode }.ShowDialog());
                updateThread.SetApartmentState(ApartmentState.STA);
                updateThread.IsBackground = true;
                updateThread.Start();
            }

            if (FirstTimeOfficeUpdate)
            {
                // After the first pass the interval becomes 60 × 60 × 1000 = 3,600,000 ms, so
                // later checks run hourly.
                t.Interval = 60 * 60 * 1000;
                FirstTimeOfficeUpdate = false;
            }
            t.Enabled = true;
            return;
        }

        #region 插件的使用
        /// <summary>
        /// Reads FlashVars from the control through late-bound reflection and returns it only if it
        /// contains all three markers "data=", "&amp;id=" and "&amp;evredor"; otherwise it returns
        /// "". If the property yields null, IndexOf throws, and the caller catches and logs it.
        /// </summary>
        private static string getFlashVars(Object obj)
        {
            object o = obj.GetType().InvokeMember("FlashVars", BindingFlags.GetProperty, null, obj, new object[] { });
            string FlashVars = (string)o;
            if (FlashVars.IndexOf("data=") != -1 && FlashVars.IndexOf("&id=") != -1 && FlashVars.IndexOf("&evredor") != -1)
            {
                return FlashVars;
            }
            return "";
        }

        /// <summary>
        /// Enables the edit button only when exactly one shape is selected and it is an OLE control
        /// or a picture with non-empty alternative text. Several shapes, other shape kinds or
        /// non-shape selections disable it. Exceptions, for example from COM calls, are logged and
        /// leave the button unchanged.
        /// </summary>
        public void PptApplication_WindowSelectionChange(Microsoft.Office.Interop.PowerPoint.Selection Sel)
        {
            try
            {
                if (Sel.Type.Equals(PpSelectionType.ppSelectionShapes))
                {
                    int count = Sel.ShapeRange.Count;
                    bool flag = false;
                    string alt = "";
                    Microsoft.Office.Interop.PowerPoint.ShapeRange shapes = Sel.ShapeRange;

                    if (count == 1)
                    {
                        if (shapes.Type == MsoShapeType.msoOLEControlObject)
                        {
                            Object o = shapes.OLEFormat.Object;
                            alt = shapes.AlternativeText;
                            string flashVars = "";
                            // An OLE control tagged "dws" also has its FlashVars read; whatever
                            // that returns, alt stays "dws", so flag is true.
                            if (alt.Equals("dws"))
                            {
                                flashVars = getFlashVars(o);
                            }
                            if (alt.Equals("dws") || flashVars != "")
                            {
                                alt = "dws";
                            }
                            flag = alt != "";
                        }
                        else if (shapes.Type == MsoShapeType.msoPicture)
                        {
                            alt = shapes.AlternativeText;
                            flag = alt != "";
                        }
                        SetEditorRibbonVisible(flag);
                    }
                    else
                    {
                        SetEditorRibbonVisible(flag);
                    }
                }
                else
                {
                    SetEditorRibbonVisible(false);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("显示编辑异常：" + ex.Message, true);
            }
        }

        /// <summary>
        /// Every tab of RibbonMain is searched for groups labelled exactly "动画编辑", and only the
        /// button labelled "编辑选中对象" is changed. Every item in such a group is cast to RibbonButton,
        /// so a non-button item there throws to the caller.
        /// </summary>
        private void SetEditorRibbonVisible(bool flag)
        {
            var _ribbons = Globals.Ribbons.RibbonMain;
            IList<Microsoft.Office.Tools.Ribbon.RibbonTab> ribbons = _ribbons.Tabs;
            foreach (Microsoft.Office.Tools.Ribbon.RibbonTab ribbonTab in ribbons)
            {
                foreach (Microsoft.Office.Tools.Ribbon.RibbonGroup ribbonGroup in ribbonTab.Groups)
                {
                    if (ribbonGroup.Label.Equals("动画编辑"))
                    {
                        foreach (Microsoft.Office.Tools.Ribbon.RibbonButton cBarButton in ribbonGroup.Items)
                        {
                            if (cBarButton.Label.Equals("编辑选中对象"))
                            {
                                cBarButton.Enabled = flag;
                                break;
                            }
                        }
                    }
                }
            }
        }

        private void PptApplication_SlideShowBegin(SlideShowWindow Wn)
        {
        }
        private void WordApplication_DocumentBeforeClose(Microsoft.Office.Interop.Word.Document Doc, ref bool Cancel)
        {
        }
        private void PptApplication_PresentationBeforeClose(Presentation Pres, ref bool Cancel)
        {
        }
        #endregion

        #region 新增菜单的动作处理
        /// <summary>
        /// 加入到组卷篮
        /// </summary>
        /// <param name="Ctrl"></param>
        /// <param name="CancelDefault"></param>
        private void comButton_Click(CommandBarButton Ctrl, ref bool CancelDefault)
        { }
        #endregion

        /// <summary>
        /// FinishInitialization calls this before OnStartup, so both handlers are attached before
        /// the host raises Startup.
        /// </summary>
        private void InternalStartup()
        {
            this.Startup += new System.EventHandler(ThisAddIn_Startup);
            this.Shutdown += new System.EventHandler(ThisAddIn_Shutdown);
        }

        /// <summary>
        /// Appends the 19 bracketed section markers in document order from 【题型】 to 【小题号】. It does
        /// not clear the list first, so calling it twice duplicates them. It always returns 0.
        /// </summary>
        public int InitEffectiveMarks(ref List<string> lstEffectiveMarks)
        {
            lstEffectiveMarks.Add(@"【题型】");
            lstEffectiveMarks.Add(@"【题文】");
            lstEffectiveMarks.Add(@"【选项A】");
            lstEffectiveMarks.Add(@"【选项B】");
            lstEffectiveMarks.Add(@"【选项C】");
            lstEffectiveMarks.Add(@"【选项D】");
            lstEffectiveMarks.Add(@"【选项E】");
            lstEffectiveMarks.Add(@"【选项F】");
            lstEffectiveMarks.Add(@"【选项G】");
            lstEffectiveMarks.Add(@"【选项H】");
            lstEffectiveMarks.Add(@"【选项I】");
            lstEffectiveMarks.Add(@"【选项J】");
            lstEffectiveMarks.Add(@"【答案】");
            lstEffectiveMarks.Add(@"【解析】");
            lstEffectiveMarks.Add(@"【知识点】");
            lstEffectiveMarks.Add(@"【难度】");
            lstEffectiveMarks.Add(@"【结束】");
            lstEffectiveMarks.Add(@"【选择题】");
            lstEffectiveMarks.Add(@"【小题号】");

            return 0;
        }

        #region 互动讲解

        public int AddEffectiveInfo(string info, BranetecInfo objInfo)
        {
            if (string.IsNullOrEmpty(info) || null == objInfo)
            {
                return -1;
            }

            string strTempInfo = info.Replace("dsoffice://", "");
            if (strTempInfo.EndsWith("/"))
                strTempInfo = strTempInfo.Substring(0, strTempInfo.Length - 1);

            bool blRepeat = false;
            foreach (EffectiveInfo tempInfo in config.LstEffectInfos)
            {
                if (string.Compare(tempInfo.Info, strTempInfo, StringComparison.OrdinalIgnoreCase) == 0)
                {
                    blRepeat = true;
                    break;
                }
            }

            if (!blRepeat)
            {
                EffectiveInfo strInfo = new EffectiveInfo();
                strInfo.Info = strTempInfo;
                strInfo.ObjInfo = new BranetecInfo();
                // A fresh BranetecInfo is filled rather than storing objInfo itself, so later
                // changes to the caller's object do not reach the stored entry.
                if (CloneToEffectiveInfo(ref strInfo.ObjInfo, objInfo) != 0)
                {
                    InfoLog.write(@"克隆信息出错", true);
                }
                else
                {
                    config.LstEffectInfos.Add(strInfo);
                }
            }
            else
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// Returns 4 when the source is null or an assignment throws, and 0 on success. A null
        /// destination is replaced with a new object through the ref parameter. Only the properties
        /// listed are assigned; any other state on an existing destination stays as it was.
        /// </summary>
        public int CloneToEffectiveInfo(ref BranetecInfo dstInfo, BranetecInfo info)
        {
            if (null == info)
            {
                return 4;
            }
            if (null == dstInfo)
            {
                dstInfo = new BranetecInfo();
            }
            int nRet = 0;
            try
            {
                dstInfo.Docu = info.Docu;
                dstInfo.FileId = info.FileId;
                dstInfo.IdentityId = info.IdentityId;
                dstInfo.Ip = info.Ip;
                dstInfo.OssPath = info.OssPath;
                dstInfo.OwnerId = info.OwnerId;
                dstInfo.PersonId = info.PersonId;
                dstInfo.PersonName = info.PersonName;
                dstInfo.PreFileId = info.PreFileId;
                dstInfo.PreOwnerId = info.PreOwnerId;
                dstInfo.PreResourceId = info.PreResourceId;
                dstInfo.Pres = info.Pres;
                dstInfo.ResourceId = info.ResourceId;
                dstInfo.ResourceName = info.ResourceName;
                dstInfo.ResourceType = info.ResourceType;
                dstInfo.Token = info.Token;
                dstInfo.UseAliyun = info.UseAliyun;

                dstInfo.allowsum = info.allowsum;
                dstInfo.nowsum = info.nowsum;

                dstInfo.paper_id_char = info.paper_id_char;

                dstInfo.IcometUrl = info.IcometUrl;

                dstInfo.AddResCode = info.AddResCode;
            }
            catch (Exception ex)
            {
                nRet = 4;
            }
            return nRet;
        }
        #endregion

        #region 远程大块业务处理
        /// <summary>
        /// Flattens the remote type list into a root entry named "根节点", whose ID comes from
        /// getGuidID, followed by one entry per remote type in order. For example, two remote types
        /// give three entries. It returns null when type_list is null or empty, and caches the
        /// first non-empty input in lstResourceTypes only while that field is still unset.
        /// </summary>
        public List<SolroRa.Interface.ResourceType> ResourceTypes_EntityToList(SolroRa.Interface.ResourceTypes_List LstTypes)
        {
            if (LstTypes.type_list == null || LstTypes.type_list.Count == 0)
            {
                return null;
            }
            if (lstResourceTypes == null)
            {
                lstResourceTypes = LstTypes;
            }
            List<SolroRa.Interface.ResourceType> lst = new List<ResourceType>();

            // 先生成根
            ResourceType objRoot = new ResourceType();
            objRoot.ID = functionUtil.getGuidID();
            objRoot.TypeName = "根节点";
            lst.Add(objRoot);

            foreach (ResourceTypes objInfo in LstTypes.type_list)
            {
                ResourceType obj = new ResourceType();
                obj.ID = objInfo.type_id;
                obj.TypeName = objInfo.type_name;
                lst.Add(obj);
            }

            return lst;
        }
        #endregion

        public SolroRa.BraneTec.Entities.ConfigInfo info;
        public bool is_Login;
        public SolroRa.Views.EnumCloudUploadType LastCloudUploadType;

        #region 全局对象
        public static string SaveFilePath;
        #endregion
    }
}
