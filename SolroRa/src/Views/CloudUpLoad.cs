using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Utillity;

namespace SolroRa.Views
{
    public partial class CloudUpLoad : Form
    {
        public delegate void ChangeProgressBar(int maxValue, int value);
        /// <summary>Upload progress, called by PelleRiaSDK and HttpUploadFile (from any thread).</summary>
        public ChangeProgressBar changeProgressBar;
        /// <summary>True after a successful upload.</summary>
        public bool SuccededUpload;
        /// <summary>True when the document was opened from the cloud for editing (a save of a new version).</summary>
        public bool _isSecondaryEdit;

        private readonly bool _isPaper;
        private List<Scheme> _schemes = new List<Scheme>();
        private CalteDex _node;

        public CloudUpLoad(string subjectName, bool isPaper)
        {
            InitializeComponent();
            _isPaper = isPaper;
            Text = (isPaper ? "上传试卷 - " : "上传备课 - ") + subjectName;
            labelName.Text = isPaper ? "试卷名称：" : "课件名称：";
            changeProgressBar = SetProgress;
            _isSecondaryEdit = Globals.ThisAddIn._info != null && Globals.ThisAddIn._info.ResourceType == (isPaper ? "paper" : "beike")
                && !string.IsNullOrEmpty(Globals.ThisAddIn._info.OwnerId) && Globals.ThisAddIn._info.OwnerId == Globals.ThisAddIn._info.PersonId;
        }

        /// <summary>Reads the web launch info (see UnionedCloudUploadForm.BraneTecMsg).</summary>
        public static bool BraneTecMsg(string branetecInfo)
        {
            return UnionedCloudUploadForm.BraneTecMsg(branetecInfo);
        }

        private void SetProgress(int maxValue, int value)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new ChangeProgressBar(SetProgress), maxValue, value);
                return;
            }
            progressBar1.Maximum = Math.Max(1, maxValue);
            progressBar1.Value = Math.Max(0, Math.Min(progressBar1.Maximum, value));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                textBoxName.Text = Path.GetFileNameWithoutExtension(Globals.ThisAddIn.Owner == 0
                    ? Globals.ThisAddIn.WordApplication.ActiveDocument.Name : Globals.ThisAddIn.PptApplication.ActivePresentation.Name);
                _schemes = Globals.ThisAddIn.dataInterface.GetSchemes(ThisAddIn._currentSubject, _isPaper ? "3" : "4", "1") ?? new List<Scheme>();
            }
            catch (Exception ex)
            {
                InfoLog.write("上传窗口初始化出错：" + ex.Message, true);
            }
            foreach (Scheme s in _schemes) comboBoxScheme.Items.Add(s.SchemeName);
            if (comboBoxScheme.Items.Count > 0) comboBoxScheme.SelectedIndex = 0;
        }

        private Scheme CurrentScheme
        {
            get { return comboBoxScheme.SelectedIndex >= 0 && comboBoxScheme.SelectedIndex < _schemes.Count ? _schemes[comboBoxScheme.SelectedIndex] : null; }
        }

        private void comboBoxScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            _node = null;
            if (CurrentScheme != null) LibraryPaneBase.AddNodes(treeView1.Nodes, Globals.ThisAddIn.dataInterface.GetStructures(CurrentScheme, null));
        }

        private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            CalteDex c = e.Node.Tag as CalteDex;
            if (c != null && e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null && CurrentScheme != null)
                LibraryPaneBase.AddNodes(e.Node.Nodes, Globals.ThisAddIn.dataInterface.GetStructures(CurrentScheme, c.ID));
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            _node = e.Node.Tag as CalteDex;
            string path = string.Empty;
            for (TreeNode n = e.Node; n != null; n = n.Parent) path += ((CalteDex)n.Tag).ID + ",";
            ThisAddIn._selectTreeNodePath = path;
        }

        private void buttonUpload_Click(object sender, EventArgs e)
        {
            if (CurrentScheme == null) { MessageBox.Show("请选择版本！", "上传提示"); return; }
            if (_node == null) { MessageBox.Show("请选择章节目录！", "上传提示"); return; }
            string title = textBoxName.Text.Trim();
            if (title.Length == 0) { MessageBox.Show("请在“" + labelName.Text.TrimEnd('：') + "”中输入名称！", "上传提示"); return; }
            ThisAddIn._currentScheme = CurrentScheme;
            buttonUpload.Enabled = false;
            Cursor = Cursors.WaitCursor;
            try
            {
                string err = string.Empty;
                SuccededUpload = Upload(title, ref err);
                if (SuccededUpload)
                {
                    Close();
                    return;
                }
                MessageBox.Show("错误代码SC016：上传失败！" + err, "上传提示");
            }
            finally
            {
                buttonUpload.Enabled = true;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>Saves a copy of the active document, uploads it (OSS when the server gave an access id, else plain HTTP) and registers it.</summary>
        private bool Upload(string title, ref string err)
        {
            string fileId = Guid.NewGuid().ToString().ToUpper();
            bool word = Globals.ThisAddIn.Owner == 0;
            string ext = word ? "docx" : "pptx";
            string tmp = Path.Combine(Path.GetTempPath(), fileId + "." + ext);
            try
            {
                if (string.IsNullOrEmpty(Globals.ThisAddIn.ResourcePath) && GetWebMessageEx.GetOssInfo(Globals.ThisAddIn.ossClient.OssInfoURL, GetWebMessage.Cookiemsg,
                    ref Globals.ThisAddIn.Policy, ref Globals.ThisAddIn.BucketName, ref Globals.ThisAddIn.OssAccessId, ref Globals.ThisAddIn.QuesParsedPath,
                    ref Globals.ThisAddIn.QuestPngPath, ref Globals.ThisAddIn.QuesPrimitivePath, ref Globals.ThisAddIn.ResourcePath, ref err) != 0)
                {
                    err = "错误代码DL003：获取服务器上传配置信息出错。" + err;
                    return false;
                }
                if (word)
                {
                    object path = tmp, format = Microsoft.Office.Interop.Word.WdSaveFormat.wdFormatDocumentDefault, missing = System.Reflection.Missing.Value;
                    Globals.ThisAddIn.WordApplication.ActiveDocument.SaveAs(ref path, ref format, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                        ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                }
                else
                {
                    Globals.ThisAddIn.PptApplication.ActivePresentation.SaveCopyAs(tmp, Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                }
                string target = Globals.ThisAddIn.ResourcePath + "/" + fileId.Substring(0, 2) + "/" + fileId + "." + ext;
                bool uploaded = Globals.ThisAddIn.UseAliyunOss && !string.IsNullOrEmpty(Globals.ThisAddIn.ossClient.OSSAccessKeyId)
                    ? Globals.ThisAddIn.ossClient.uploadFile(tmp, target, this, ref err)
                    : Globals.ThisAddIn.httpUploadClient.Upload_Request2(tmp, target, this) == 1;
                if (!uploaded) return false;
                string url = RibbonMain.protocol + ThisAddIn.GlobalIP + (_isPaper
                    ? "/evredor_yy/ypt/papers/saveUploadPaperData?file_id=" + fileId + "&structure_ids=" + _node.ID + "&scheme_id=" + CurrentScheme.SchemeId
                      + "&subject_id=" + ThisAddIn._currentSubject.SubjectId + "&paper_app_type=0&paper_app_type_name=&share_type=0&share_ids=&group_id=2&paper_type=2"
                    : "/evredor_yy/ypt/uploadres/oss_upload_resource?file_id=" + fileId + "&media_type=2&structure_ids=" + _node.ID + "&scheme_id=" + CurrentScheme.SchemeId
                      + "&subject_id=" + ThisAddIn._currentSubject.SubjectId + "&share_type=0&share_ids=&checkboxids=&res_type=2&bk_type=0&bk_type_name=&group_id=2");
                string result = string.Empty;
                if (UpLoadFile.Upload(url, tmp, ref err, ref result, "file_name=" + Uri.EscapeDataString(title + "." + ext), true, GetWebMessage.Cookiemsg) != 0)
                    return false;
                UpLoadFile.PostSelectMsg(_node.ID, _node.ParentID == null || _node.ParentID == "0" ? "1" : "0");
                SetProgress(100, 100);
                return true;
            }
            catch (Exception ex)
            {
                err = ex.Message;
                InfoLog.write("上传出错：" + ex.Message, true);
                return false;
            }
            finally
            {
                try { if (File.Exists(tmp)) File.Delete(tmp); } catch (IOException) { }
            }
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
