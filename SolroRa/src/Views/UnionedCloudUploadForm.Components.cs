using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Utillity;

namespace SolroRa.Views
{
    public partial class UnionedCloudUploadForm
    {
        /// <summary>Control states passed to InitControls/UpdateProgress: INIT resets the bars, NORMAL gives the controls back.</summary>
        private static class STATE
        {
            public const int INIT = 0;
            public const int NORMAL = 1;
        }

        /// <summary>The "dsoffice://" launch info read from the document's /MiveTix part.</summary>
        private string _secondaryInfo = string.Empty;
        /// <summary>The "mark" attribute of the document's /MiveTix part ("upload" once uploaded).</summary>
        private string mark = string.Empty;
        /// <summary>True when the upload is a new version of a document opened from the cloud.</summary>
        private bool is_BraneTec;

        /// <summary>Keeps the chosen paper type (matched by the radio's Tag or by its text, so a shortened name still finds its type).</summary>
        private void radioButton2_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rdb = (RadioButton)sender;
            if (!rdb.Checked || sj_list == null || sj_list.list == null) return;
            foreach (ShiJuanType type in sj_list.list)
            {
                if (object.Equals(rdb.Tag, type) || rdb.Text == type.type_name)
                {
                    current_sj = type;
                    break;
                }
            }
        }

        /// <summary>Starts loading the lists of a lesson, paper or resource upload: OSS info, editions, chapters, shares, types.</summary>
        private void UpLoad_Load(object sender, EventArgs e)
        {
            dictCheckBoxs = new Dictionary<string, CheckBox>();
            dictRadioButtons = new Dictionary<string, RadioButton>();
            _useMultiThreadOssUpload = Globals.ThisAddIn.UseAliyunOss;
            if (string.IsNullOrEmpty(textBox2.Text))
            {
                textBox2.Text = CurrentDocumentTitle();
            }
            if (ThisAddIn.lstSchemes != null)
            {
                ThisAddIn.lstSchemes.Clear();
            }
            Application.DoEvents();
            BeiKe();
        }

        private static string CurrentDocumentTitle()
        {
            try
            {
                string name = Globals.ThisAddIn.Owner == 0 ? Globals.ThisAddIn.WordApplication.ActiveDocument.Name : Globals.ThisAddIn.PptApplication.ActivePresentation.Name;
                return System.IO.Path.GetFileNameWithoutExtension(name);
            }
            catch (Exception)
            {
                return string.Empty;
            }
        }

        /// <summary>Fetches the OSS settings once (all empty), then the editions.</summary>
        private int ProcGetOssInfo()
        {
            string errMsg = string.Empty;
            if (string.IsNullOrEmpty(Globals.ThisAddIn.Policy) && string.IsNullOrEmpty(Globals.ThisAddIn.BucketName)
                && string.IsNullOrEmpty(Globals.ThisAddIn.OssAccessId) && string.IsNullOrEmpty(Globals.ThisAddIn.ResourcePath))
            {
                if (GetWebMessageEx.GetOssInfo(Globals.ThisAddIn.ossClient.OssInfoURL, GetWebMessage.Cookiemsg, ref Globals.ThisAddIn.Policy,
                    ref Globals.ThisAddIn.BucketName, ref Globals.ThisAddIn.OssAccessId, ref Globals.ThisAddIn.QuesParsedPath,
                    ref Globals.ThisAddIn.QuestPngPath, ref Globals.ThisAddIn.QuesPrimitivePath, ref Globals.ThisAddIn.ResourcePath, ref errMsg) != 0)
                {
                    MessageBox.Show("错误代码DL003：获取服务器上传配置信息出错，详细信息请参见日志！", "上传提示");
                    InfoLog.write("获取服务器路径、阿里云存储信息出错！" + errMsg, true);
                    return -1;
                }
            }
            if (_GetSchemes != null) BeginInvoke(_GetSchemes);
            return 0;
        }

        /// <summary>Fills the edition list for the current subject (the last used edition preselected), then the chapters.</summary>
        private int ProcGetSchemes()
        {
            ThisAddIn.lstSchemes = Globals.ThisAddIn.dataInterface.GetSchemes(ThisAddIn._currentSubject, string.IsNullOrEmpty(type_id) ? "1" : type_id, "1");
            dsComboBox1.SelectedIndexChanged -= comboBox1_SelectedIndexChanged;
            dsComboBox1.Items.Clear();
            if (ThisAddIn.lstSchemes != null && ThisAddIn.lstSchemes.Count > 0)
            {
                int selected = 0;
                for (int i = 0; i < ThisAddIn.lstSchemes.Count; i++)
                {
                    if (ThisAddIn.lastLogin != null && ThisAddIn.lastLogin.xdkm_list != null && ThisAddIn.lastLogin.xdkm_list.Length > 4
                        && ThisAddIn.lastLogin.xdkm_list[4] == ThisAddIn.lstSchemes[i].SchemeId)
                    {
                        selected = i;
                    }
                    dsComboBox1.Items.Add(ThisAddIn.lstSchemes[i].SchemeName);
                }
                dsComboBox1.SelectedIndex = selected;
                ThisAddIn._currentScheme = ThisAddIn.lstSchemes[selected];
            }
            else
            {
                InfoLog.write("上传：当前学科没有版本信息", true);
            }
            dsComboBox1.SelectedIndexChanged += comboBox1_SelectedIndexChanged;
            if (_GetStructures != null) _GetStructures.Invoke(true);
            return 0;
        }

        /// <summary>Fills the chapter tree of the current edition (top level, then the first node's children); chains on to the shares when asked.</summary>
        private int ProcGetStructures(bool getNext = false)
        {
            if (calteDex != null) calteDex.Clear();
            if (ThisAddIn._currentScheme != null)
            {
                calteDex = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, null);
                InitTreeView(dsTreeView1, calteDex, true);
                if (calteDex != null && calteDex.Count > 0)
                {
                    calteDex = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, calteDex[0].ID);
                    InitTreeView(dsTreeView1, calteDex, true);
                }
            }
            if (getNext)
            {
                if (ThisAddIn.lastLogin != null) LastLoginTreeNode();
                if (_GetShares != null) BeginInvoke(_GetShares);
            }
            return 0;
        }

        /// <summary>Shows the share ranges the user may choose, then the type choices.</summary>
        private int ProcGetShares()
        {
            string errMsg = string.Empty;
            try
            {
                lstshareRange.Clear();
                AddShareRangeInfo(ThisAddIn.GlobalIP, ThisAddIn._currentSubject.SubjectId, CloudLoginForm.cookie.Person_id, CloudLoginForm.cookie.Identity,
                    ref lstshareRange, ref errMsg, "evredor_yy/ypt/multiCheck/canShare");
                AddShareRangeInfoToControl(lstshareRange, shareRangePanel, ref errMsg);
            }
            catch (Exception ex)
            {
                InfoLog.write("获取共享范围出错：" + ex.Message, true);
            }
            if (_GetAppTypes != null) BeginInvoke(_GetAppTypes);
            return 0;
        }

        /// <summary>Fills the type choices: application types for a resource, lesson types, or paper types.</summary>
        private int ProcGetAppTypes()
        {
            try
            {
                switch (type_id)
                {
                    case "3": AddShiJuanTypeToForm(); break;
                    case "4": AddBeiKeTypeToForm(); break;
                    default: AddResourceTypeToForm(); break;
                }
                if (TypeFlow.Controls.Count > 0) ProcSetSelectIndex(_SelectedIndex);
            }
            catch (Exception ex)
            {
                InfoLog.write("获取类型出错：" + ex.Message, true);
            }
            return 0;
        }

        /// <summary>Checks the nIndex-th type choice (the first when out of range).</summary>
        private void ProcSetSelectIndex(int nIndex)
        {
            if (TypeFlow.Controls.Count == 0) return;
            if (nIndex < 0 || nIndex >= TypeFlow.Controls.Count) nIndex = 0;
            _SelectedIndex = nIndex;
            RadioButton rdb = TypeFlow.Controls[nIndex] as RadioButton;
            if (rdb != null) rdb.Checked = true;
        }

        /// <summary>Depth-first search for the loaded node whose CalteDex id is parentId (null when the tree has none).</summary>
        private TreeNode FindParentTreeNode(TreeView tv, string parentId)
        {
            if (tv == null || string.IsNullOrEmpty(parentId)) return null;
            foreach (TreeNode node in tv.Nodes)
            {
                TreeNode found = FindParentTreeNode(node, parentId);
                if (found != null) return found;
            }
            return null;
        }

        private TreeNode FindParentTreeNode(TreeNode node, string parentId)
        {
            CalteDex dex = node.Tag as CalteDex;
            if (dex != null && string.Compare(dex.ID, parentId, true) == 0) return node;
            foreach (TreeNode child in node.Nodes)
            {
                TreeNode found = FindParentTreeNode(child, parentId);
                if (found != null) return found;
            }
            return null;
        }

        private static Label NewLabel(string text, int x, int y)
        {
            return new Label { Text = text, Location = new Point(x, y), AutoSize = true };
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.SuspendLayout();

            // upload kind
            this.panel1 = new Panel { Dock = DockStyle.Top, Height = 58 };
            this.label14 = NewLabel("上传类型：", 10, 25);
            this.groupBox3 = new GroupBox { Location = new Point(80, 4), Size = new Size(390, 48) };
            this.rdbBeiKe = new RadioButton { Name = "rdbBeiKe", Text = "备课", AutoSize = true, Size = new Size(70, 24), Location = new Point(5, 18) };
            this.rdbPaper = new RadioButton { Name = "rdbPaper", Text = "试卷", AutoSize = true, Size = new Size(70, 24), Location = new Point(80, 18) };
            this.rdbResource = new RadioButton { Name = "rdbResource", Text = "资源", AutoSize = true, Size = new Size(70, 24), Location = new Point(155, 18) };
            this.rdbQuestion = new RadioButton { Name = "rdbQuestion", Text = "试题", AutoSize = true, Size = new Size(70, 24), Location = new Point(230, 18) };
            this.rdbCloudSave = new RadioButton { Name = "rdbCloudSave", Text = "云保存", AutoSize = true, Size = new Size(70, 24), Location = new Point(305, 18) };
            foreach (RadioButton r in new[] { rdbBeiKe, rdbPaper, rdbResource, rdbQuestion, rdbCloudSave })
            {
                r.CheckedChanged += this.rdbBeiKe_CheckedChanged;
                this.groupBox3.Controls.Add(r);
            }
            this.panel1.Controls.AddRange(new Control[] { this.label14, this.groupBox3 });

            // lesson, paper and resource upload
            this.pResourceUpload = new Panel { Dock = DockStyle.Fill, Visible = false };
            this.label13 = NewLabel("版本：", 10, 10);
            this.dsComboBox1 = new ComboBoxWithBorder { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(90, 6), Width = 370 };
            this.dsComboBox1.SelectedIndexChanged += this.comboBox1_SelectedIndexChanged;
            this.label11 = NewLabel("章节：", 10, 38);
            this.dsTreeView1 = new DSTreeView { CheckBoxes = true, HideSelection = false, Location = new Point(90, 36), Size = new Size(370, 220) };
            this.dsTreeView1.AfterExpand += this.treeView1_AfterExpand;
            this.dsTreeView1.AfterCheck += this.treeView1_AfterCheck;
            this.TypeLable = NewLabel("应用类型：", 10, 268);
            this.gpTypeFlow = new GroupBox { Location = new Point(90, 260), Size = new Size(370, 90) };
            this.TypeFlow = new DoubleBufferFlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            this.gpTypeFlow.Controls.Add(this.TypeFlow);
            this.label4 = NewLabel("共享范围：", 10, 363);
            this.gpShareRange = new GroupBox { Location = new Point(90, 355), Size = new Size(370, 90) };
            this.shareRangePanel = new DoubleBufferFlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true };
            this.gpShareRange.Controls.Add(this.shareRangePanel);
            this.panel2 = new Panel { Location = new Point(0, 450), Size = new Size(470, 150) };
            this.label6 = new Label { Name = "label6", Text = "资源名称：", Location = new Point(10, 12), AutoSize = true };
            this.textBox2 = new WaterTextBox { Location = new Point(90, 8), Size = new Size(357, 21) };
            this.textBox2.KeyPress += this.textBox2_KeyPress;
            this.textBox2.TextChanged += this.textBox2_TextChanged;
            this.label10 = new Label { Text = "上传进度：", Location = new Point(10, 48), AutoSize = true };
            this.progressBarUpload = new ProgressBar { Name = "progressBarUpload", Location = new Point(90, 44), Size = new Size(357, 18) };
            this.button3 = new Button { Text = "上传", Location = new Point(290, 80), Size = new Size(75, 27) };
            this.button3.Click += this.button1_Click;
            this.button4 = new Button { Text = "取消", Location = new Point(372, 80), Size = new Size(75, 27) };
            this.button4.Click += this.button2_Click;
            this.panel2.Controls.AddRange(new Control[] { this.label6, this.textBox2, this.label10, this.progressBarUpload, this.button3, this.button4 });
            this.pResourceUpload.Controls.AddRange(new Control[] { this.label13, this.dsComboBox1, this.label11, this.dsTreeView1, this.TypeLable, this.gpTypeFlow, this.label4, this.gpShareRange, this.panel2 });

            // question upload
            this.pQuestionUpload = new Panel { Dock = DockStyle.Fill, Visible = false };
            this.label2 = NewLabel("版本：", 10, 10);
            this.comboBox1 = new ComboBoxWithBorder { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(90, 6), Width = 370 };
            this.comboBox1.SelectedIndexChanged += this.comboBox1_SelectedIndexChangedUpload;
            this.label5 = NewLabel("章节：", 10, 38);
            this.treeView1 = new DSTreeView { CheckBoxes = true, HideSelection = false, Location = new Point(90, 36), Size = new Size(370, 200) };
            this.treeView1.AfterExpand += this.treeView1_AfterExpandUpload;
            this.treeView1.AfterCheck += this.treeView1_AfterCheckUpload;
            this.label1 = NewLabel("共享范围：", 10, 334);
            this.groupBox1 = new GroupBox { Location = new Point(90, 326), Size = new Size(370, 100) };
            this.cbQuestionUsage = new CheckBox { Text = "", Location = new Point(10, 299), AutoSize = true };
            this.cbQuestionUsage.CheckedChanged += this.cbQuestionUsage_CheckedChanged;
            this.labelPaperName = new Label { Text = "试卷名称：", Location = new Point(30, 300), AutoSize = true };
            this.tbPaperName = new WaterTextBox { Location = new Point(110, 296), Size = new Size(350, 21) };
            this.tbPaperName.KeyPress += this.tbPaperName_KeyPress;
            this.labelPaperType = new Label { Text = "试卷类型：", Location = new Point(30, 334), AutoSize = true, Visible = false };
            this.groupBox2 = new GroupBox { Location = new Point(110, 326), Size = new Size(350, 50), Visible = false };
            this.cbQuestionFrom = new CheckBox { Text = "", Location = new Point(10, 247), AutoSize = true };
            this.cbQuestionFrom.CheckedChanged += this.cbQuestionFrom_CheckedChanged;
            this.labelQuestionFrom = new Label { Text = "试题出处：", Location = new Point(30, 248), AutoSize = true };
            this.tbQuestionFrom = new WaterTextBox { Location = new Point(110, 244), Size = new Size(350, 21) };
            this.tbQuestionFrom.KeyPress += this.tbQuestionFrom_KeyPress;
            this.cbQuesUnique = new CheckBox { Text = "试题去重", Location = new Point(10, 270), AutoSize = true };
            this.cbQuesUnique.CheckedChanged += this.checkBox1_CheckedChanged;
            this.label7 = new Label { Text = "识别进度：", Location = new Point(10, 438), AutoSize = true };
            this.progressBarPercent = new ProgressBar { Name = "progressBarPercent", Location = new Point(90, 434), Size = new Size(370, 18) };
            this.label8 = new Label { Text = "上传进度：", Location = new Point(10, 464), AutoSize = true };
            this.progressBar1 = new ProgressBar { Name = "progressBar1", Location = new Point(90, 460), Size = new Size(370, 18) };
            this.button1 = new Button { Text = "上传", Location = new Point(303, 488), Size = new Size(75, 27) };
            this.button1.Click += this.button1_Click1;
            this.button2 = new Button { Text = "取消", Location = new Point(385, 488), Size = new Size(75, 27) };
            this.button2.Click += this.button2_Click1;
            this.pQuestionUpload.Controls.AddRange(new Control[] { this.label2, this.comboBox1, this.label5, this.treeView1, this.label1, this.groupBox1,
                this.cbQuestionUsage, this.labelPaperName, this.tbPaperName, this.labelPaperType, this.groupBox2, this.cbQuestionFrom, this.labelQuestionFrom,
                this.tbQuestionFrom, this.cbQuesUnique, this.label7, this.progressBarPercent, this.label8, this.progressBar1, this.button1, this.button2 });

            // cloud save of a document opened from the cloud
            this.pCloudSave = new Panel { Dock = DockStyle.Fill, Visible = false };
            this.groupBox4 = new GroupBox { Text = "保存方式", Location = new Point(10, 5), Size = new Size(450, 85) };
            this.rdbOverlapSource = new RadioButton { Text = "覆盖原文件", Checked = true, AutoSize = true, Location = new Point(10, 20) };
            this.rdbOverlapSource.CheckedChanged += this.rdbOverlapSource_CheckedChanged;
            this.rdbSaveNew = new RadioButton { Text = "另存为新文件：", AutoSize = true, Location = new Point(10, 50) };
            this.rdbSaveNew.CheckedChanged += this.rdbSaveNew_CheckedChanged;
            this.tbNewFileName = new WaterTextBox { Location = new Point(130, 48), Size = new Size(305, 21), Enabled = false };
            this.tbNewFileName.TextChanged += this.tbNewFileName_TextChanged;
            this.groupBox4.Controls.AddRange(new Control[] { this.rdbOverlapSource, this.rdbSaveNew, this.tbNewFileName });
            this.btnUpload = new Button { Text = "保存", Location = new Point(303, 100), Size = new Size(75, 27) };
            this.btnUpload.Click += this.btnUpload_Click;
            this.btnCancel = new Button { Text = "取消", Location = new Point(385, 100), Size = new Size(75, 27) };
            this.btnCancel.Click += this.btnCancel_Click;
            this.pCloudSave.Controls.AddRange(new Control[] { this.groupBox4, this.btnUpload, this.btnCancel });

            this.panelShowAll = new Panel { Dock = DockStyle.Fill };
            this.panelShowAll.Controls.AddRange(new Control[] { this.pResourceUpload, this.pQuestionUpload, this.pCloudSave });
            this.Controls.Add(this.panelShowAll);
            this.Controls.Add(this.panel1);

            this.AutoScaleMode = AutoScaleMode.None;
            this.ClientSize = new Size(480, 660);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = "上传";
            this.Load += this.UnionedCloudUploadForm_Load;
            this.FormClosing += this.UpLoad_FormClosing;
            this.ResumeLayout(false);
        }
    }
}
