/*
 * Event handlers and UI-thread helpers for a form that uploads the active Word document's
 * questions. The upload button checks the inputs and gathers sharing groups and paper type into a
 * QuestionShareInfo. It then saves the document and starts ProcessQuestionUpload on a new worker
 * thread, disabling the inputs while that runs. Methods called from other threads (InitControls,
 * SetProgress, UpdateProgress, CloseUploadInvoke, UpdateTeacher) pass their work to the UI thread
 * through delegate fields, and ReinitControls type 1 re-enables the inputs and sets
 * ExceptionOccurs so that later progress updates are dropped. On the tree, expanding a node
 * fetches its children for the selected scheme, and checking a node keeps one checked node at a
 * time and records its ID path in ThisAddIn._selectTreeNodePath. LastLoginTreeNode restores the
 * node checked at the last login.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Utillity;


namespace SolroRa.Views
{
    public partial class UnionedCloudUploadForm : Form
    {
        #region Thread Control related

        /// <summary>
        /// Called from another thread, this re-enters itself through Invoke, so upload.Abort always
        /// runs on the UI thread. An exception from aborting is shown in a message box and is not
        /// passed to the caller.
        /// </summary>
        private void Closethread()
        {
            if (InvokeRequired)
            {
                Invoke(new ColseThreadDelegate(Closethread));
                return;
            }
            try
            {
                if (upload != null)
                    upload.Abort();
            }
            catch (Exception ex)
            {
                MessageBox.Show("错误代码SC020：" + ex.Message, "上传提示");
            }
        }

        /// <summary>
        /// Close must run on the thread that owns the form, so a call from a worker thread is
        /// re-issued through Invoke.
        /// </summary>
        private void CloseForm()
        {
            if (InvokeRequired)
            {
                Invoke(new CloseWinForm(CloseForm));
                return;
            }
            Close();
        }

        /// <summary>
        /// Re-enables the upload button, switching to the UI thread first when needed.
        /// </summary>
        private void ChangeButtonClose()
        {
            if (InvokeRequired)
            {
                Invoke(new ChangeButton(ChangeButtonClose));
                return;
            }
            button1.Enabled = true;
        }

        #endregion Thread Control related

        #region Form control event handler

        /// <summary>
        /// The finally block closes the form even when stopping the upload or writing the log
        /// throws.
        /// </summary>
        private void button2_Click(object sender, EventArgs e)
        {
            try
            {
                Closethread();
                InfoLog.write("取消上传", true);
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// Both flags are only ever set to true and never cleared, so the caller must pass them in
        /// as false. The name only counts if it still has text after spaces are removed: "  "
        /// becomes "" and name stays false, while " a " becomes "a" and name is set.
        /// </summary>
        private void CheckTreeAndName(ref bool tree, ref bool name)
        {
            InfoLog.write("判断树节点与名称是否为空", true);
            if (dsTreeView1.Nodes[0].Checked)
            {
                InfoLog.write("树节点不为空", true);
                tree = true;
            }
            else
            {
                if (GetNode(dsTreeView1.Nodes[0]))
                {
                    InfoLog.write("树节点不为空", true);
                    tree = true;
                }
                else
                    InfoLog.write("树节点为空*", true);
            }
            if (textBox2.Text != "")
            {
                string logtext = textBox2.Text;
                logtext = logtext.Replace(" ", "");
                if (logtext != "")
                {
                    InfoLog.write("名称不为空", true);
                    name = true;
                }
                else
                    InfoLog.write("名称为空*", true);
            }
        }

        /// <summary>
        /// 上次登录的树节点 
        /// </summary>
        private void LastLoginTreeNode()
        {
            // The last-login record is stored in ThisAddIn.lastLogin. The code reads entries 5, 6
            // and 7 of xdkm_list, so a non-empty list must hold at least eight entries. Entry 6
            // equal to "1" means the root node was checked; otherwise entry 7 is a comma-separated
            // ID path and entry 5 is the ID of the node to check.
            ThisAddIn.lastLogin = GetWebMessage.LL("");
            if (ThisAddIn.lastLogin != null && ThisAddIn.lastLogin.xdkm_list.Length > 0)
            {
                if (ThisAddIn.lastLogin.xdkm_list[6] == "1")
                {
                    dsTreeView1.Nodes[0].Checked = true;
                    _lastCheckNode = dsTreeView1.Nodes[0];
                }
                else
                {
                    if (ThisAddIn.lastLogin != null)
                    {
                        // The path is expanded from the root down, so the first lookups can only
                        // find nodes whose parents are already loaded.
                        string[] strs = ThisAddIn.lastLogin.xdkm_list[7].Split(',');

                        dsTreeView1.Nodes[0].Expand();
                        TreeNode last = null;

                        // Per the inline comment, a two-part path with an empty second part is
                        // searched with FindTreeNodeEx from the root for the entry-5 ID. The
                        // method then returns without running the loop below.
                        if (strs.Length == 2 && strs[1] == "") // 最后登录节点为知识点kind==3,需要再往下一层找，找xdkm_list[5]
                        {
                            last = dsTreeView1.Nodes[0];
                            last = FindTreeNodeEx(last, ThisAddIn.lastLogin.xdkm_list[5]);
                            return;
                        }

                        //  依次检查路径各节点是否已经载入树控件，如否，则自动展开下级节点，
                        for (int i = strs.Length - 1; i > 0; i--)
                        {
                            if (strs[i] != "")
                            {
                                // 检查指定Id节点是否已经子加载到树层次结构中（strs[i-1]: 父亲ID, strs[i]判断自身是否已经加载在树上）
                                if (last == null)
                                    last = dsTreeView1.Nodes[0];
                                // A miss leaves last null, so the next iteration starts again from
                                // the root. A hit whose ID is not strs[0] keeps last, so the next
                                // lookup searches that node's children.
                                last = FindTreeNode(last, strs[i - 1]);
                                if (last == null)
                                {
                                    continue;
                                }
                                // Only a node whose ID equals the first path element is searched
                                // for the target child. Any other match is skipped without
                                // checking anything.
                                if(((CalteDex) last.Tag).ID != strs[0])
                                    continue;
                                foreach (TreeNode tn in last.Nodes)
                                {
                                    if (((CalteDex)tn.Tag).ID == ThisAddIn.lastLogin.xdkm_list[5])
                                    {
                                        // Setting Checked raises AfterCheck. Storing the node in
                                        // _lastCheckNode right after keeps it as the single
                                        // checked node.
                                        tn.Checked = true;
                                        _lastCheckNode = tn;
                                    }
                                }
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Searches only the direct children of node and returns the first whose CalteDex ID equals
        /// id, or null when none match. Every child's Tag must be a CalteDex or the cast throws. A
        /// match that already has children is expanded, which raises the tree's AfterExpand event.
        /// </summary>
        private TreeNode FindTreeNode(TreeNode node, string id)
        {
            TreeNode tn_rst = null;

            foreach (TreeNode tn in node.Nodes)
            {
                if (((CalteDex) tn.Tag).ID == id)
                {
                    if (tn.Nodes.Count > 0)
                        tn.Expand();
                    tn_rst = tn;
                    break;
                }
            }
            return tn_rst;
        }

        /// <summary>
        /// Change image for node when it is expanded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)
        {
            // Image index 1 is used for expanded nodes, both when shown normally and when
            // selected.
            e.Node.ImageIndex = 1;
            e.Node.SelectedImageIndex = 1;

            TreeView tv = (TreeView) sender;
            CalteDex dn = (CalteDex) e.Node.Tag;
            InfoLog.write("展开Tree节点" + dn.Name, true);
            // The scheme is matched to the combo box text without regard to case. If no scheme
            // matches, no children are fetched.
            Interface.Scheme matched = null;
            if (ThisAddIn.lstSchemes != null && ThisAddIn.lstSchemes.Count > 0)
            {
                foreach (var scheme in ThisAddIn.lstSchemes)
                {
                    if (String.Compare(scheme.SchemeName, dsComboBox1.Text, true) == 0)
                    {
                        matched = scheme;
                        break;
                    }
                }
            }

            if (matched != null)
            {
                // A node with an empty ID is skipped, so only nodes with an ID trigger a call to
                // GetStructures.
                if (dn != null && !string.IsNullOrEmpty(dn.ID))
                {
                    // Children are fetched for the matched scheme with the expanded node's ID as
                    // parent and added through InitTreeView. The logged count is the size of the
                    // returned list.
                    List<CalteDex> calteDexs = Globals.ThisAddIn.dataInterface.GetStructures(matched, dn.ID);
                    InfoLog.write("获取Tree子节点个数为：" + calteDexs.Count, true);
                    InitTreeView(dsTreeView1, calteDexs, true);
                }
            }
        } // private void treeView1_AfterExpand(object sender, TreeViewEventArgs e)

        /// <summary>
        /// Keeps a single checked node. A node that is the previous one, or that has the same text,
        /// is ignored. The previous node is unchecked before _lastCheckNode is replaced. The
        /// AfterCheck event raised by that uncheck still finds its node in _lastCheckNode and does
        /// nothing.
        /// </summary>
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (_lastCheckNode == null || (_lastCheckNode != e.Node && _lastCheckNode.Text != e.Node.Text))//添加checKbox事件
            {
                if (_lastCheckNode != null)
                {
                    if (_lastCheckNode.Checked)
                        _lastCheckNode.Checked = false;
                }
                _SelectTreeNode = (CalteDex)e.Node.Tag;

                _lastCheckNode = e.Node;
                // The path is cleared before it is rebuilt, and it stays null when the event
                // reports a node being unchecked.
                ThisAddIn._selectTreeNodePath = null;
                TreeNode currNode = _lastCheckNode;
                if (_lastCheckNode.Checked)
                {
                    if (currNode.Parent != null)
                    {
                        // Walks up to the root and appends GetTreeParentNodeID for each level with
                        // a trailing comma. A node three levels deep therefore adds three
                        // comma-ended parts, ordered from the node upward.
                        while (currNode.Parent != null)
                        {
                            ThisAddIn._selectTreeNodePath += GetTreeParentNodeID(currNode) + ",";
                            currNode = currNode.Parent;
                        }
                    }
                    else
                    {
                        // A checked root node has no parents to walk, so its Structure_code
                        // becomes the path.
                        ThisAddIn._selectTreeNodePath = _SelectTreeNode.Structure_code;
                    }
                }
            }
        }

        /// <summary>
        /// The scheme name must match the selected item exactly, with case; if none matches,
        /// _currentScheme keeps its previous value. The tree is then reloaded through
        /// _GetStructures with false, and the last-login node is restored onto the new tree.
        /// </summary>
        private void comboBox1_SelectedIndexChanged(object sender, EventArgs e)
        {
            InfoLog.write("切换版本", true);
            string tmpStr = dsComboBox1.SelectedItem.ToString();
            foreach (Interface.Scheme scheme in ThisAddIn.lstSchemes)
            {
                if (scheme.SchemeName == tmpStr)
                {
                    ThisAddIn._currentScheme = scheme;
                    break;
                }
            }

            if (_GetStructures != null)
                _GetStructures.Invoke(false);
            LastLoginTreeNode();
        }

        #endregion

        public int UpdateTeacher(string json)
        {
            // BeginInvoke only queues ProcUpdateTeacherEx on the UI thread, so 0 is returned
            // before the update has run.
            BeginInvoke(ProcUpdateTeacherEx, json);
            return 0;
        }

        #region Form size change event

        /// <summary>
        /// Signature used to send Change_FormSize back onto the UI thread through Invoke.
        /// </summary>
        private delegate void ChangeFormSize(bool is_big);

        private void Change_FormSize(bool is_big)
        {
            if (InvokeRequired)
            {
                Invoke(new ChangeFormSize(Change_FormSize), is_big);
                return;
            }
        }

        #endregion

        /// <summary>
        /// Blocks typed characters that are not allowed in Windows file names, since the text
        /// becomes a name for upload. Backspace is let through so editing still works.
        /// </summary>
        private void textBox2_KeyPress(object sender, KeyPressEventArgs e)
        {
            //过滤对文件命名有影响的字符
            if (e.KeyChar == '\b') {
                e.Handled = false;
            } else if (e.KeyChar == '\\') {
                // Backslash is rejected on its own line and is not part of the character class in
                // the pattern.
                e.Handled = true;
            } else {
                // The tested string is a single character, so it matches only when that character
                // is one of / : * ? " < > |. For example, '?' sets Handled and is dropped, while
                // 'a' does not match and is kept.
                String pattern = "^[/:*?\"<>|]*$";
                e.Handled = System.Text.RegularExpressions.Regex.IsMatch(e.KeyChar.ToString(), pattern);
            }
        }

        private void textBox2_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The recognizer is disposed before the form closes. Any exception from either step is
        /// logged, and the form may then stay open.
        /// </summary>
        public void CloseUpload()
        {
            try
            {
                if (questionRegconizationEx != null)
                {
                    questionRegconizationEx.Dispose();
                }
                Close();
            }
            catch (Exception ex)
            {
                InfoLog.write("CloseUpload 发生异常: " + ex.Message, true);
            }
        }

        public void CloseUploadInvoke()
        {
            try
            {
                if (this != null)
                {
                    // Invoke blocks the calling thread until closeUpload has run on the UI thread.
                    // Exceptions from Invoke or from the delegate are caught and logged.
                    this.Invoke(closeUpload, null);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("调用关闭上传窗口出错, 信息: " + ex.Message, true);
            }
        }

        /// <summary>
        /// Type 0 resets both progress bars and disables the upload button when an upload starts.
        /// Type 1 is the error path: it sets ExceptionOccurs, re-enables every input that
        /// button1_Click1 disabled, resets the bars and disposes the recognizer. Type 2 only
        /// re-enables the upload button. Any other value changes nothing, and 0 is always returned.
        /// </summary>
        public int ReinitControls(int type)
        {
            switch (type)
            {
                case 0:
                    this.progressBarPercent.Maximum = 100;
                    this.progressBarPercent.Value = 0;
                    this.progressBar1.Maximum = 100;
                    this.progressBar1.Value = 0;
                    this.button1.Enabled = false;
                    break;
                case 1:
                    // While this flag is set, UpdateProgress stops forwarding updates.
                    // button1_Click1 clears it when a new upload starts.
                    ExceptionOccurs = true;

                    this.comboBox1.Enabled = true;
                    this.treeView1.Enabled = true;
                    this.cbQuestionFrom.Enabled = true;
                    this.cbQuestionUsage.Enabled = true;
                    this.tbPaperName.Enabled = true;
                    this.tbQuestionFrom.Enabled = true;
                    this.cbQuesUnique.Enabled = true;
                    try
                    {
                        if (this.groupBox1.Controls.Count > 0)
                        {
                            // The foreach casts every child of groupBox1 to Panel. If one is not a
                            // Panel, the cast throws and the empty catch skips the remaining
                            // re-enabling, including the four radio buttons below.
                            foreach (Panel pn in this.groupBox1.Controls)
                            {
                                foreach (Control ctr in pn.Controls)
                                {
                                    ctr.Enabled = true;
                                }
                            }
                        }
                        this.rdbBeiKe.Enabled = true;
                        this.rdbResource.Enabled = true;
                        this.rdbPaper.Enabled = true;
                        this.rdbCloudSave.Enabled = true;

                        // The paper-type radio buttons are re-enabled only when paper usage is
                        // checked, which is the same case in which button1_Click1 disabled them.
                        if (this.cbQuestionUsage.Checked)
                        {
                            FlowLayoutPanel flowLayoutPanel = null;
                            try
                            {
                                flowLayoutPanel = this.groupBox2.Controls.Count > 0 ? this.groupBox2.Controls[0] as FlowLayoutPanel : null;
                                if (flowLayoutPanel != null)
                                {
                                    foreach (RadioButton rb in flowLayoutPanel.Controls)
                                    {
                                        rb.Enabled = true;
                                    }
                                }
                            }
                            catch
                            {

                            }
                        }
                    }
                    catch
                    {
                    }
                    this.progressBarPercent.Maximum = 100;
                    this.progressBarPercent.Value = 0;
                    this.progressBar1.Maximum = 100;
                    this.progressBar1.Value = 0;
                    this.button1.Enabled = true;
                    if (questionRegconizationEx != null)
                    {
                        questionRegconizationEx.Dispose();
                    }
                    break;

                case 2:
                    button1.Enabled = true;
                    break;
            }

            return 0;
        }

        public int InitControls(int type)
        {
            try
            {
                // Nothing is sent to the UI thread while the form is hidden. Invoke waits until
                // reinitControls has finished, and a failure is logged with the type value.
                if (this != null && this.Visible)
                {
                    this.Invoke(reinitControls, type);
                }
            }
            catch (Exception)
            {
                InfoLog.write("初始化控件出错, 类型值是: " + type, true);
            }

            return 0;
        }

        /// <summary>
        /// nPos is added to the current value, so it is an increment and not a position. For
        /// example, with a maximum of 100 and a value of 95, nPos 10 would give 105. The Value
        /// setter throws for that, the bar stays at 95, and the method returns -1.
        /// </summary>
        public int ShowProgress(int nMaximum, int nPos)
        {
            int retVal = 0;
            try
            {
                progressBarPercent.Maximum = nMaximum;
                progressBarPercent.Minimum = 0;
                progressBarPercent.Value += nPos;

            }
            catch (Exception ex)
            {
                InfoLog.write("显示进度出错, 信息: " + ex.Message, true);
                retVal = -1;
            }

            return retVal;
        }

        public int SetProgress(int nMaximum, int nPos)
        {
            try
            {
                if (this != null && this.Visible)
                {
                    // The -1 from ShowProgress is not passed back, so SetProgress always returns
                    // 0.
                    this.Invoke(showProgress, nMaximum, nPos);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
            return 0;
        }

        public int ProcUpdateProgressEx(ProgressBar pb, int value, int type)
        {
            // Unlike UpdateProgress, this sends the update even after ExceptionOccurs is set, and
            // it does not catch exceptions from Invoke.
            if (this.Visible)
            {
                this.Invoke(updateProgress, pb, value, type);
            }
            return 0;
        }

        public void UpdateProgress(ProgressBar pb, int value, int type)
        {
            try
            {
                // Updates are skipped while the form is hidden or after ReinitControls type 1 has
                // set ExceptionOccurs.
                if (this != null && this.Visible && !ExceptionOccurs)
                {
                    this.Invoke(updateProgress, pb, value, type);
                }
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
        }

        /// <summary>
        /// Type 0 sets the bar's maximum and type 1 moves the bar; any other type is ignored. For
        /// bars other than progressBarPercent under multi-threaded OSS upload, value is an
        /// increment clamped to the maximum: with a maximum of 100, a value of 90 and an increment
        /// of 15, the bar stops at 100.
        /// </summary>
        public void ProcUpdateProgress(ProgressBar pb, int value, int type)
        {
            switch (type)
            {
                case 0:
                    pb.Maximum = value; //进度条初始化设定
                    break;
                case 1:
                    if (pb.Name != "progressBarPercent") // 如果是多文件OSS分段上传进度条Name为progressBar1
                    {
                        if (_useMultiThreadOssUpload)
                        {
                            if ((pb.Value + value) > pb.Maximum)
                                pb.Value = pb.Maximum;
                            else
                                pb.Value += value;
                        }
                        else
                        {
                            // Without multi-threaded upload, value is an absolute position.
                            // Anything above the maximum is set to the maximum.
                            if (value > pb.Maximum)
                                pb.Value = pb.Maximum;
                            else
                                pb.Value = value;
                        }
                    }
                    else //进度条每个点上走
                    {
                        if (value > pb.Maximum)
                            pb.Value = pb.Maximum;
                        else
                            pb.Value = value;
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks the inputs, collects sharing groups and paper type, and saves the active
        /// document. It then starts ProcessQuestionUpload on a worker thread and locks the inputs.
        /// An exception shows a message box and re-enables the paper-type radio buttons.
        /// </summary>
        private void button1_Click1(object sender, EventArgs e)
        {
            try
            {
                // Only the first field that is too long is reported. Each length limit applies
                // only when its checkbox is checked.
                if (cbQuestionFrom.Checked && tbQuestionFrom.Text.Length > ThisAddIn.charLengthMes)
                {
                    MessageBox.Show(string.Format("您输入的试题\"出处名称\"超过最大长度({0}字符)限制，请精简后重试！", ThisAddIn.charLengthMes), "上传提示");
                    return;
                }
                else if (cbQuestionUsage.Checked && tbPaperName.Text.Length > ThisAddIn.charLengthMes)
                {
                    MessageBox.Show(string.Format("您输入的\"试卷名称\"信息超过最大长度({0}字符)限制，请精简后重试！", ThisAddIn.charLengthMes), "上传提示");
                    return;
                }

                GroupIds = string.Empty;
                QuestionShareInfo qsi = new QuestionShareInfo();
                CheckBox chk = null;
                RadioButton rbn = null;

                // A group's ID is taken from its control's TabIndex. Radio buttons with an empty
                // key or key "0" are left out, and only controls that are both enabled and checked
                // count. For example, TabIndex 3 and 7 build "3,7,", which the trailing-comma trim
                // turns into "3,7".
                foreach (string key in dictRadioButtons.Keys)
                {
                    if (!string.IsNullOrEmpty(key) && key != "0")
                    {
                        if (dictRadioButtons.TryGetValue(key, out rbn) && rbn.Enabled && rbn.Checked)
                        {
                            GroupIds += rbn.TabIndex.ToString() + ",";
                        }
                    }
                }
                foreach (string key in dictCheckBoxs.Keys)
                {
                    if (dictCheckBoxs.TryGetValue(key, out chk) && chk.Enabled && chk.Checked)
                    {
                        GroupIds += chk.TabIndex.ToString() + ",";
                    }
                }
                if (GroupIds.EndsWith(","))
                    GroupIds = GroupIds.Substring(0, GroupIds.Length - 1);

                // Sharing is turned on exactly when at least one group was selected.
                if (string.IsNullOrEmpty(GroupIds))
                    qsi.UseQuestionShare = false;
                else
                    qsi.UseQuestionShare = true;

                // Both flags start as false because CheckTreeAndNameUpload is expected only to set
                // them to true.
                bool tree = false;

                bool name = false;

                CheckTreeAndNameUpload(ref tree, ref name);

                if (!tree)
                {
                    InfoLog.write("节点目录中选择上传节点", true);
                    MessageBox.Show("请在“章节目录”中选择上传节点！", "上传提示");
                    return;
                }
                else
                {
                    if (!name)
                    {
                        InfoLog.write("您已选择将试题作为试卷进行上传,却没输入试卷名称！", true);
                        MessageBox.Show("您已选择将试题作为试卷进行上传，请输入试卷名称！",
                            "上传提示");
                        return;
                    }
                }
                // IsNullOrEmpty accepts text made only of spaces, so only a truly empty source
                // name is rejected here.
                if (cbQuestionFrom.Checked && string.IsNullOrEmpty(tbQuestionFrom.Text))
                {
                    InfoLog.write("您选择了试题出处却没有填写信息", true);
                    MessageBox.Show("您已经选择了试题出处，请填写\"出处名称\"信息！",
                      "上传提示");
                    return;
                }
                if (cbQuestionUsage.Checked)
                {
                    FlowLayoutPanel flowLayoutPanel = null;
                    try
                    {
                        flowLayoutPanel = this.groupBox2.Controls.Count > 0 ? this.groupBox2.Controls[0] as FlowLayoutPanel : null;
                        if (flowLayoutPanel != null)
                        {
                            // Every radio button in the first panel of groupBox2 is disabled. The
                            // checked one's Text and Tag, converted to int, become the paper type.
                            // UsePaperType is set whenever the panel exists, even if no radio
                            // button is checked.
                            foreach (RadioButton rb in flowLayoutPanel.Controls)
                            {
                                rb.Enabled = false;
                                if (rb.Checked)
                                {
                                    qsi.PaperTypeName = rb.Text;
                                    qsi.PaperTypeId = Convert.ToInt32(rb.Tag);
                                }
                            }
                            qsi.UsePaperType = true;
                        }
                    }
                    catch
                    {
                        ;
                    }
                }
                InfoLog.write("执行试题识别！", true);

                string docSavePath = string.Empty;
                // An empty Path means the document has never been saved. It is then saved to the
                // desktop with a time-stamped name, using hyphens instead of colons because colons
                // are not allowed in file names.
                if(string.IsNullOrEmpty(Globals.ThisAddIn.WordApplication.ActiveDocument.Path))
                {
                    DateTime dtNow = DateTime.Now;
                    docSavePath = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                    docSavePath += docSavePath.EndsWith("\\") ? "" : "\\";
                    docSavePath += string.Format("试题解析上传_{0:D4}-{1:D2}-{2:D2}T{3:D2}-{4:D2}-{5:D2}.docx", 
                        dtNow.Year, dtNow.Month, dtNow.Day,
                        dtNow.Hour, dtNow.Minute, dtNow.Second);
                }
                else
                {
                    docSavePath = Globals.ThisAddIn.WordApplication.ActiveDocument.Path +
                                        (Globals.ThisAddIn.WordApplication.ActiveDocument.Path.EndsWith("\\") ? "" : "\\")
                                        + Globals.ThisAddIn.WordApplication.ActiveDocument.Name;
                }
                // The document is saved before the worker starts, so DocSavePath points to the
                // saved file when the worker receives it.
                Globals.ThisAddIn.WordApplication.ActiveDocument.SaveAs(docSavePath);

                Thread t;
                // The thread is added to lstWorkerThreads before Start, and qsi is passed as its
                // start argument. Group IDs are copied into qsi only when sharing is on.
                t = new Thread(new ParameterizedThreadStart(ProcessQuestionUpload));
                lstWorkerThreads.Add(t);
                if (qsi.UseQuestionShare)
                    qsi.QuestionShareGroupIds = GroupIds;
                qsi.DocSavePath = docSavePath;
                t.Start(qsi);

                // These controls stay disabled during the upload until ReinitControls type 1 or 2
                // re-enables them.
                button1.Enabled = false;
                comboBox1.Enabled = false;
                treeView1.Enabled = false;
                cbQuestionFrom.Enabled = false;
                cbQuestionUsage.Enabled = false;
                tbPaperName.Enabled = false;
                tbQuestionFrom.Enabled = false;
                cbQuesUnique.Enabled = false;
                this.rdbBeiKe.Enabled = false;
                this.rdbResource.Enabled = false;
                this.rdbPaper.Enabled = false;
                this.rdbCloudSave.Enabled = false;
                try
                {
                    if (this.groupBox1.Controls.Count > 0)
                    {
                        foreach (Panel pn in this.groupBox1.Controls)
                        {
                            foreach (Control ctr in pn.Controls)
                            {
                                ctr.Enabled = false;
                            }
                        }
                    }
                }
                catch
                {
                }
                // Clearing the flag lets UpdateProgress forward progress for this upload again.
                ExceptionOccurs = false;
            }
            catch(Exception ex)
            {
                InfoLog.write(ex.Message+ex.StackTrace, true);
                try
                {
                    // Re-enables the paper-type radio buttons, which may have been disabled above
                    // before the exception.
                    FlowLayoutPanel flowLayoutPanel = this.groupBox2.Controls.Count > 0 ? this.groupBox2.Controls[0] as FlowLayoutPanel : null;
                    if (flowLayoutPanel != null)
                    {
                        foreach (Control rb in flowLayoutPanel.Controls)
                        {
                            rb.Enabled = true;
                        }
                    }
                }
                catch
                {
                }
                MessageBox.Show("上传失败：" + ex.Message, "上传提示");
            }
        }

    }
}
