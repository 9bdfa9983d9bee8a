/*
 * Handles the part of the upload form that picks what kind of upload is being made and prepares
 * the form for it. RelayoutRadios spaces the mode radio buttons evenly and picks a default from
 * the owner value and the flags on ThisAddIn.crm_upload_model, while the Show methods and
 * ResizeHeight swap the visible panel and set the form height. The InitCloudUpload overloads,
 * InitQuestionUpload and InitCloudSave set the title, labels and type_id, and bind the delegates
 * the rest of the form invokes. GetSecondaryInfo and BraneTecMsg turn a Base64 launch string into
 * the shared Globals.ThisAddIn.info configuration and BranetecInfo fields that the string-based
 * InitCloudUpload overload later reads through Globals.ThisAddIn._info. The Add*TypeToForm methods
 * fill TypeFlow with one radio button per category fetched from the web layer.
 */
using System;
using System.Drawing;
using System.IO.Compression;
using System.Text;
using System.Windows.Forms;

using SolroRa.BraneTec.entities;
using SolroRa.BraneTec.utils;

using SolroRa.Entities;
using SolroRa.Utils;
using SolroRa.Views;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;

using SolroRa.Utillity;
using Application = Microsoft.Office.Interop.PowerPoint.Application;
using Document = Microsoft.Office.Interop.Word.Document;
using WindowsListViewXpanelList;

namespace SolroRa.Views
{
    public partial class UnionedCloudUploadForm : Form
    {
        /// <summary>
        /// Shows only the mode radio buttons the current account may use and spreads them across
        /// gpParent. It also makes sure one of them is checked. offset counts the buttons that will
        /// be shown, total is the spacing between them, and i counts the buttons placed so far. A
        /// null group box leaves the layout untouched.
        /// </summary>
        private void RelayoutRadios(GroupBox gpParent)
        {
            if (gpParent == null)
                return;

            int offset = 3;
            int left = 5;
            int total = 0;
            int i = 0;

            // Owner 1 offers at most resource, lesson preparation (rdbBeiKe) and cloud save. The
            // question and paper buttons are hidden and unchecked first, so a choice left on them
            // falls through to the default pick below.
            if (Globals.ThisAddIn.Owner == 1)
            {
                this.rdbQuestion.Checked = false;
                this.rdbQuestion.Enabled = false;
                this.rdbQuestion.Visible = false;
                this.rdbPaper.Checked = false;
                this.rdbPaper.Enabled = false;
                this.rdbPaper.Visible = false;

                // The layout starts from three slots and drops one for each button that will be
                // hidden. For example, cloud save disabled and Prepare_flag false gives 2 - 1 = 1
                // slot.
                if (!this.rdbCloudSave.Enabled)
                {
                    offset = 2;
                    this.rdbCloudSave.Visible = false;
                }
                else
                {
                    this.rdbCloudSave.Visible = true;
                }

                if (!ThisAddIn.crm_upload_model.Resource_flag)
                {
                    offset--;
                }

                if (!ThisAddIn.crm_upload_model.Prepare_flag)
                {
                    offset--;
                }

                // With cloud save disabled and both flags false, offset reaches 0. Setting total
                // to 0 avoids dividing by zero, and no button is shown anyway.
                if (offset == 0)
                {
                    total = 0;
                }
                else
                {
                    // For a 305-pixel-wide group with all three buttons shown, total = (305 - 10)
                    // / 3 = 98. The buttons then land at Left 5, 103 and 201.
                    total = (gpParent.Width - 2 * left) / offset;
                }

                // Left is computed from i, which advances only when a button is shown, so hidden
                // buttons leave no gap. A hidden button is also unchecked, so it can never stay
                // the selection.
                if (ThisAddIn.crm_upload_model.Resource_flag)
                {
                    this.rdbResource.Visible = true;
                    this.rdbResource.Left = left + (i++) * total;
                }
                else
                {
                    this.rdbResource.Checked = false;
                    this.rdbResource.Visible = false;
                }

                if (ThisAddIn.crm_upload_model.Prepare_flag)
                {
                    this.rdbBeiKe.Visible = true;
                    this.rdbBeiKe.Left = left + (i++) * total;
                }
                else
                {
                    this.rdbBeiKe.Checked = false;
                    this.rdbBeiKe.Visible = false;
                }
               
                if (this.rdbCloudSave.Enabled)
                {
                    this.rdbCloudSave.Visible = true;
                    this.rdbCloudSave.Left = left + (i++) * total;
                }
                else
                {
                    this.rdbCloudSave.Checked = false;
                    this.rdbCloudSave.Visible = false;
                }

                // A default is picked only when no visible button is checked, which keeps the
                // user's earlier choice. The priority is resource, then lesson preparation, then
                // cloud save, and the first one available wins.
                if (!this.rdbResource.Checked && !this.rdbBeiKe.Checked && !this.rdbCloudSave.Checked)
                {
                    if (ThisAddIn.crm_upload_model.Resource_flag)
                    {
                        this.rdbResource.Checked = true;
                        return;
                    }
                    if (ThisAddIn.crm_upload_model.Prepare_flag)
                    {
                        this.rdbBeiKe.Checked = true;
                        return;
                    }
                    if (this.rdbCloudSave.Enabled)
                    {
                        this.rdbCloudSave.Checked = true;
                        return;
                    }
                }
            }
            else
            {
                // Other owners can see up to five buttons. The slot count starts at five, or four
                // without cloud save, and loses one slot for each false flag among resource,
                // prepare, paper and question.
                offset = 5;
                if (!this.rdbCloudSave.Enabled)
                {
                    offset = 4;
                    this.rdbCloudSave.Visible = false;
                }
                else
                {
                    this.rdbCloudSave.Visible = true;
                }

                if (!ThisAddIn.crm_upload_model.Resource_flag)
                {
                    offset--;
                }

                if (!ThisAddIn.crm_upload_model.Prepare_flag)
                {
                    offset--;
                }

                if (!ThisAddIn.crm_upload_model.Paper_flag)
                {
                    offset--;
                }

                if (!ThisAddIn.crm_upload_model.Question_flag)
                {
                    offset--;
                }

                // Only with every flag false and cloud save disabled does offset reach 0. The
                // guard keeps that case from dividing by zero.
                if (offset == 0)
                {
                    total = 0;
                }
                else
                {
                    total = (gpParent.Width - 2 * left) / offset;
                }

                // The buttons are placed left to right as resource, paper, question, lesson
                // preparation and cloud save. With all five shown in a 305-pixel group, total is
                // 59, giving Left values of 5, 64, 123, 182 and 241.
                if (ThisAddIn.crm_upload_model.Resource_flag)
                {
                    this.rdbResource.Visible = true;
                    this.rdbResource.Left = left + (i++) * total;
                }
                else
                {
                    this.rdbResource.Checked = false;
                    this.rdbResource.Visible = false;
                }

                if (ThisAddIn.crm_upload_model.Paper_flag)
                {
                    this.rdbPaper.Visible = true;
                    this.rdbPaper.Left = left + (i++) * total;
                }
                else
                {
                    this.rdbPaper.Checked = false;
                    this.rdbPaper.Visible = false;
                }

                if (ThisAddIn.crm_upload_model.Question_flag)
                {
                    this.rdbQuestion.Visible = true;
                    this.rdbQuestion.Left = left + (i++) * total;
                }
                else
                {
                    this.rdbQuestion.Checked = false;
                    this.rdbQuestion.Visible = false;
                }
                if (ThisAddIn.crm_upload_model.Prepare_flag)
                {
                    this.rdbBeiKe.Visible = true;
                    this.rdbBeiKe.Left = left + (i++) * total;
                }
                else
                {
                    this.rdbBeiKe.Checked = false;
                    this.rdbBeiKe.Visible = false;
                }
              
                if (this.rdbCloudSave.Enabled)
                {
                    this.rdbCloudSave.Visible = true;
                    this.rdbCloudSave.Left = left + (i++) * total;
                }
                else
                {
                    this.rdbCloudSave.Checked = false;
                    this.rdbCloudSave.Visible = false;
                }

                // The default order here (resource, lesson preparation, question, paper, cloud
                // save) is not the left-to-right display order. The first allowed entry becomes
                // checked only when nothing visible is checked yet.
                if (!this.rdbResource.Checked && !this.rdbBeiKe.Checked && !this.rdbQuestion.Checked && !this.rdbPaper.Checked && !this.rdbCloudSave.Checked)
                {
                    if (ThisAddIn.crm_upload_model.Resource_flag)
                    {
                        this.rdbResource.Checked = true;
                        return;
                    }
                    if (ThisAddIn.crm_upload_model.Prepare_flag)
                    {
                        this.rdbBeiKe.Checked = true;
                        return;
                    }
                    if (ThisAddIn.crm_upload_model.Question_flag)
                    {
                        this.rdbQuestion.Checked = true;
                        return;
                    }
                    if (ThisAddIn.crm_upload_model.Paper_flag)
                    {
                        this.rdbPaper.Checked = true;
                        return;
                    }
                    if (this.rdbCloudSave.Enabled)
                    {
                        this.rdbCloudSave.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Lesson-preparation uploads use the same resource panel as resource uploads and hide the
        /// question and cloud-save panels. The height is then chosen from UploadType.
        /// </summary>
        private void ShowBeikeUpload(bool changeHeight = true)
        {
            this.pResourceUpload.Visible = true;
            this.pQuestionUpload.Visible = false;
            this.pCloudSave.Visible = false;
            this.ResizeHeight(false);
        }

        /// <summary>
        /// Shows the same panel arrangement and height as ShowBeikeUpload.
        /// </summary>
        private void ShowPaperUpload(bool changeHeight = true)
        {
            this.pResourceUpload.Visible = true;
            this.pQuestionUpload.Visible = false;
            this.pCloudSave.Visible = false;
            this.ResizeHeight(false);
        }

        /// <summary>
        /// Shows only the question panel. ResizeHeight(false) then gives the question height when
        /// UploadType is CloudUploadTypeQuestion, and the standard height otherwise.
        /// </summary>
        private void ShowQuestionUpload(bool changeHeight = true)
        {
            this.pResourceUpload.Visible = false;
            this.pCloudSave.Visible = false;
            this.pQuestionUpload.Visible = true;
            this.ResizeHeight(false);
        }

        /// <summary>
        /// The self flag chooses between two layouts. When true, the cloud-save panel and its
        /// height are used. When false, the question panel is reused with the height ResizeHeight
        /// picks from UploadType.
        /// </summary>
        private void ShowCloudSaveUpload(bool self, bool changeHeight = true)
        {
            this.pResourceUpload.Visible = false;

            if (!self)
            {
                this.pQuestionUpload.Visible = true;
                this.pCloudSave.Visible = false;
                ResizeHeight(false);
            }
            else
            {
                this.pQuestionUpload.Visible = false;
                this.pCloudSave.Visible = true;
                ResizeHeight(true);
            }
        }

        /// <summary>
        /// Chooses one of three fixed heights. Cloud-save mode always uses StandardCloudSaveHeight.
        /// Otherwise a question upload uses StandardQuestionHeight and any other upload type uses
        /// StandardHeight. Height is assigned only when it differs from the target.
        /// </summary>
        private void ResizeHeight(bool cloudSaveSelf)
        {
            if (!cloudSaveSelf)
            {
                EnumCloudUploadType type = this.UploadType;
                EnumCloudUploadType enumCloudUploadType1 = type;
                if (enumCloudUploadType1 == EnumCloudUploadType.CloudUploadTypeQuestion)
                {
                    if(this.Height != StandardQuestionHeight)
                        this.Height = StandardQuestionHeight;
                }
                else if (this.Height != StandardHeight)
                    this.Height = StandardHeight;
            }
            else if (this.Height != StandardCloudSaveHeight)
                this.Height = StandardCloudSaveHeight;
        }

        /// <summary>
        /// Sets the form up for a plain resource upload: type_id "1", no secondary-edit or BraneTec
        /// mode, and an empty TypeFlow. It binds the progress, save-as, upload, path, save, button
        /// and resize delegates to this form's handlers, which the rest of the form invokes.
        /// </summary>
        private void InitCloudUpload(string name)
        {

            this.is_BraneTec = false;
            
            this._isSecondaryEdit = false;
            this.Text = "上传资源 - " + name;
            this.type_id = "1";
            this.label6.Text = "资源名称：";
            this.TypeLable.Text = "应用类型：";
            this.TypeFlow.Controls.Clear();

            this.changeProgressBar = new ChangeProgressBar(this.ChangeValue);
            this.saveAsPPt = new SaveAsPPT(this.saveAs_ppt);
            this.upPPT = new UpPPT(this.Up_ppt);
            this.saveAsWord = new SaveAsWord(this.saveAs_word);
            this.getPPTPath = new GetPPTPath(this.get_PptPath);
            this.savePPt = new SavePPT(this.save_ppt);
            this.openButton = new OpenButton(this.ChangeButton_open);
            this.changeFormSize = new ChangeFormSize(this.Change_FormSize);
            
        }

        /// <summary>
        /// Sets the form up for a paper upload (type_id "3") or a lesson-preparation upload
        /// (type_id "4"). Secondary-edit and BraneTec mode turn on only when the existing _info has
        /// the matching ResourceType and its OwnerId differs from PersonId, that is, when the item
        /// belongs to another person. The same set of delegates as in the single-argument overload
        /// is bound.
        /// </summary>
        private void InitCloudUpload(string name, bool is_paper)
        {
            this._isSecondaryEdit = false;//是否是备课编辑

            this._IsPapers = is_paper;
            this.is_BraneTec = false;

            // In paper mode, _info must report ResourceType "paper". A "beike" _info leaves the
            // flags false here.
            if (is_paper)
            {
                if (Globals.ThisAddIn._info != null && Globals.ThisAddIn._info != null
                    && Globals.ThisAddIn._info.ResourceType == "paper"
                    && Globals.ThisAddIn._info.OwnerId != Globals.ThisAddIn._info.PersonId)
                {
                    this._isSecondaryEdit = true;//是否是备课编辑
                    this.is_BraneTec = true;
                }
                this.Text = "上传试卷 - " + name;
                this.type_id = "3";
                this.label6.Text = "试卷名称：";
                this.TypeLable.Text = "试卷类型：";
                this.TypeFlow.Controls.Clear();
            }
            else
            {
                if (Globals.ThisAddIn._info != null
                    && Globals.ThisAddIn._info.ResourceType == "beike"
                     && Globals.ThisAddIn._info.OwnerId != Globals.ThisAddIn._info.PersonId)
                {
                    this._isSecondaryEdit = true;//是否是备课编辑
                    this.is_BraneTec = true;
                }
                this.Text = "上传备课 - " + name;
                this.type_id = "4";
                this.label6.Text = "课件名称：";
                this.TypeLable.Text = "备课类型：";
                this.TypeFlow.Controls.Clear();
            }

            this.changeProgressBar = new ChangeProgressBar(this.ChangeValue);
            this.saveAsPPt = new SaveAsPPT(this.saveAs_ppt);
            this.upPPT = new UpPPT(this.Up_ppt);
            this.saveAsWord = new SaveAsWord(this.saveAs_word);
            this.getPPTPath = new GetPPTPath(this.get_PptPath);
            this.savePPt = new SavePPT(this.save_ppt);
            this.openButton = new OpenButton(this.ChangeButton_open);
            this.changeFormSize = new ChangeFormSize(this.Change_FormSize);
        }

        //加载备课微件
        private void InitCloudUpload(string branetecInfo, string name, bool is_paper = false)
        {
            this._isSecondaryEdit = true;//是否是备课编辑

            this._IsPapers = is_paper;
            this.changeProgressBar = new ChangeProgressBar(this.ChangeValue);
            this.saveAsPPt = new SaveAsPPT(this.saveAs_ppt);
            this.upPPT = new UpPPT(this.Up_ppt);
            this.saveAsWord = new SaveAsWord(this.saveAs_word);
            this.getPPTPath = new GetPPTPath(this.get_PptPath);
            this.savePPt = new SavePPT(this.save_ppt);
            this.openButton = new OpenButton(this.ChangeButton_open);
            this.changeFormSize = new ChangeFormSize(this.Change_FormSize);
            // The custom-XML-part delegates are bound only in the BraneTec-style initialisers and
            // InitCloudSave. The plain resource, paper and lesson-preparation setups above leave
            // them as they were.
            this.deleUpdateDocCustomPart = new DeleUpdateDocCustomPart(ProcUpdateDocCustomPart);
            this.deleUpdatePptCustomPart = new DeleUpdatePptCustomPart(ProcUpdatePptCustomPart);

            this._infoString = branetecInfo;

            this.is_BraneTec = true;

            switch (Globals.ThisAddIn._info.ResourceType)
            {
                case "beike":
                    this.Text = "上传备课 - " + name;
                    this.type_id = "4";
                    this.label6.Text = "课件名称：";
                    this.TypeLable.Text = "备课类型：";
                    this.TypeFlow.Controls.Clear();
                    // Only the lesson-preparation and paper cases load their category buttons from
                    // the web here. The resource case leaves TypeFlow empty.
                    AddBeiKeTypeToForm();
                    break;
                case "paper":
                    this.Text = "上传试卷 - " + name;
                    this.type_id = "3";
                    this.label6.Text = "试卷名称：";
                    this.TypeLable.Text = "试卷类型：";
                    this.TypeFlow.Controls.Clear();
                    AddShiJuanTypeToForm();
                    break;
                case "resource":
                    this.Text = "上传资源 - " + name;
                    this.type_id = "1";
                    this.label6.Text = "资源名称：";
                    this.TypeLable.Text = "资源类型：";
                    this.TypeFlow.Controls.Clear();
                    break;
            }
        }

        /// <summary>
        /// Rebuilds the shared Globals.ThisAddIn._info from the given EffectiveInfo before choosing
        /// the labels, so any earlier _info contents are replaced. Unlike the string overload, it
        /// loads no category buttons. It also pre-fills the new file name and selects
        /// rdbOverlapSource.
        /// </summary>
        private void InitCloudUpload(BraneTec.entities.EffectiveInfo branetecInfo, string name, bool is_paper = false)
        {
            this.deleUpdateDocCustomPart = new DeleUpdateDocCustomPart(ProcUpdateDocCustomPart);
            this.deleUpdatePptCustomPart = new DeleUpdatePptCustomPart(ProcUpdatePptCustomPart);

            this._isSecondaryEdit = true;//是否是备课编辑

            this._IsPapers = is_paper;
            this.is_BraneTec = true;
            this.changeProgressBar = new ChangeProgressBar(this.ChangeValue);
            this.saveAsPPt = new SaveAsPPT(this.saveAs_ppt);
            this.upPPT = new UpPPT(this.Up_ppt);
            this.saveAsWord = new SaveAsWord(this.saveAs_word);
            this.getPPTPath = new GetPPTPath(this.get_PptPath);
            this.savePPt = new SavePPT(this.save_ppt);
            this.openButton = new OpenButton(this.ChangeButton_open);
            this.changeFormSize = new ChangeFormSize(this.Change_FormSize);

            Globals.ThisAddIn._info = new BranetecInfo();

            // ResourceType and ResourceName must be copied before the switch and the file name
            // below can use them. branetecInfo.ObjInfo is read without a null check.
            Globals.ThisAddIn.CloneToEffectiveInfo(ref Globals.ThisAddIn._info, branetecInfo.ObjInfo);
            
            
            // FileName takes the extension-free ResourceName copied in by the clone. When that is
            // null or empty, the text box below keeps its current text.
            this.FileName = Globals.ThisAddIn._info.ResourceName;

           
            switch (Globals.ThisAddIn._info.ResourceType)
            {
                case "beike":
                    this.Text = "上传备课 - " + name;
                    this.type_id = "4";
                    this.label6.Text = "课件名称：";
                    this.TypeLable.Text = "备课类型：";
                    this.TypeFlow.Controls.Clear();
                    break;
                case "paper":
                    this.Text = "上传试卷 - " + name;
                    this.type_id = "3";
                    this.label6.Text = "试卷名称：";
                    this.TypeLable.Text = "试卷类型：";
                    this.TypeFlow.Controls.Clear();
                    break;
                case "resource":
                    this.Text = "上传资源 - " + name;
                    this.type_id = "1";
                    this.label6.Text = "资源名称：";
                    this.TypeLable.Text = "资源类型：";
                    this.TypeFlow.Controls.Clear();
                    break;
            }

            if (!string.IsNullOrEmpty(FileName))
            {
                tbNewFileName.Text = FileName;
            }

            rdbOverlapSource.Checked = true;
        }

        /// <summary>
        /// Prepares the question-upload mode by binding the progress, control-initialisation,
        /// paper-type and close delegates to this form's handlers. It clears cbQuestionUsage and
        /// then calls RibbonButtonGaveMsg with the same name used in the title.
        /// </summary>
        private void InitQuestionUpload(string name)
        {
            this.Text = "上传试题 - " + name;
            this.showProgress = new deleShowProgress(this.ShowProgress);
            this.initControls = new deleInitControls(this.InitControls);
            this.reinitControls = new deleReinitControls(this.ReinitControls);
            this.updateProgress = new deleUpdateProgress(ProcUpdateProgress);
            this.deleUpdateProgressEx = new Interfaces.DelegateUtil.DeleUpdateProgressEx(ProcUpdateProgressEx);
            this.deleShowPaperType = new Interfaces.DelegateUtil.ShowPaperTypeDelegate(ProcShowPaperType);

            this.closeUpload = new deleCloseUpload(this.CloseUpload);
            this.closeUploadInvoke = new DeleCloseUploadInvoke(this.CloseUploadInvoke);

            this.cbQuestionUsage.Checked = false;

            this.RibbonButtonGaveMsg(name);
        }

        /// <summary>
        /// Prepares the cloud-save mode with the same delegates as the BraneTec initialisers,
        /// including both custom-XML-part updaters. It does not touch the title, type_id or labels.
        /// A non-empty FileName pre-fills tbNewFileName, and rdbOverlapSource starts selected.
        /// </summary>
        private void InitCloudSave()
        {

            this.changeProgressBar = new ChangeProgressBar(this.ChangeValue);
            this.saveAsPPt = new SaveAsPPT(this.saveAs_ppt);
            this.upPPT = new UpPPT(this.Up_ppt);
            this.saveAsWord = new SaveAsWord(this.saveAs_word);
            this.getPPTPath = new GetPPTPath(this.get_PptPath);
            this.savePPt = new SavePPT(this.save_ppt);
            this.openButton = new OpenButton(this.ChangeButton_open);
            this.changeFormSize = new ChangeFormSize(this.Change_FormSize);
            this.deleUpdateDocCustomPart = new DeleUpdateDocCustomPart(ProcUpdateDocCustomPart);
            this.deleUpdatePptCustomPart = new DeleUpdatePptCustomPart(ProcUpdatePptCustomPart);

            if (!string.IsNullOrEmpty(FileName))
            {
                tbNewFileName.Text = FileName;
            }
           
            rdbOverlapSource.Checked = true;
        }
         
        /// <summary>
        /// Decodes a launch string into a ConfigInfo and copies its login, cookie, storage and
        /// operation fields into the caller's info. It returns an ERRORCODES value:
        /// OPERATION_SUCCESSED, SYSTEM_ERROR when deserialisation yields null, or OTHER_ERROR when
        /// deserialisation fails or any step inside the try throws. The full ConfigInfo is also
        /// stored in Globals.ThisAddIn.info as a side effect.
        /// </summary>
        public int GetSecondaryInfo(string secondaryInfo, ref BranetecInfo info, ref string errMsg)
        {
            string jsonStr = secondaryInfo.Replace("dsoffice://", ""); // the launch scheme ForOfficeDoc writes (see RibbonMain.GetSecondaryInfo)

            // Only one trailing slash is removed, so the rest of the string must be the Base64
            // text itself. For example, "abc=/" becomes "abc=".
            if (jsonStr.EndsWith("/"))
            {
                jsonStr = jsonStr.Substring(0, jsonStr.Length - 1);
            }

            // The Base64 decoding and the UTF-8 conversion run before the try block. A string that
            // is not valid Base64 therefore throws to the caller instead of producing an error
            // code.
            byte[] raw = Convert.FromBase64String(jsonStr);
            string jiemi = Encoding.GetEncoding("UTF-8").GetString(raw);

            int result = (int)SolroRa.ErrorsCenter.ERRORCODES.OPERATION_SUCCESSED;
            object deserializeObj = null;

            try
            {
                // A non-zero return from SerializeUtils.Serialize means the text could not be
                // turned into a ConfigInfo. The thrown exception is caught below, where it is
                // logged and the result becomes OTHER_ERROR.
                if (SerializeUtils.Serialize(jiemi.Trim(), typeof(SolroRa.BraneTec.Entities.ConfigInfo), ref deserializeObj, ref errMsg) != 0)
                {
                    result = (int)SolroRa.ErrorsCenter.ERRORCODES.OTHER_ERROR;
                    throw new Exception("序列化ResourceList信息出错: " + errMsg);
                }

                if (deserializeObj != null)
                {
                    Globals.ThisAddIn.info = (SolroRa.BraneTec.Entities.ConfigInfo)deserializeObj;

                    info.allowsum = Globals.ThisAddIn.info.logininfo.allowsum;
                    info.nowsum = Globals.ThisAddIn.info.logininfo.nowsum;
                    string macAddr = CloudLoginForm.GetMacAddressByNetworkInformation();
                    // msc_match is reset to false first, so a previous match never carries over.
                    // It becomes true only when this machine's MAC string exactly equals one entry
                    // in maclist.
                    Globals.ThisAddIn.msc_match = false;

                    foreach (string mac in Globals.ThisAddIn.info.logininfo.maclist)
                    {
                        if (mac.Equals(macAddr))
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
                   
                    // paper_id_char is copied only for papers. For other types, the caller's
                    // existing value stays in place.
                    if (info.ResourceType == "paper")
                    {
                        info.paper_id_char = Globals.ThisAddIn.info.opInfo.paper_id_char;
                    }

                    // The name keeps everything before the last dot. For example, "unit.v2.pptx"
                    // gives "unit.v2". A file name without a dot leaves ResourceName unchanged.
                    if (!string.IsNullOrEmpty(Globals.ThisAddIn.info.ossConfig.filename) && Globals.ThisAddIn.info.ossConfig.filename.IndexOf(".") != -1)
                    {
                        info.ResourceName = Globals.ThisAddIn.info.ossConfig.filename.Substring(0, Globals.ThisAddIn.info.ossConfig.filename.LastIndexOf("."));
                    }
                
                    //20160612
                    info.UseAliyun = string.Compare(Globals.ThisAddIn.info.ossConfig.cloudupload, "true", StringComparison.OrdinalIgnoreCase) == 0;

                    //20200605
                    info.IcometUrl = Globals.ThisAddIn.info.opInfo.icomet_url;
                    // The comet connection starts only when the operation info carries a non-empty
                    // URL.
                    info.AddResCode = Globals.ThisAddIn.info.opInfo.addResCode;
                    if (!string.IsNullOrEmpty(info.IcometUrl))
                    {
                        Globals.ThisAddIn.StartComet(info.IcometUrl);
                    }
                }
                else
                {
                    // A successful deserialisation that yields no object still fails, but without
                    // the exception path, so nothing is logged.
                    result = (int)SolroRa.ErrorsCenter.ERRORCODES.SYSTEM_ERROR;
                }

            }
            catch (Exception ex)
            {
                // Every exception inside the try, including the deliberate one above, is logged
                // and reduced to OTHER_ERROR. None of them reach the caller.
                Utillity.InfoLog.write("二次备课信息获取失败：" + ex.Message, true);
                result = (int)SolroRa.ErrorsCenter.ERRORCODES.OTHER_ERROR;
            }
            return result;
        }

        /// <summary>
        /// Adds a custom XML part to PowerPoint's active presentation by passing every argument
        /// through unchanged to CustomXMLPartOperation.AddXMLPart. PptApplication must have an open
        /// presentation when the delegate is invoked.
        /// </summary>
        private void ProcUpdatePptCustomPart(string key, string empty, string mark, string markValue, EnumAddXmlPartNodeType nodeType, EnumAddXmlPartNodeWhenXpathNotExist nodeWhenXpathNotExist, EnumAddXmlPartNodeWhenKeyExist keyExist)
        {
            SolroRa.BraneTec.utils.CustomXMLPartOperation.AddXMLPart(Globals.ThisAddIn.PptApplication.ActivePresentation, key, empty, mark, markValue, nodeType, nodeWhenXpathNotExist, keyExist);
        }

        /// <summary>
        /// The Word counterpart of ProcUpdatePptCustomPart: it writes the custom XML part into the
        /// active Word document with the same arguments.
        /// </summary>
        private void ProcUpdateDocCustomPart(string key, string empty, string mark, string markValue, EnumAddXmlPartNodeType nodeType, EnumAddXmlPartNodeWhenXpathNotExist nodeWhenXpathNotExist, EnumAddXmlPartNodeWhenKeyExist keyExist)
        {

            SolroRa.BraneTec.utils.CustomXMLPartOperation.AddXMLPart(Globals.ThisAddIn.WordApplication.ActiveDocument, key, empty, mark, markValue, nodeType, nodeWhenXpathNotExist, keyExist);
        }

        /// <summary>
        /// A static variant of GetSecondaryInfo that expects a different prefix. It writes straight
        /// into Globals.ThisAddIn._info, which must already exist, and reports only true or false.
        /// Unlike GetSecondaryInfo, it copies no paper_id_char, IcometUrl or AddResCode and starts
        /// no comet connection.
        /// </summary>
        public static bool BraneTecMsg(string branetecInfo)
        {
            string jsonStr = branetecInfo.Replace("welnezo://", "");

            if (jsonStr.EndsWith("/"))
            {
                jsonStr = jsonStr.Substring(0, jsonStr.Length - 1);
            }

            // As in GetSecondaryInfo, invalid Base64 throws here, before the try block, so the
            // caller sees the exception rather than false.
            byte[] raw = Convert.FromBase64String(jsonStr);
            string jiemi = Encoding.GetEncoding("UTF-8").GetString(raw);

            object deserializeObj = null;
            string errMsg = string.Empty;
            try
            {
                if (SerializeUtils.Serialize(jiemi.Trim(),
                   typeof(SolroRa.BraneTec.Entities.ConfigInfo),
                   ref deserializeObj, ref errMsg) != 0)
                {
                    throw new Exception("序列化ResourceList信息出错: " + errMsg);
                }

                Globals.ThisAddIn.info = (SolroRa.BraneTec.Entities.ConfigInfo)deserializeObj;

              
                // The login counts, MAC match and cookie fields follow the same mapping as
                // GetSecondaryInfo, but they target the shared _info object.
                Globals.ThisAddIn._info.allowsum = Globals.ThisAddIn.info.logininfo.allowsum;
                Globals.ThisAddIn._info.nowsum = Globals.ThisAddIn.info.logininfo.nowsum;
                var macAddr = CloudLoginForm.GetMacAddressByNetworkInformation();
                Globals.ThisAddIn.msc_match = false;
                foreach (var mac in Globals.ThisAddIn.info.logininfo.maclist)
                {
                    if (mac.Equals(macAddr))
                    {
                        Globals.ThisAddIn.msc_match = true;
                        break;
                    }
                }

                Globals.ThisAddIn._info.PersonId = Globals.ThisAddIn.info.cookie.person_id;
                Globals.ThisAddIn._info.PersonName = Globals.ThisAddIn.info.cookie.person_name;
                Globals.ThisAddIn._info.IdentityId = Globals.ThisAddIn.info.cookie.identity_id;
                Globals.ThisAddIn._info.Token = Globals.ThisAddIn.info.cookie.token;
                Globals.ThisAddIn._info.Ip = Globals.ThisAddIn.info.cookie.server;
                Globals.ThisAddIn._info.OssPath = Globals.ThisAddIn.info.ossConfig.osspath;
                Globals.ThisAddIn._info.FileId = Globals.ThisAddIn.info.ossConfig.file_id;
                Globals.ThisAddIn._info.OwnerId = Globals.ThisAddIn.info.opInfo.ownerid;
                Globals.ThisAddIn._info.ResourceId = Globals.ThisAddIn.info.opInfo.resourceid.ToString();
                Globals.ThisAddIn._info.ResourceType = Globals.ThisAddIn.info.opInfo.resourcetype;
                // The same last-dot rule applies: "test.docx" becomes "test", and a name without a
                // dot keeps the previous ResourceName.
                if (!string.IsNullOrEmpty(Globals.ThisAddIn.info.ossConfig.filename) && Globals.ThisAddIn.info.ossConfig.filename.IndexOf(".") != -1)
                {
                    Globals.ThisAddIn._info.ResourceName = Globals.ThisAddIn.info.ossConfig.filename.Substring(0, Globals.ThisAddIn.info.ossConfig.filename.LastIndexOf("."));
                }
               
                //20160612
                Globals.ThisAddIn._info.UseAliyun = string.Compare(Globals.ThisAddIn.info.ossConfig.cloudupload, "true", StringComparison.OrdinalIgnoreCase) == 0;


                return true;
            }
            catch (Exception ex)
            {
                InfoLog.write("二次备课信息获取失败：" + ex.Message, true);
                return false;
            }
        }

        /// <summary>
        /// Fills TypeFlow with one flat radio button per lesson-preparation category from
        /// Get_BeiKeMsg and checks the first one. A null result or a null list leaves TypeFlow as
        /// it was. bk_list keeps the fetched list for radioButton1_CheckedChanged.
        /// </summary>
        private void AddBeiKeTypeToForm()
        {
            bk_list = Interface.GetWebMessage.Get_BeiKeMsg("1");     //备课类型
            if (bk_list != null)
            {
                if (bk_list.list != null)
                {
                    this.TypeFlow.Controls.Clear();
                    bool isIn = true;
                    foreach (Interface.BeiKeMsg _type in bk_list.list)
                    {
                        System.Windows.Forms.RadioButton rdb = new System.Windows.Forms.RadioButton();
                        rdb.FlatStyle = FlatStyle.Flat;
                        rdb.Text = _type.type_name;
                        rdb.Width = 160;
                        rdb.Height = 25;
                        // ss is a rough text width: font size times character count for pixel
                        // fonts, and twice that for point fonts. Other units keep ss at 0, so
                        // their text is never shortened. For example, a 9-point font and 10
                        // characters give 9 × 10 × 2 = 180, which exceeds 160, so the label
                        // becomes the first 7 characters plus "...".
                        int ss = 0;
                        switch (rdb.Font.Unit)
                        {
                            case GraphicsUnit.Pixel:
                                ss = (int)rdb.Font.Size * rdb.Text.Length;
                                break;
                            case GraphicsUnit.Point:
                                ss = (int)rdb.Font.Size * rdb.Text.Length * 2;
                                break;
                            case GraphicsUnit.Inch:
                                break;
                            default:
                                break;
                        }
                        if (ss > rdb.Width)
                        {
                            rdb.Text = _type.type_name.Substring(0, 7) + "...";
                        }
                        // Tag holds the category object so the handler can find it even when the
                        // visible text has been shortened.
                        rdb.Tag = _type;
                        // The handler is attached before the first button is checked, so checking
                        // it below sets current_bk straight away.
                        rdb.CheckedChanged += new EventHandler(this.radioButton1_CheckedChanged);
                        this.TypeFlow.Controls.Add(rdb);

                        // The button is checked after it is added to TypeFlow, so the later
                        // buttons start unchecked and the first category is the default.
                        if (isIn)
                        {
                            rdb.Checked = true;
                            isIn = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Finds the selected category by the button's Tag or by matching the button text, so a
        /// name shortened with "..." still finds its category.
        /// </summary>
        private void radioButton1_CheckedChanged(object sender, EventArgs e)
        {
            System.Windows.Forms.RadioButton rdb2 = (System.Windows.Forms.RadioButton)sender;

            // Unchecking a radio button raises the same event, so only the button that became
            // checked updates current_bk. bk_list must already be filled by AddBeiKeTypeToForm.
            if (rdb2.Checked)
            {
                foreach (Interface.BeiKeMsg _type in bk_list.list)
                {
                    if (object.Equals(rdb2.Tag, _type) || rdb2.Text == _type.type_name)
                    {
                        this.current_bk = _type;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the paper-category buttons from Get_ShuJuanType in the same way as
        /// AddBeiKeTypeToForm, storing the list in sj_list. These buttons report changes to
        /// radioButton2_CheckedChanged instead.
        /// </summary>
        private void AddShiJuanTypeToForm()
        {
            sj_list = Interface.GetWebMessage.Get_ShuJuanType("1");
            if (sj_list != null)
            {
                if (sj_list.list != null)
                {
                    bool isIn = true;
                    this.TypeFlow.Controls.Clear();
                    foreach (Interface.ShiJuanType _type in sj_list.list)
                    {
                        System.Windows.Forms.RadioButton rdb = new System.Windows.Forms.RadioButton();
                        rdb.FlatStyle = FlatStyle.Flat;
                        rdb.CheckedChanged += new EventHandler(this.radioButton2_CheckedChanged);
                        rdb.Text = _type.type_name;
                        rdb.Width = 160;
                        rdb.Height = 25;
                        // Uses the same width estimate as AddBeiKeTypeToForm. For example, a
                        // 12-pixel font with 14 characters gives 168, which exceeds 160, so the
                        // label is shortened to 7 characters plus "...".
                        int ss = 0;
                        switch (rdb.Font.Unit)
                        {
                            case GraphicsUnit.Pixel:
                                ss = (int)rdb.Font.Size * rdb.Text.Length;
                                break;
                            case GraphicsUnit.Point:
                                ss = (int)rdb.Font.Size * rdb.Text.Length * 2;
                                break;
                            case GraphicsUnit.Inch:
                                break;
                            default:
                                break;
                        }
                        if (ss > rdb.Width)
                        {
                            rdb.Text = _type.type_name.Substring(0, 7) + "...";
                        }
                        rdb.Tag = _type;
                        this.TypeFlow.Controls.Add(rdb);
                        if (isIn)
                        {
                            rdb.Checked = true;
                            isIn = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills TypeFlow with one radio button per application type for the scheme in
        /// Globals.ThisAddIn.config._currentScheme, and checks the first. No CheckedChanged handler
        /// is attached. A null fetch result throws inside the try, and the empty catch swallows it,
        /// so TypeFlow then keeps its previous buttons.
        /// </summary>
        private void AddResourceTypeToForm(FlowLayoutPanel panel)
        {
            try
            {
                this._AppType = Interface.GetWebMessage.UsType(Globals.ThisAddIn.config._currentScheme.SchemeId);
                if (this._AppType == null) { throw new Exception("获取应用类型出错！"); }
                if (_AppType != null)
                {
                    if (_AppType.list != null)
                    {
                        bool isIn = true;
                        this.TypeFlow.Controls.Clear();
                        foreach (Interface.UsingType type in _AppType.list)
                        {
                            System.Windows.Forms.RadioButton rdb = new System.Windows.Forms.RadioButton();
                            rdb.FlatStyle = FlatStyle.Flat;
                            rdb.Text = type.app_type_name;
                            rdb.Width = 160;
                            rdb.Height = 25;

                            // Uses the same pixel and point width estimate as the other type
                            // lists. Labels longer than 160 by that measure are cut to 7
                            // characters plus "...".
                            int ss = 0;
                            switch (rdb.Font.Unit)
                            {
                                case GraphicsUnit.Pixel:
                                    ss = (int)rdb.Font.Size * rdb.Text.Length;
                                    break;
                                case GraphicsUnit.Point:
                                    ss = (int)rdb.Font.Size * rdb.Text.Length * 2;
                                    break;
                                case GraphicsUnit.Inch:
                                    break;
                                default:
                                    break;
                            }
                            if (ss > rdb.Width)
                            {
                                rdb.Text = type.app_type_name.Substring(0, 7) + "...";
                            }
                            rdb.Tag = type;
                            this.TypeFlow.Controls.Add(rdb);
                            if (isIn)
                            {
                                rdb.Checked = true;
                                isIn = false;
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Does the same as the overload above, but reads the scheme id from the static
        /// ThisAddIn._currentScheme. A failed or null fetch is swallowed in the same way, leaving
        /// TypeFlow unchanged.
        /// </summary>
        private void AddResourceTypeToForm()
        {
            try
            {
                this._AppType = Interface.GetWebMessage.UsType(ThisAddIn._currentScheme.SchemeId);
                if (this._AppType == null) { throw new Exception("获取应用类型出错！"); }
                if (_AppType != null)
                {
                    if (_AppType.list != null)
                    {
                        bool isIn = true;
                        this.TypeFlow.Controls.Clear();
                        foreach (Interface.UsingType type in _AppType.list)
                        {
                            System.Windows.Forms.RadioButton rdb = new System.Windows.Forms.RadioButton();
                            rdb.FlatStyle = FlatStyle.Flat;
                            rdb.Text = type.app_type_name;
                            rdb.Width = 160;
                            rdb.Height = 25;

                            // The width check matches the other lists. For example, a 10-point
                            // font with 9 characters gives 10 × 9 × 2 = 180, so the label is
                            // shortened.
                            int ss = 0;
                            switch (rdb.Font.Unit)
                            {
                                case GraphicsUnit.Pixel:
                                    ss = (int)rdb.Font.Size * rdb.Text.Length;
                                    break;
                                case GraphicsUnit.Point:
                                    ss = (int)rdb.Font.Size * rdb.Text.Length * 2;
                                    break;
                                case GraphicsUnit.Inch:
                                    break;
                                default:
                                    break;
                            }
                            if (ss > rdb.Width)
                            {
                                rdb.Text = type.app_type_name.Substring(0, 7) + "...";
                            }
                            rdb.Tag = type;
                            this.TypeFlow.Controls.Add(rdb);
                            if (isIn)
                            {
                                rdb.Checked = true;
                                isIn = false;
                            }
                        }

                    }
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
