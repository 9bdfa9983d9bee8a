/*
 * Prepares the cloud upload form when it opens: it reads the host document's custom XML for a
 * /MiveTix node, decides which upload-type radio button starts checked, and builds the panel for
 * the chosen type. Load works out whether the document is a secondary edit and, if so, matches its
 * info string against the add-in's LstEffectInfos list, leaving findSameInfo and effective set for
 * later use. The CheckedChanged handler maps the checked radio to UploadType and calls
 * InitWithUploadType. For cloud save, that method first copies server, storage and cookie settings
 * from Globals.ThisAddIn._info into the shared add-in config. ChangeValue drives the progress bar,
 * and the RibbonButtonGaveMsg overloads fill the current semester and subject.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using SolroRa;
using System.Threading;
using SolroRa.Interface;
using SolroRa.Utils;
using SolroRa.Utillity;
using Microsoft.Office.Interop.Word;
using SolroRa.BraneTec.Entities;
using Microsoft.Office.Core;
using SolroRa.BraneTec.entities;
using ICSharpCode.SharpZipLib.Zip;
using SolroRa.Interfaces;
using log4net;
using log4net.Core;
using Microsoft.Office.Interop.PowerPoint;
using Ionic.Zip;
using static SolroRa.Utils.DeleUtils;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Interop.PowerPoint;
using SolroRa.Interfaces;
using System.Security.Cryptography;

namespace SolroRa.Views
{
    public partial class UnionedCloudUploadForm : Form
    {

        /// <summary>
        /// Builds the designer controls first, because the delegate fields and styles set below
        /// belong to a form whose controls must already exist.
        /// </summary>
        public UnionedCloudUploadForm()
        {
            InitializeComponent();       

            // Binds the delegate fields to their Proc handlers; the Upload set below reuses the
            // same delegate types but points at separate ProcUpload handlers, so the two paths can
            // be invoked independently.
            _GetOssInfo = new DeleGetOssInfo(ProcGetOssInfo);
            _GetSchemes = new DeleGetSchemes(ProcGetSchemes);
            _GetStructures = new DeleGetStructures(ProcGetStructures);
            _GetShares = new DeleGetShares(ProcGetShares);

            _GetAppTypes = new DeleGetAppTypes(ProcGetAppTypes);

            _GetUploadOssInfo = new DeleGetOssInfo(ProcUploadGetOssInfo);
            _GetUploadSchemes = new DeleGetSchemes(ProcUploadGetSchemes);
            _GetUploadStructures = new DeleGetStructures(ProcUploadGetStructures);
            _GetUploadShares = new DeleGetShares(ProcUploadGetShares);

            // DeleSetSelectIndex takes a single index, so anything invoking _SetSelectIndex must
            // pass the position to select.
            _SetSelectIndex = new DeleSetSelectIndex(ProcSetSelectIndex);
            // 双缓冲
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            // UpdateStyles applies the style flags set just above; without it the double-buffering
            // flags would not take effect until the control next rebuilt its styles.
            UpdateStyles();
        }

        public object lockData = new object();

        public string SubjectName = string.Empty;

        #region 本地属性
        int StandardHeight = 695;
        int StandardQuestionHeight = 620;
        int StandardCloudSaveHeight = 230;
        bool use_change = true;
        List<UpLoadMessage> lstshareRange = new List<UpLoadMessage>();
        string ppt_Path = "";

        /// <summary>
        /// Created unsignaled, so a thread waiting on it blocks until some code calls Set.
        /// </summary>
        public ManualResetEvent EventReuploadFile = new ManualResetEvent(false);

        #endregion

        /// <summary>
        /// Shared result code; InitWithUploadType stores the GetSecondaryInfo result here, and Load
        /// sets it to 4 when the ConfigInfo cannot be deserialized.
        /// </summary>
        int nRet = -1;
        string errorMessage = string.Empty;

        UploadUtil uploadUtil = new UploadUtil();

        List<CalteDex> calteDex = new List<CalteDex>();

        CalteDex _SelectTreeNode = new CalteDex();
        TreeNode _lastCheckNode = new TreeNode();
        XmlMsg _getMessage = new XmlMsg();

        /// <summary>
        /// Starts true.
        /// </summary>
        bool no_BraneTecMsg = true;

        public int DescribeEdtBoxHeight = 100;
        public string DescribeContent = string.Empty;
        private string _infoString = string.Empty;
        private string _retResult = String.Empty;

        List<Thread> lstWorkerThreads = new List<Thread>();

        public string GroupIds = string.Empty;

        /// <summary>
        /// Defaults to true.
        /// </summary>
        bool _useMultiThreadOssUpload = true;
        //处理用的方法类
        delegate void CloseWinForm();//关闭Thread线程
        /// <summary>
        /// The delegate types declared here are instantiated in InitWithUploadType for the
        /// cloud-save path, as closeWinForm and changeButton.
        /// </summary>
        delegate void ChangeButton();//发布完后切换按钮成功状态

        QuestionRegconizationEx questionRegconizationEx = new QuestionRegconizationEx();

        delegate void DeleSetSelectIndex(int nIndex);

        public string FileName = string.Empty;

        /// <summary>
        /// Defaults to true.
        /// </summary>
        public bool OverlapSourceFile = true;

        /// <summary>
        /// Suspends layout while every radio state is set, then re-lays out the radios once and
        /// resumes layout, so the group does not redraw after each individual change.
        /// </summary>
        private void UnionedCloudUploadForm_Load(object sender, EventArgs e)
        {
            this.SuspendLayout();
            Microsoft.Office.Core.CustomXMLNode customXMLNode = null;
            //获取本进程的名称
            string processFullName = string.Empty;
            // Any exception while reading the process name or the custom XML parts is swallowed,
            // so flags such as _isSecondaryEdit keep whatever values they had before the failing
            // step.
            try
            {
                processFullName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
                // Keeps only the last path segment, lowercased, so a module path ending in
                // WINWORD.EXE becomes "winword.exe" and matches the case label below.
                string[] nameItems = processFullName.Split('\\');
                processFullName = nameItems[nameItems.Length - 1];
                processFullName = processFullName.ToLower();
                if (Environment.OSVersion.Platform != PlatformID.Win32NT) processFullName = Globals.ThisAddIn.Owner == 0 ? "winword.exe" : "powerpnt.exe"; // the host stand-in runs under mono
                // Cleared before the search, so a document without a /MiveTix node leaves mark
                // empty, and the later IsNullOrEmpty(mark) test treats it like an unmarked
                // document.
                mark = string.Empty;

                switch (processFullName)
                {
                    case "winword.exe":
                        // Office collections are 1-based, so the loop runs from 1 to Count
                        // inclusive; the Count + 1 bound is what lets the last part be read.
                        for (int i = 1; i < Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts.Count + 1; i++)
                        {
                            if ((customXMLNode = Globals.ThisAddIn.WordApplication.ActiveDocument.CustomXMLParts[i].SelectSingleNode("/MiveTix")) != null)
                            {
                                // The info and mark attributes are matched case-insensitively; if
                                // an attribute name repeats, the last value read wins.
                                foreach (Microsoft.Office.Core.CustomXMLNode node in customXMLNode.Attributes)
                                {
                                    if (string.Compare(node.BaseName, "info", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        _secondaryInfo = node.NodeValue;
                                    }
                                    if (string.Compare(node.BaseName, "mark", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        mark = node.NodeValue;
                                    }
                                }
                                // This is set only when a /MiveTix node is found. Only the first
                                // part that contains one is read.
                                _isSecondaryEdit = true;
                                break;
                            }
                        }

                        break;
                    case "powerpnt.exe":

                        // Same search as the Word branch, but over the active presentation's
                        // custom XML parts.
                        for (int i = 1; i < Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts.Count + 1; i++)
                        {
                            if ((customXMLNode = Globals.ThisAddIn.PptApplication.ActivePresentation.CustomXMLParts[i].SelectSingleNode("/MiveTix")) != null)
                            {
                                foreach (Microsoft.Office.Core.CustomXMLNode node in customXMLNode.Attributes)
                                {
                                    if (string.Compare(node.BaseName, "info", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        _secondaryInfo = node.NodeValue;
                                    }
                                    if (string.Compare(node.BaseName, "mark", StringComparison.OrdinalIgnoreCase) == 0)
                                    {
                                        mark = node.NodeValue;
                                    }

                                }
                                // As in the Word branch, only the first part holding a /MiveTix
                                // node is read, and only then is the secondary-edit flag set.
                                _isSecondaryEdit = true;
                                break;
                            }
                        }

                        break;
                    default:
                        break;
                }
            }
            catch
            {

            }

            if (_isSecondaryEdit)
            {            
                string info = _secondaryInfo.Replace("dsoffice://", string.Empty);
                if (info.EndsWith("/"))
                {
                    info = info.Substring(0, info.Length - 1);
                }

                int totalCount = Globals.ThisAddIn.config.LstEffectInfos.Count;
                string docContent = string.Empty;
                // Walks the list from the end so that removing the entry at index i - 1 in the
                // catch block cannot shift any index the loop has not visited yet.
                for (int i = totalCount; i > 0; i--)
                {
                    try
                    {
                        effective = Globals.ThisAddIn.config.LstEffectInfos[i - 1];
                        // Reading the document text or the slide count touches the stored Office
                        // object; if that access throws, the catch removes the entry, so only
                        // entries whose objects can still be read stay in the list.
                        switch (Globals.ThisAddIn.config.ownerType)
                        {
                            case OwnerType.word:
                                docContent = effective.ObjInfo.Docu.Content.Text;
                                break;
                            case OwnerType.ppt:
                                effective.ObjInfo.Pres.Slides.Count.ToString();
                                break;
                            default:
                                break;
                        }

                        // On a match the loop stops with effective still holding the matched
                        // entry; InitWithUploadType later reads effective.ObjInfo when
                        // findSameInfo is true.
                        if (string.Compare(effective.Info, info, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            findSameInfo = true;
                            break;
                        }
                    }
                    catch (Exception ex)
                    {
                        Globals.ThisAddIn.config.LstEffectInfos.Remove(effective);
                    }
                }         

                // Enters this branch when the document has no mark or an open entry already shares
                // its info; a marked document with no match falls to the else branch, which only
                // restores the last upload type.
                if (string.IsNullOrEmpty(mark) || findSameInfo)
                {
                    if (!findSameInfo)
                    {
                        // 将本地路径中的元素赋值给全局下的ObjectInfo
                        string pathMessageUse = string.Empty;
                        // GetSecondaryInfo fills Globals.ThisAddIn._info from the stripped info
                        // string; the PersonId and OwnerId checks below rely on that object.
                        GetSecondaryInfo(info, ref Globals.ThisAddIn._info, ref pathMessageUse);

                        // FromBase64String throws a FormatException if info is not valid Base64;
                        // the throw happens outside the earlier try block, so it leaves this Load
                        // handler.
                        byte[] resultBase64 = System.Convert.FromBase64String(info);
                        string resultStringBase64 = System.Text.Encoding.GetEncoding("UTF-8").GetString(resultBase64);

                        this.info = null;


                        object objInfo = null;
                        // A non-zero result from SerializeUtils.Serialize sets nRet to 4, and the
                        // exception thrown here also propagates out of Load.
                        if (SerializeUtils.Serialize(resultStringBase64.Trim(), typeof(ConfigInfo), ref objInfo, ref pathMessageUse) != 0)
                        {
                            nRet = 4;
                            throw new Exception("序列化ResourceList信息出错: " + pathMessageUse);
                        }
                        this.info = objInfo as ConfigInfo;

                        // Case-insensitive: "New" and "NEW" also take this branch, in which cloud
                        // save is always disabled and unchecked.
                        if (string.Compare(this.info.opInfo.type,"new",true)==0)
                        {
                            // A previous upload type recorded on the add-in takes priority over
                            // the resourcetype in the document's ConfigInfo.
                            if (Globals.ThisAddIn.LastCloudUploadType != EnumCloudUploadType.CloudUploadTypeNull)
                            {
                                this.rdbResource.Checked = false;
                                this.rdbPaper.Checked = false;
                                this.rdbQuestion.Checked = false;
                                this.rdbBeiKe.Checked = false;
                                EnumCloudUploadType cloudUploadType = Globals.ThisAddIn.LastCloudUploadType;

                                // All four upload radios are cleared first, so exactly one is
                                // checked afterwards; any unlisted enum value falls back to the
                                // resource radio.
                                switch (cloudUploadType)
                                {
                                    case EnumCloudUploadType.CloudUploadTypeResource:
                                        this.rdbResource.Checked = true;
                                        break;
                                    case EnumCloudUploadType.CloudUploadTypePaper:
                                        this.rdbPaper.Checked = true;
                                        break;
                                    case EnumCloudUploadType.CloudUploadTypeQuestion:
                                        this.rdbQuestion.Checked = true;
                                        break;
                                    case EnumCloudUploadType.CloudUploadTypeBeike:
                                        this.rdbBeiKe.Checked = true;
                                        break;
                                    default:
                                        this.rdbResource.Checked = true;
                                        break;
                                }
                            }
                            else
                            {
                                // resourcetype is compared case-sensitively; a value other than
                                // "resource", "beike" or "paper" leaves all four upload radios
                                // unchecked.
                                if (this.info.opInfo.resourcetype == "resource")
                                {
                                    this.rdbResource.Checked = true;
                                }
                                else
                                {
                                    this.rdbResource.Checked = false;
                                }

                                if (this.info.opInfo.resourcetype == "beike")
                                {
                                    this.rdbBeiKe.Checked = true;
                                }
                                else
                                {
                                    this.rdbBeiKe.Checked = false;
                                }

                                if (this.info.opInfo.resourcetype == "paper")
                                {
                                    this.rdbPaper.Checked = true;
                                }
                                else
                                {
                                    this.rdbPaper.Checked = false;
                                }
                                this.rdbQuestion.Checked = false;
                            }
                            
                            this.rdbCloudSave.Enabled = false;
                            this.rdbCloudSave.Checked = false;
                        }
                        else if (Globals.ThisAddIn._info.PersonId == ThisAddIn.person_id)
                        {
                            // A non-owner gets the radio matching the resource type, with cloud
                            // save unavailable.
                            if (Globals.ThisAddIn._info.OwnerId != Globals.ThisAddIn._info.PersonId)
                            {
                                if (this.info.opInfo.resourcetype == "resource")
                                {
                                    this.rdbResource.Checked = true;
                                }
                                else
                                {
                                    this.rdbResource.Checked = false;
                                }

                                if (this.info.opInfo.resourcetype == "beike")
                                {
                                    this.rdbBeiKe.Checked = true;
                                }
                                else
                                {
                                    this.rdbBeiKe.Checked = false;
                                }

                                if (this.info.opInfo.resourcetype == "paper")
                                {
                                    this.rdbPaper.Checked = true;
                                }
                                else
                                {
                                    this.rdbPaper.Checked = false;
                                }
                                this.rdbQuestion.Checked = false;

                                this.rdbCloudSave.Enabled = false;
                                this.rdbCloudSave.Checked = false;
                            }
                            else
                            {
                                // The owner gets only cloud save: every upload radio is cleared
                                // and cloud save is enabled and checked.
                                this.rdbResource.Checked = false;
                                this.rdbBeiKe.Checked = false;
                                this.rdbPaper.Checked = false;
                                this.rdbQuestion.Checked = false;
                                this.rdbCloudSave.Enabled = true;
                                this.rdbCloudSave.Checked = true;
                            }
                        }
                        else
                        {
                            // A user other than the PersonId in _info is limited to the resource
                            // upload, with cloud save off.
                            this.rdbPaper.Checked = false;
                            this.rdbQuestion.Checked = false;
                            this.rdbCloudSave.Enabled = false;
                            this.rdbCloudSave.Checked = false;
                            this.rdbBeiKe.Checked = false;
                            this.rdbResource.Checked = true;
                        }
                    }
                    //如果能够找到任意一个资源包编辑过
                    else
                    {
                        // With a matching open entry, the same person gets cloud save and anyone
                        // else gets the resource upload; no ConfigInfo is decoded on this path.
                        if (Globals.ThisAddIn._info.PersonId == ThisAddIn.person_id)
                        {
                            this.rdbResource.Checked = false;
                            this.rdbBeiKe.Checked = false;
                            this.rdbPaper.Checked = false;
                            this.rdbQuestion.Checked = false;
                            this.rdbCloudSave.Enabled = true;
                            this.rdbCloudSave.Checked = true;
                        }
                        else
                        {
                            this.rdbPaper.Checked = false;
                            this.rdbQuestion.Checked = false;
                            this.rdbCloudSave.Enabled = false;
                            this.rdbCloudSave.Checked = false;
                            this.rdbBeiKe.Checked = false;
                            this.rdbResource.Checked = true;
                        }
                    }

                }
                else
                {
                    // If LastCloudUploadType is CloudUploadTypeNull, nothing in this branch runs,
                    // and every radio keeps its designer state.
                    if (Globals.ThisAddIn.LastCloudUploadType != EnumCloudUploadType.CloudUploadTypeNull)
                    {
                        this.rdbResource.Checked = false;
                        this.rdbPaper.Checked = false;
                        this.rdbQuestion.Checked = false;
                        this.rdbBeiKe.Checked = false;
                        EnumCloudUploadType cloudUploadType = Globals.ThisAddIn.LastCloudUploadType;

                        switch (cloudUploadType)
                        {
                            case EnumCloudUploadType.CloudUploadTypeResource:
                                this.rdbResource.Checked = true;
                                break;
                            case EnumCloudUploadType.CloudUploadTypePaper:
                                this.rdbPaper.Checked = true;
                                break;
                            case EnumCloudUploadType.CloudUploadTypeQuestion:
                                this.rdbQuestion.Checked = true;
                                break;
                            case EnumCloudUploadType.CloudUploadTypeBeike:
                                this.rdbBeiKe.Checked = true;
                                break;
                            default:
                                this.rdbResource.Checked = true;
                                break;
                        }
                        this.rdbCloudSave.Enabled = false;
                        this.rdbCloudSave.Checked = false;
                    }
                }
            }
            else
            {
                // A document that is not a secondary edit restores the last upload type, or
                // defaults to resource when none was recorded; cloud save is disabled in both
                // cases.
                if (Globals.ThisAddIn.LastCloudUploadType != EnumCloudUploadType.CloudUploadTypeNull)
                {
                    this.rdbResource.Checked = false;
                    this.rdbPaper.Checked = false;
                    this.rdbQuestion.Checked = false;
                    this.rdbBeiKe.Checked = false;
                    switch (Globals.ThisAddIn.LastCloudUploadType)
                    {
                        case EnumCloudUploadType.CloudUploadTypeResource:
                            this.rdbResource.Checked = true;
                            break;
                        case EnumCloudUploadType.CloudUploadTypePaper:
                            this.rdbPaper.Checked = true;
                            break;
                        case EnumCloudUploadType.CloudUploadTypeQuestion:
                            this.rdbQuestion.Checked = true;
                            break;
                        case EnumCloudUploadType.CloudUploadTypeBeike:
                            this.rdbBeiKe.Checked = true;
                            break;
                        default:
                            this.rdbResource.Checked = true;
                            break;
                    }
                }
                else
                {
                    this.rdbResource.Checked = true;
                    this.rdbPaper.Checked = false;
                    this.rdbQuestion.Checked = false;
                    this.rdbBeiKe.Checked = false;
                }

                this.rdbCloudSave.Enabled = false;
                this.rdbCloudSave.Checked = false;
            }

            // Runs only after every radio state is settled, so it sees the final enabled and
            // checked values.
            this.RelayoutRadios(groupBox3);

            this.ResumeLayout();
        }

        /// <summary>
        /// Handles any of the five radios by name. Unchecking also raises CheckedChanged, so work
        /// is done only for the radio that became checked.
        /// </summary>
        private void rdbBeiKe_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rdb = sender as RadioButton;
            if (rdb.Checked)
            {
                // button3 is the default Enter button; only the question and cloud-save types
                // replace it with their own button.
                AcceptButton = button3;
                switch (rdb.Name)
                {
                    case "rdbBeiKe":
                        UploadType = EnumCloudUploadType.CloudUploadTypeBeike;
                        break;
                    case "rdbPaper":
                        UploadType = EnumCloudUploadType.CloudUploadTypePaper;
                        break;
                    case "rdbQuestion":
                        UploadType = EnumCloudUploadType.CloudUploadTypeQuestion;
                        AcceptButton = this.button1;
                        break;
                    case "rdbCloudSave":
                        UploadType = EnumCloudUploadType.CloudUploadTypeSave;
                        AcceptButton = this.btnUpload;
                        break;
                    case "rdbResource":
                        UploadType = EnumCloudUploadType.CloudUploadTypeResource;
                        break;
                    // An unrecognized radio name is treated as the lesson-preparation (Beike)
                    // type.
                    default:
                        UploadType = EnumCloudUploadType.CloudUploadTypeBeike;
                        break;
                }
                // Lets pending window messages, such as the repaint of the newly checked radio,
                // run before the slower panel setup.
                System.Windows.Forms.Application.DoEvents();
                InitWithUploadType(UploadType);               
            }
        }

        /// <summary>
        /// Returns 0 on success and 4 on any exception, which is logged. The URL is set only for a
        /// secondary edit; otherwise an empty string is passed.
        /// </summary>
        public int RibbonButtonGaveMsg()
        {
            // This local shadows the nRet field, so the field is not changed by this method.
            int nRet = 0;
            string _ip = string.Empty;
            try
            {
                if (_isSecondaryEdit)
                {
                    _ip = RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/resource/getPersonXdkm?random_num=292181";
                }
                Globals.ThisAddIn.config.LastLogin = GetWebMessage.LL(_ip);

                SolroRa.Interface.Semester semester = new SolroRa.Interface.Semester();
                // xdkm_list must hold at least four entries: ids at positions 0 and 1 and names at
                // 2 and 3. A shorter list throws, and the method returns 4.
                semester.SemesterId = Globals.ThisAddIn.config.LastLogin.xdkm_list[0];
                semester.SemesterName = Globals.ThisAddIn.config.LastLogin.xdkm_list[2];
                // The semester and subject are written both to the config instance and to the
                // static ThisAddIn fields, so code reading either one sees the same objects.
                Globals.ThisAddIn.config._currentSemester = semester;
                ThisAddIn._currentSemester = semester;
                SolroRa.Interface.Subject subject = new SolroRa.Interface.Subject();
                subject.SubjectId = Globals.ThisAddIn.config.LastLogin.xdkm_list[1];
                subject.SubjectName = Globals.ThisAddIn.config.LastLogin.xdkm_list[3];
                Globals.ThisAddIn.config._currentSubject = subject;
                ThisAddIn._currentSubject = subject;
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
                nRet = 4;
            }
            return nRet;
        }



        /// <summary>
        /// Builds the panel for the given type, then loads its data in a second switch. An early
        /// return in the cloud-save branch skips that second switch, so no data is loaded after an
        /// error message.
        /// </summary>
        private void InitWithUploadType(EnumCloudUploadType cloudUploadType)
        {
            bool sameadmin = false;
            string errorMessage = string.Empty;
            switch (cloudUploadType)
            {
                case EnumCloudUploadType.CloudUploadTypeBeike:
                    ShowBeikeUpload(true);
                    // Beike and paper share the same panel and differ only in the flag passed to
                    // InitCloudUpload: false for Beike, true for paper.
                    InitCloudUpload(SubjectName,false);
                    break;
                case EnumCloudUploadType.CloudUploadTypePaper:
                    ShowBeikeUpload(true);
                    InitCloudUpload(SubjectName, true);
                    break;
                case EnumCloudUploadType.CloudUploadTypeQuestion:
                    ShowQuestionUpload(true);
                    InitQuestionUpload(SubjectName);
                    break;
                case EnumCloudUploadType.CloudUploadTypeSave:
                    // Reads the full _secondaryInfo here, not the stripped string that Load used,
                    // and shows error SC004 when the result is non-zero.
                    if ((nRet = GetSecondaryInfo(_secondaryInfo, ref Globals.ThisAddIn._info, ref errorMessage)) != 0)
                    {
                        System.Windows.Forms.MessageBox.Show("错误代码SC004：读取网页端启动文档的信息出错，详细信息请参见日志！", "上传提示");
                        return;
                    }

                    // 判断传过来的参数是否是资源包创建者
                    if (Globals.ThisAddIn._info.PersonId == Globals.ThisAddIn._info.OwnerId)
                    {
                        sameadmin = true;
                    }
                    else
                    {
                        sameadmin = false;
                    }
                    // Ownership decides the layout: a creator gets InitCloudSave, and anyone else
                    // gets the normal upload panel seeded from the secondary info.
                    FileName = Globals.ThisAddIn._info.ResourceName;

                    // 上传完资源更新获取成功后的资源信息以及资源类型
                    ProcUpdateTeacher = UpdateTeacher;

                    Globals.ThisAddIn.config.OssPath = Globals.ThisAddIn._info.OssPath;
                    // Stores the host without the protocol prefix, so protocol + "host" becomes
                    // "host". RibbonButtonGaveMsg and the OSS info URL add the prefix back from
                    // RibbonMain.protocol.
                    Globals.ThisAddIn.config.GlobalIp = Globals.ThisAddIn._info.Ip.StartsWith(RibbonMain.protocol) ? Globals.ThisAddIn._info.Ip.Substring(RibbonMain.protocol.Length) : Globals.ThisAddIn._info.Ip;
                    Globals.ThisAddIn.config.HttpUploadClient.BasicServer = Globals.ThisAddIn._info.Ip;
                    Globals.ThisAddIn.config.UseAliyunOss = Globals.ThisAddIn._info.UseAliyun;

                    // Keeps an existing OssClient and only creates one when none exists, so a
                    // later call does not replace a client built with earlier paths.
                    if (Globals.ThisAddIn.config.OssClient == null)
                    {
                        Globals.ThisAddIn.config.OssClient = new PelleRiaSDK(Globals.ThisAddIn._info.OssPath, Globals.ThisAddIn._info.Ip);
                    }

                    // The cookie is built from _info before RibbonButtonGaveMsg runs, and that
                    // call builds its URL from the GlobalIp set just above, so this order must
                    // stay.
                    GetWebMessage.Cookiemsg = "person_id=" + Globals.ThisAddIn._info.PersonId
                        + ";identity_id=" + Globals.ThisAddIn._info.IdentityId
                        + ";token=" + Globals.ThisAddIn._info.Token
                        + ";person_name=" + Globals.ThisAddIn._info.PersonName;
                    Globals.ThisAddIn.config.OssClient.CookieInfo = GetWebMessage.Cookiemsg;
                    if (RibbonButtonGaveMsg() != 0)
                    {
                        // A failed semester and subject lookup is reported to the user and ends
                        // the initialization for this upload type.
                        System.Windows.Forms.MessageBox.Show("获取学段学科信息出错，详细信息请参见日志！", "上传提示");
                        return;
                    }

                    // The server is queried only when all seven settings are empty; if any one of
                    // them already holds a value, the stored settings are used unchanged and the
                    // OssClient bucket and key are not set here.
                    if (string.IsNullOrEmpty(Globals.ThisAddIn.config.Policy)
                        && string.IsNullOrEmpty(Globals.ThisAddIn.config.BucketName)
                        && string.IsNullOrEmpty(Globals.ThisAddIn.config.OssAccessId)
                        && string.IsNullOrEmpty(Globals.ThisAddIn.config.QuesParsedPath)
                        && string.IsNullOrEmpty(Globals.ThisAddIn.config.QuestPngPath)
                        && string.IsNullOrEmpty(Globals.ThisAddIn.config.QuesPrimitivePath)
                        && string.IsNullOrEmpty(Globals.ThisAddIn.config.ResourcePath)
                        )
                    {
                    	var url = string.Format("{0}{1}/evredor_yy/ypt/uploadres/getOssInfo",
                    	                        RibbonMain.protocol,
                    	                        Globals.ThisAddIn.config.GlobalIp
                    	                       );
                        if (GetWebMessageEx.GetOssInfo(url,GetWebMessage.Cookiemsg,
                            ref Globals.ThisAddIn.config.Policy,
                            ref Globals.ThisAddIn.config.BucketName,
                            ref Globals.ThisAddIn.config.OssAccessId,
                            ref Globals.ThisAddIn.config.QuesParsedPath,
                            ref Globals.ThisAddIn.config.QuestPngPath,
                            ref Globals.ThisAddIn.config.QuesPrimitivePath,
                            ref Globals.ThisAddIn.config.ResourcePath,
                            ref errorMessage) != 0)
                        {
                            System.Windows.Forms.MessageBox.Show("错误代码DL003：获取服务器上传配置信息出错，详细信息请参见日志！", "上传提示");
                            InfoLog.write("获取服务器路径、阿里云存储信息出错！", true);
                            return;
                        }

                        //多桶处理
                        if (Globals.ThisAddIn.config.BucketName.IndexOf(",") != -1)
                        {
                            var bucketNames = Globals.ThisAddIn.config.BucketName.Split(',');

                            if (string.IsNullOrEmpty(bucketNames[0]))
                            {
                                System.Windows.Forms.MessageBox.Show("错误代码DL003：获取服务器上传配置信息出错，详细信息请参见日志！", "上传提示");
                                return;
                            }

                            Globals.ThisAddIn.config.OssClient.BucketName = bucketNames[0];
                        }
                        else
                        {
                            Globals.ThisAddIn.config.OssClient.BucketName = Globals.ThisAddIn.config.BucketName;
                        }
                        Globals.ThisAddIn.config.OssClient.OSSAccessKeyId = Globals.ThisAddIn.config.OssAccessId;
                        // Marks the client as configured only after the bucket name and access key
                        // id have been assigned.
                        Globals.ThisAddIn.config.OssClient.SuccGetInfo = true;
                    }

                    // These delegates are used by the upload threads to close the form, stop
                    // threads and switch buttons back on the UI side.
                    closeWinForm = new CloseWinForm(CloseForm);
                    colseThreadDelegate = new ColseThreadDelegate(Closethread);
                    changeButton = new ChangeButton(ChangeButtonClose);
                    // Attaches the live Word document or PowerPoint presentation to _info,
                    // according to the configured owner type.
                    switch (Globals.ThisAddIn.config.ownerType)
                    {
                        case OwnerType.word:
                            Globals.ThisAddIn._info.Docu = Globals.ThisAddIn.WordApplication.ActiveDocument;
                            break;
                        case OwnerType.ppt:
                            Globals.ThisAddIn._info.Pres = Globals.ThisAddIn.PptApplication.ActivePresentation;
                            break;
                        default:
                            break;
                    }

                    if (!findSameInfo)
                    {
                        if (sameadmin)
                        {
                            InitCloudSave();
                        }
                        else
                        {
                            InitCloudUpload(_secondaryInfo, SubjectName, false);
                        }

                    }
                    else
                    {
                        // With a matching open entry, ownership is taken from that entry's ObjInfo
                        // rather than from _info, and the entry itself seeds the panel.
                        sameadmin = effective.ObjInfo.OwnerId == effective.ObjInfo.PersonId ? true : false;
                        InitCloudUpload(effective, SubjectName, false);
                    }

                    ShowCloudSaveUpload(sameadmin, true);
                    // The title follows ResourceType lowercased; any other value, including an
                    // empty string, produces the cloud-save title.
                    switch (Globals.ThisAddIn._info.ResourceType.ToLower())
                    {
                        case "resource":
                            this.Text = "上传资源 - " + SubjectName;
                            break;
                        case "beike":
                            this.Text = "上传备课 - " + SubjectName;
                            break;
                        case "paper":
                            this.Text = "上传试卷 - " + SubjectName;
                            break;
                        default:
                            this.Text = "云保存 - " + SubjectName;
                            break;
                    }
                    break;
                case EnumCloudUploadType.CloudUploadTypeResource:
                    ShowBeikeUpload(true);
                    InitCloudUpload(SubjectName);
                    break;
                default:
                    break;
            }


            // Question uses its own loader. Cloud save loads upload data only for non-owners,
            // because owners got InitCloudSave. Every other value, including one the first switch
            // ignored, calls UpLoad_Load.
            switch (cloudUploadType)
            {
                case EnumCloudUploadType.CloudUploadTypeQuestion:
                    UpLoad_LoadUpload(null, null);
                    break;
                case EnumCloudUploadType.CloudUploadTypeSave:
                    if (!sameadmin)
                    {
                        UpLoad_Load(null, null);
                    }
                    break;
                default:
                    UpLoad_Load(null, null);
                    break;
            }
        }

        /// <summary>
        /// Can be called from worker threads; off the UI thread it re-invokes itself through Invoke
        /// with the same arguments and waits for that call to finish.
        /// </summary>
        public void ChangeValue(int total, int value)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new ChangeProgressBar(ChangeValue), new object[] { total, value });
            }
            else
            {
                // A new total resets the bar, so switching from 100 to 50 sets Maximum to 50 and
                // Value to 0 before the new value is applied.
                if (this.progressBarUpload.Maximum != total)
                {
                    this.progressBarUpload.Maximum = total;
                    this.progressBarUpload.Value = 0;
                }

                if (this.progressBarUpload.Maximum >= total)
                {
                    this.progressBarUpload.Value = value;
                }
                // value must lie between 0 and total, because WinForms throws
                // ArgumentOutOfRangeException for a Value outside Minimum to Maximum.
                this.progressBarUpload.Value = value;
            }
        }

        #region 获取科目方式
        // 根据左上角选择获取科目方式
        public void RibbonButtonGaveMsg(string name)
        {
            // This call sits outside the try block, so an exception here is not logged and leaves
            // the method.
            ThisAddIn.lastLogin = GetWebMessage.LL("");
            try
            {
                // The first two characters of name become the semester name and the next two the
                // subject name; for "ABCD" that is "AB" and "CD". A name shorter than four
                // characters throws, and the error is only logged.
                _getMessage = GetWebMessage.FindCurrentID(name);
                ThisAddIn._currentSemester = new Interface.Semester()
                {
                    SemesterId = _getMessage.XdID,
                    SemesterName = name.Substring(0, 2)
                };
                ThisAddIn._currentSubject = new Interface.Subject()
                {
                    SubjectId = _getMessage.XkID,
                    SubjectName = name.Substring(2, 2)
                };
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
        }
        #endregion
    }
}
