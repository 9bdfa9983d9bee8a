/*
 * Supports a cloud upload form for lesson preparation, papers and resources. On open, callbacks
 * are stored in fields and a worker thread fetches cloud-storage configuration into shared add-in
 * fields, then schedules scheme loading back on the UI thread. Share-range entries become radio
 * buttons and check boxes laid out in a four-column grid and tracked in dictRadioButtons and
 * dictCheckBoxs. A use_change flag stops org check boxes from re-triggering each other while they
 * are cascaded. The upload click validates input, disables the form's controls and starts DoWork
 * on a thread; helpers marshal button re-enabling and PowerPoint save and path lookups back
 * through Invoke.
 */
using SolroRa.Interfaces;
using SolroRa.Utils;
using System;
using System.Web;
using System.Web.Script.Serialization;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Threading;
using SolroRa.Utillity;
using SolroRa.Interface;
using Microsoft.Office.Interop.Word;
using Microsoft.Office.Core;
using SolroRa.BraneTec.utils;
using SolroRa.Properties;
using CheckBox = System.Windows.Forms.CheckBox;

namespace SolroRa.Views
{
    /// <summary>
    /// 统一云上传窗口【备课、试卷、试题、作业】
    /// </summary>
    public partial class UnionedCloudUploadForm : Form
    {
        #region 防止TextBox框内ctrl+A全选时会响铃的问题

        /// <summary>
        /// Handles KeyDown for any TextBox wired to it. If the sender is not a TextBox, obj is null
        /// and the key passes through untouched.
        /// </summary>
        private void tbDescribe_KeyDown(object sender, KeyEventArgs e)
        {
            TextBox obj = sender as TextBox;
            if (e.KeyCode == Keys.A && e.Control && obj != null)
            {
                obj.SelectAll();
            }
        }

        #endregion

        #region 备课：显示
        /// <summary>
        /// 备课：显示
        /// </summary>
        private void BeiKe()
        {
            // The delegates are stored in fields before the worker starts, so the thread and
            // teacher-info updates can call back into this form.
            ProcUpdateTeacher = UpdateTeacher;
            closeWinForm = new CloseWinForm(CloseForm);
            colseThreadDelegate = Closethread;
            changeButton = this.ChangeButtonClose;
            InfoLog.write("显示上传页面", true);

            // Registers the callback on the shared add-in TeacherInfo, so teacher updates reach
            // this form's UpdateTeacher.
            Globals.ThisAddIn.TeacherInfo.DUpdateTeacher = ProcUpdateTeacher;

            //修改成子线程请求
            Thread WorkThreadObj = new Thread(WorkerThreadGetOssInfo);
            // The method takes an object parameter to match ParameterizedThreadStart, and Start()
            // with no argument passes null. The network request runs off the UI thread.
            WorkThreadObj.Start();
        }

        /// <summary>
        /// 子线程获取配置信息
        /// </summary>
        private void WorkerThreadGetOssInfo(object obj)
        {
            string policy = string.Empty;

            // The request is made only when all seven cached add-in fields are empty. If any one
            // already holds a value, the fetch is skipped and the existing values are used as they
            // are.
            if (string.IsNullOrEmpty(Globals.ThisAddIn.Policy) && string.IsNullOrEmpty(Globals.ThisAddIn.BucketName) && string.IsNullOrEmpty(Globals.ThisAddIn.OssAccessId)
                 && string.IsNullOrEmpty(Globals.ThisAddIn.QuesParsedPath) && string.IsNullOrEmpty(Globals.ThisAddIn.QuestPngPath) && string.IsNullOrEmpty(Globals.ThisAddIn.QuesPrimitivePath)
                  && string.IsNullOrEmpty(Globals.ThisAddIn.ResourcePath))
            {
                // Results are written by ref straight into the add-in's shared fields, so other
                // parts of the add-in see them. A non-zero return code means failure.
                if (GetWebMessageEx.GetOssInfo(Globals.ThisAddIn.ossClient.OssInfoURL, GetWebMessage.Cookiemsg, ref Globals.ThisAddIn.Policy,
                    ref Globals.ThisAddIn.BucketName, ref Globals.ThisAddIn.OssAccessId, ref Globals.ThisAddIn.QuesParsedPath,
                    ref Globals.ThisAddIn.QuestPngPath, ref Globals.ThisAddIn.QuesPrimitivePath, ref Globals.ThisAddIn.ResourcePath, ref policy) != 0)
                {
                    // On failure the method returns before _GetSchemes is queued, so scheme
                    // loading does not start.
                    MessageBox.Show("错误代码DL003：获取服务器上传配置信息出错，详细信息请参见日志！", "上传提示");
                    InfoLog.write("获取服务器路径、阿里云存储信息出错！", true);
                    return;
                }
            }


            // BeginInvoke queues scheme loading on the UI thread without waiting. It runs whether
            // the configuration was just fetched or was already cached.
            if (_GetSchemes != null)
            {
                this.BeginInvoke(_GetSchemes);
            }
        }
        #endregion

        #region 回调函数

        #region 备课：获取云端方案信息回调函数

        #region 备课：ProcAddPptCustomPart处理添加修改备课的CustomPart的函数
        /// <summary>
        /// 处理添加修改备课的CustomPart的函数
        /// </summary>
        private void ProcAddPptCustomPart()
        {
            // Adds the attribute mark="upload" under /MiveTix. If that node is missing, or the
            // key already exists, the call returns without writing.
            CustomXMLPartOperation.AddXMLPart(Globals.ThisAddIn.PptApplication.ActivePresentation,
                "/MiveTix", string.Empty, "mark", "upload", EnumAddXmlPartNodeType.Attribute,
                EnumAddXmlPartNodeWhenXpathNotExist.Return, EnumAddXmlPartNodeWhenKeyExist.Return);
        }
        #endregion 

        #endregion

        #endregion

        #region 共享范围处理函数
        /// <summary>
        /// For an empty list, a placeholder label is added but hidden, the container and label1 are
        /// hidden, and panel2 and the form shrink by 105 pixels to close the gap. Otherwise
        /// AddRangeInfoToPanel builds the controls and fills errMsg on failure. A null list throws
        /// on Count, and the exception is caught and logged here.
        /// </summary>
        public void AddShareRangeInfoToControl(List<UpLoadMessage> lstshareRange, System.Windows.Forms.Control cont, ref string errMsg)
        {
            try
            {
                if (lstshareRange.Count == 0)
                {
                    Label lbTitle = new Label();
                    lbTitle.AutoSize = true;
                    lbTitle.Top = 20;
                    lbTitle.Left = 10;
                    lbTitle.Text = "无可用共享范围";
                    cont.Controls.Add(lbTitle);

                    lbTitle.Visible = false;
                    cont.Visible = false;
                    label1.Visible = false;
                    panel2.Top -= 105;
                    this.Height -= 105;
                }
                else
                {
                    if (AddRangeInfoToPanel(lstshareRange, cont, ref errMsg) != 0)
                    {
                        InfoLog.write("将试题共享范围数据绑定到界面复选框时出错！", true);
                    }
                }
            }
            catch (Exception excp)
            {
                InfoLog.write("将试题共享范围关联到界面时异常： " + excp.Message, true);
            }
        }

        /// <summary>
        /// Returns 0 on success, 1 for a null list, and 4 when an exception occurs. Org items
        /// become radio buttons keyed by id in dictRadioButtons. Other items become check boxes in
        /// dictCheckBoxs. A checked "自己" radio button with key "0" is placed before the first
        /// non-org item, or appended at the end if there is none.
        /// </summary>
        public int AddRangeInfoToPanel(List<UpLoadMessage> resShareRange, System.Windows.Forms.Control cont, ref string errMsg)
        {
            int returnval = 0;

            if (resShareRange == null)
            {
                errMsg = "ErrorNullParameters";
                InfoLog.write("将试题共享范围对象赋值给Panel显示时发生错误, 参数为空", true);
                return 1;
            }

            #region 数据源 + 容器panel
            CheckBox cbShareRange = null;
            RadioButton cbShareRange2 = null; //组织圈子
            int iLocateX = 0;  //设置换行时的左定位值
            int iLocateY = 0;  //设置换行时的上定位值
            int iLabHeight = 25;   //预设分享范围的标签高
            int iLabWidth = 160;   //预设分享范围的标签宽
            // iMarginTop stays 0, so every width term iLabWidth + iCurControlIndx * iMarginTop
            // equals 160 and cells are evenly spaced.
            int iMarginTop = 0;  //选项的左和上边距
            int nextRight = 4; //每行显示标签的个数
            int iCurControlIndx = 0; //当前空间的索引 
            #endregion

            #region 处理余量
            iLocateX += iMarginTop;
            iLocateY += iMarginTop;
            // The index starts at 0, so this block always takes the else branch and places the
            // first cell at (0, 0).
            if (iCurControlIndx % nextRight != 0)
            {
                iLocateX += iLabWidth + iCurControlIndx * iMarginTop;
            }
            else
            {
                iLocateX = iMarginTop;
                iLocateY = (iLabHeight * (iCurControlIndx / nextRight)) + iMarginTop;
            }
            #endregion

            try
            {
                #region cont.Controls.Clear() + dictCheckBoxs.Clear()
                // Clearing both dictionaries before a rebuild keeps Dictionary.Add from throwing
                // on ids left from an earlier call.
                cont.Controls.Clear();

                dictRadioButtons.Clear();
                dictCheckBoxs.Clear();
                #endregion

                #region (!)popup : d) 获取共享下的所有子集
                // Records whether the "自己" radio button has already been inserted, so it is added
                // at most once per call.
                bool have_private = false;
                foreach (var item in resShareRange)
                {
                    #region if (item.is_org)
                    // TabIndex stores the parsed numeric id, which checkBox_CheckedChanged
                    // compares later. A non-numeric id throws FormatException here, which the
                    // outer catch turns into return value 4.
                    if (item.is_org)
                    {
                        #region 创建共享范围对象 + 赋值
                        cbShareRange2 = new RadioButton
                        {
                            FlatStyle = FlatStyle.Flat,
                            Text = item.upLoadMessage_name,
                            TabIndex = int.Parse(item.upLoadMessage_id),
                            Tag = item.is_org
                        };
                        cbShareRange2.SetBounds(iLocateX, iLocateY, iLabWidth + iCurControlIndx * iMarginTop, iLabHeight);
                        #endregion

                        #region 创建成功 @"add to dictCheckBoxs + cont.Controls.Add(cbShareRange2) "

                        // A duplicate id makes Add throw before the control is added. The item is
                        // logged and skipped, but the layout below still advances, which leaves an
                        // empty cell.
                        try
                        {
                            dictRadioButtons.Add(item.upLoadMessage_id, cbShareRange2);
                            cont.Controls.Add(cbShareRange2);
                        }
                        catch (Exception excp)
                        {
                            InfoLog.write("共享范围ID异常: " + excp.Message, true);
                        }

                        #endregion

                    }
                    #endregion
                    #region else
                    else
                    {
                        #region if (!have_private)
                        // All radio buttons share one container, so WinForms auto-checking makes
                        // "自己" and the org options mutually exclusive. Checking "自己" makes it the
                        // default choice.
                        if (!have_private)
                        {
                            #region 创建共享范围对象 + 赋值
                            cbShareRange2 = new RadioButton
                            {
                                FlatStyle = FlatStyle.Flat,
                                Text = "自己",
                                TabIndex = 0,
                                Tag = item.is_org
                            };
                            cbShareRange2.SetBounds(iLocateX, iLocateY, iLabWidth + iCurControlIndx * iMarginTop, iLabHeight);

                            cbShareRange2.Checked = true;
                            #endregion

                            #region 创建成功 @"add to dictCheckBoxs + cont.Controls.Add(cbShareRange2) "

                            try
                            {
                                // If key "0" already exists, Add throws and have_private stays
                                // false. The layout does not advance, and the next non-org item
                                // retries the insert.
                                dictRadioButtons.Add("0", cbShareRange2);
                                cont.Controls.Add(cbShareRange2);
                                have_private = true;

                                // The radio button takes its own cell, so the item's check box
                                // goes into the next one. For example, with a first non-org item
                                // at index 0, the radio button sits at (0,0), the index becomes 1
                                // and x becomes 160, so the check box lands at (160,0).
                                iCurControlIndx++;
                                if (iCurControlIndx % nextRight != 0)
                                {
                                    iLocateX += iLabWidth + iCurControlIndx * iMarginTop;
                                }
                                else
                                {
                                    iLocateX = iMarginTop;
                                    iLocateY = (iLabHeight * (iCurControlIndx / nextRight)) + iMarginTop;
                                }
                            }
                            catch (Exception excp)
                            {
                                InfoLog.write("共享范围ID异常: " + excp.Message, true);
                            }
                            #endregion
                        }
                        #endregion
                        #region 创建共享范围对象 + 赋值(共享范围不包括个人)
                        // Tag carries item.is_org, which checkBox_CheckedChanged casts to bool to
                        // decide whether to cascade.
                        cbShareRange = new CheckBox
                        {
                            FlatStyle = FlatStyle.Flat,
                            Text = item.upLoadMessage_name,
                            TabIndex = int.Parse(item.upLoadMessage_id),
                            Tag = item.is_org
                        };
                        cbShareRange.SetBounds(iLocateX, iLocateY, iLabWidth + iCurControlIndx * iMarginTop, iLabHeight);
                        //处理名字过长显示的问题
                        if (item.upLoadMessage_name.Length > 11)
                        {
                            int name_h = item.upLoadMessage_name.Length / 11;  //共享范围名字长度除以11，得到需要的行数
                            int name_y = item.upLoadMessage_name.Length % 11;  //除11取模，看除尽没有，如果除尽啦他就不给他那么多空间
                            if (name_y == 0)
                            {
                                cbShareRange.Height = 40;
                            }
                            else
                            {
                                cbShareRange.Height = 20 * (name_h + 1);
                            }
                        }

                        // The handler is attached after construction, while Checked is still
                        // false, so building the box fires no event.
                        cbShareRange.CheckedChanged += checkBox_CheckedChanged;
                        #endregion

                        #region 创建成功 @"add to dictCheckBoxs + cont.Controls.Add(cbShareRange) "

                        try
                        {
                            // A duplicate id is logged and skipped here, in the same way as for
                            // org radio buttons.
                            dictCheckBoxs.Add(item.upLoadMessage_id, cbShareRange);
                            cont.Controls.Add(cbShareRange);
                        }
                        catch (Exception excp)
                        {
                            InfoLog.write("共享范围ID异常: " + excp.Message, true);
                        }
                        #endregion

                    }
                    #endregion





                    #region  处理余量
                    // Cell n is placed at x = 160 * (n % 4) and y = 25 * (n / 4). For example,
                    // index 4 wraps to (0,25) and index 5 moves to (160,25).
                    iCurControlIndx++;
                    if (iCurControlIndx % nextRight != 0)
                    {
                        iLocateX += iLabWidth + iCurControlIndx * iMarginTop;
                    }
                    else
                    {
                        iLocateX = iMarginTop;
                        iLocateY = (iLabHeight * (iCurControlIndx / nextRight)) + iMarginTop;
                    }
                    #endregion

                }
                #endregion

                #region 未添加个人时补充个人选项
                // With no non-org items at all, "自己" is appended after the org radio buttons. Its
                // Tag is the literal true rather than an item value.
                if (!have_private)
                {
                    #region 创建共享范围对象 + 赋值
                    cbShareRange2 = new RadioButton
                    {
                        FlatStyle = FlatStyle.Flat,
                        Text = "自己",
                        TabIndex = 0,
                        Tag = true
                    };
                    cbShareRange2.SetBounds(iLocateX, iLocateY, iLabWidth + iCurControlIndx * iMarginTop, iLabHeight);

                    cbShareRange2.Checked = true;
                    #endregion

                    #region 创建成功 @"add to dictCheckBoxs + cont.Controls.Add(cbShareRange2) "

                    try
                    {
                        dictRadioButtons.Add("0", cbShareRange2);
                        cont.Controls.Add(cbShareRange2);
                        have_private = true;

                        iCurControlIndx++;
                        if (iCurControlIndx % nextRight != 0)
                        {
                            iLocateX += iLabWidth + iCurControlIndx * iMarginTop;
                        }
                        else
                        {
                            iLocateX = iMarginTop;
                            iLocateY = (iLabHeight * (iCurControlIndx / nextRight)) + iMarginTop;
                        }
                    }
                    catch (Exception excp)
                    {
                        InfoLog.write("共享范围ID异常: " + excp.Message, true);
                    }
                    #endregion
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Any exception hides the share area and shrinks panel2 and the form by the same
                // 105 pixels as the empty-list case, then returns 4.
                errMsg = ex.Message;
                returnval = 4;
                shareRangePanel.Visible = false;
                label1.Visible = false;
                panel2.Top -= 105;
                this.Height -= 105;
                InfoLog.write("将试题共享范围对象赋值给Panel显示时发生错误, 信息如下: " + ex.Message, true);
            }
            return returnval;

        }
        /// <summary>
        /// Runs for every share-range check box. use_change is cleared while other boxes are
        /// changed in code, so their CheckedChanged events, which come back to this handler, do
        /// nothing. It is set again afterwards. The cascade applies only when the sender's Tag is
        /// true, and it compares ids taken from dictionary keys with the sender's TabIndex.
        /// </summary>
        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (use_change)
            {
                CheckBox obj = (CheckBox)sender;
                List<CheckBox> listc = new List<CheckBox>();
                List<CheckBox> listc2 = new List<CheckBox>();
                if ((bool)obj.Tag)
                {
                    // check_sup records whether any org box with a smaller id is already checked.
                    bool check_sup = false;
                    int tab = obj.TabIndex;
                    foreach (var item in dictCheckBoxs.Keys)
                    {
                        int tab2 = int.Parse(item);
                        CheckBox obj2;
                        dictCheckBoxs.TryGetValue(item, out obj2);
                        if (obj2 != null)
                        {
                            if ((bool)obj2.Tag && tab2 < tab && obj2.Checked)
                            {
                                check_sup = true;
                                break;
                            }
                        }
                    }
                    // With no smaller org box checked, each org box with id >= tab is set to the
                    // sender's state and the smaller ones are unchecked. For example, with ids 1,
                    // 2 and 3 all unchecked, checking 2 checks 2 and 3 and leaves 1 unchecked.
                    if (!check_sup)
                    {
                        foreach (var item in dictCheckBoxs.Keys)
                        {
                            int tab2 = int.Parse(item);
                            CheckBox obj2;
                            dictCheckBoxs.TryGetValue(item, out obj2);
                            if (obj2 != null)
                            {
                                if ((bool)obj2.Tag)
                                {
                                    if (tab2 >= tab)
                                    {
                                        listc.Add(obj2);
                                    }
                                    else
                                    {
                                        listc2.Add(obj2);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // When a smaller org box is checked, the sender is forced on and all
                        // smaller org boxes are cleared. For example, with 2 checked, unchecking 3
                        // leaves 3 checked and 1 and 2 unchecked. This assignment runs while
                        // use_change is still true, so it can re-enter the handler once.
                        obj.Checked = true;
                        foreach (var item in dictCheckBoxs.Keys)
                        {
                            int tab2 = int.Parse(item);
                            CheckBox obj2;
                            dictCheckBoxs.TryGetValue(item, out obj2);
                            if (obj2 != null)
                            {
                                if ((bool)obj2.Tag && tab2 < tab)
                                {
                                    listc2.Add(obj2);
                                }
                            }
                        }
                    }

                }

                use_change = false;
                foreach (var item in listc)
                {
                    item.Checked = obj.Checked;
                }
                foreach (var item in listc2)
                {
                    item.Checked = false;
                }

                use_change = true;

            }
        }
        #endregion

        #region 备课：上传
        /// <summary>
        /// When called off the UI thread, the call re-enters through Invoke, and the calling thread
        /// blocks until the upload on the UI thread ends. The result goes to _retResult and errors
        /// go to errorMessage, so both are set by the time Invoke returns.
        /// </summary>
        private void Up_ppt(string url, string file_id, string extraInfos)
        {
            string returnResult = string.Empty;

            if (this.InvokeRequired)
            {
                this.Invoke(new UpPPT(Up_ppt), url, file_id, extraInfos);
            }
            else
            {
                returnResult = this.uploadUtil.PerformUpload(Globals.ThisAddIn.PptApplication.ActivePresentation, url, ref this.errorMessage, file_id, false, extraInfos, true, GetWebMessage.Cookiemsg,false);
                this._retResult = returnResult;
            }
        }
        #endregion

        #region 上传按钮点击事件
        /// <summary>
        /// 上传按钮点击事件
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The description check runs only when OwnerId is non-empty, is not "-1", and differs
            // ordinally from PersonId. Otherwise DescribeContent is left as it was.
            if (string.CompareOrdinal(Globals.ThisAddIn._info.OwnerId, Globals.ThisAddIn._info.PersonId) != 0 &&
                string.CompareOrdinal(Globals.ThisAddIn._info.OwnerId, "-1") != 0 &&
                !string.IsNullOrEmpty(Globals.ThisAddIn._info.OwnerId))
            {
                DescribeContent = string.Empty;

                bool found_tbDescribe = false;
                TextBox tbDescribe = null;
                try
                {
                    // Searches only the direct children of panel2, matching the exact type name
                    // string, so TextBox subclasses and nested controls are not considered.
                    // Exceptions during the search are ignored.
                    foreach (System.Windows.Forms.Control control in this.panel2.Controls)
                    {
                        string type = control.GetType().ToString();
                        switch (type)
                        {
                            case "System.Windows.Forms.TextBox":
                                tbDescribe = control as TextBox;
                                if (tbDescribe != null && tbDescribe.Name == "tbDescribe")
                                {
                                    found_tbDescribe = true;
                                }
                                break;
                            default:
                                break;
                        }
                    }
                }
                catch (Exception) { }

                if (found_tbDescribe && tbDescribe != null)
                {
                    DescribeContent = tbDescribe.Text.Trim();
                    if (string.IsNullOrEmpty(DescribeContent))
                    {
                        DescribeContent = string.Empty;
                    }
                    else
                    {
                        // The 512-character limit is checked after Trim. Whitespace-only input is
                        // treated as empty and allowed.
                        if (DescribeContent.Length > 512)
                        {
                            MessageBox.Show("您输入的修改内容文字长度过长(最多512个字符)，请精简后再输入！", "上传提示");
                            return;
                        }
                    }
                }
            }


            InfoLog.write("点击上传按钮", true);
            label6.Visible = true;
            bool flag = false;
            bool flag_sh = false;
            // flag reports whether a chapter node is selected. Upload stops with a message when it
            // is false.
            CheckTreeAndName(ref flag, ref flag_sh);
            if (!flag)
            {
                MessageBox.Show("请在“章节目录”中选择上传节点！", "上传提示");
                return;
            }

            if (string.IsNullOrEmpty(textBox2.Text))
            {
                // The prompt reuses label6's text minus its last character, such as a trailing
                // colon.
                MessageBox.Show("请在“" + label6.Text.Substring(0, label6.Text.Length - 1) + "”中输入名称！", "上传提示");
                return;
            }

            if (textBox2.Text.Length > ThisAddIn.charLengthMes)
            {
                // The message wording is picked by searching the form title. Any title without the
                // two markers gets the generic resource message.
                if (this.Text.IndexOf("备课上传") != -1)
                {
                    MessageBox.Show("备课文件名的长度不能超过" + ThisAddIn.charLengthMes + "个字符！", "上传提示");
                }
                else if (this.Text.IndexOf("试卷上传") != -1)
                {
                    MessageBox.Show("试卷文件名的长度不能超过" + ThisAddIn.charLengthMes + "个字符！", "上传提示");
                }
                else
                {
                    MessageBox.Show("资源文件名的长度不能超过" + ThisAddIn.charLengthMes + "个字符！", "上传提示");
                }
                return;
            }

            InfoLog.write("开始上传", true);
            progressBarUpload.Maximum = 100;
            progressBarUpload.Value = 0;
            button3.Enabled = false;
            // Each case disables the other type switches and leaves the current type's own switch
            // enabled. An unlisted type changes none of them.
            switch (UploadType)
            {
                case EnumCloudUploadType.CloudUploadTypeBeike:
                    rdbCloudSave.Enabled = false;
                    rdbQuestion.Enabled = false;
                    rdbPaper.Enabled = false;
                    rdbResource.Enabled = false;
                    break;
                case EnumCloudUploadType.CloudUploadTypePaper:
                    rdbCloudSave.Enabled = false;
                    rdbQuestion.Enabled = false;
                    rdbBeiKe.Enabled = false;
                    rdbResource.Enabled = false;
                    break;
                case EnumCloudUploadType.CloudUploadTypeResource:
                    rdbCloudSave.Enabled = false;
                    rdbQuestion.Enabled = false;
                    rdbBeiKe.Enabled = false;
                    rdbPaper.Enabled = false;
                    break;
                case EnumCloudUploadType.CloudUploadTypeSave:
                    rdbResource.Enabled = false;
                    rdbQuestion.Enabled = false;
                    rdbBeiKe.Enabled = false;
                    rdbPaper.Enabled = false;
                    break;
                    //no default
            }
            // Exceptions while disabling are swallowed, so the upload thread still starts.
            try
            {
                textBox2.Enabled = false;
                dsTreeView1.Enabled = false;
                foreach (System.Windows.Forms.Control control in TypeFlow.Controls)
                {
                    control.Enabled = false;
                }
                foreach (System.Windows.Forms.Control control in shareRangePanel.Controls)
                {
                    control.Enabled = false;
                }
            }
            catch (Exception)
            {
            }
            // DoWork runs off the UI thread. The thread is kept in the upload field.
            upload = new Thread(DoWork);
            upload.Start();
        }
        #endregion

        #region 按钮状态与文件保存
        /// <summary>
        /// Undoes button1_Click's disabling for the same controls and the same per-type switch
        /// sets. It marshals through Invoke when called from the upload thread.
        /// </summary>
        private void ChangeButton_open()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new OpenButton(ChangeButton_open));
            }
            else
            {
                try
                {
                    // The inner catch swallows errors, so button3 is still re-enabled when
                    // enabling a control fails.
                    try
                    {
                        textBox2.Enabled = true;
                        dsTreeView1.Enabled = true;
                        foreach (System.Windows.Forms.Control control in TypeFlow.Controls)
                        {
                            control.Enabled = true;
                        }
                        foreach (System.Windows.Forms.Control control in shareRangePanel.Controls)
                        {
                            control.Enabled = true;
                        }
                        switch (UploadType)
                        {
                            case EnumCloudUploadType.CloudUploadTypeBeike:
                                rdbCloudSave.Enabled = true;
                                rdbQuestion.Enabled = true;
                                rdbPaper.Enabled = true;
                                rdbResource.Enabled = true;
                                break;
                            case EnumCloudUploadType.CloudUploadTypePaper:
                                rdbCloudSave.Enabled = true;
                                rdbQuestion.Enabled = true;
                                rdbBeiKe.Enabled = true;
                                rdbResource.Enabled = true;
                                break;
                            case EnumCloudUploadType.CloudUploadTypeResource:
                                rdbCloudSave.Enabled = true;
                                rdbQuestion.Enabled = true;
                                rdbBeiKe.Enabled = true;
                                rdbPaper.Enabled = true;
                                break;

                            case EnumCloudUploadType.CloudUploadTypeSave:
                                rdbResource.Enabled = true;
                                rdbQuestion.Enabled = true;
                                rdbBeiKe.Enabled = true;
                                rdbPaper.Enabled = true;
                                break;
                                //no default
                        }
                    }
                    catch (Exception)
                    {

                    }
                    button3.Enabled = true;

                }
                catch (Exception ex)
                {
                    InfoLog.write("更改按钮状态失败：" + ex.Message, true);
                }
            }
        }

        /// <summary>
        /// Routes the save to the UI thread through Invoke. Failures are only logged, so the caller
        /// cannot tell whether the save happened.
        /// </summary>
        private void save_ppt()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new SavePPT(save_ppt));
            }
            else
            {
                try
                {
                    Globals.ThisAddIn.PptApplication.ActivePresentation.Save();
                }
                catch (Exception ex)
                {
                    InfoLog.write("保存PPT错误：" + ex.Message, true);
                }
            }
        }
        private void saveAs_ppt(string path)
        {
            if (this.InvokeRequired)
            {
                // Invoke blocks the calling thread until the save finishes, so the file at path
                // exists by the time it returns unless an error was logged.
                this.Invoke(new SaveAsPPT(saveAs_ppt), path);
            }
            else
            {
                try
                {
                    Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType savetype = Microsoft.Office.Interop.PowerPoint.PpSaveAsFileType.ppSaveAsDefault;
                    try
                    {
                        // If SaveAs throws, SaveCopyAs writes to the same path instead. Unlike
                        // SaveAs, it leaves the open presentation attached to its current file.
                        Globals.ThisAddIn.PptApplication.ActivePresentation.SaveAs(path, savetype, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("另存为PPT错误：" + ex.Message + "保存路径为 " + path + "  saveas", true);
                        Globals.ThisAddIn.PptApplication.ActivePresentation.SaveCopyAs(path, savetype, Microsoft.Office.Core.MsoTriState.msoTriStateMixed);
                    }
                }
                catch (Exception ex)
                {
                    InfoLog.write("另存为PPT错误：" + ex.Message, true);
                }
            }
        }

        /// <summary>
        /// Unlike the PowerPoint helpers, this one does not marshal through Invoke. It runs on
        /// whatever thread calls it.
        /// </summary>
        private void saveAs_word(string tempPath)
        {
            try
            {
                object missing = System.Reflection.Missing.Value;
                object filePath = tempPath;
                object defaultFormat = WdSaveFormat.wdFormatDocumentDefault;
                // The format is chosen by extension, and the check is case-sensitive. "x.doc"
                // saves as wdFormatDocument, while "x.docx" or "x.DOC" saves as
                // wdFormatDocumentDefault.
                if (tempPath.EndsWith(".doc"))
                {
                    defaultFormat = WdSaveFormat.wdFormatDocument;
                }
                // Missing.Value leaves each optional COM argument at Word's default.
                object filePassword = System.Reflection.Missing.Value;
                object writePassword = System.Reflection.Missing.Value;
                object readOnlyRecommended = System.Reflection.Missing.Value;
                object embedTrueTypeFonts = System.Reflection.Missing.Value;
                object saveNativePictureFormat = System.Reflection.Missing.Value;
                object saveFormsData = System.Reflection.Missing.Value;
                // Interop SaveAs takes every argument by ref, which is why each value is boxed
                // into an object local first.
                Globals.ThisAddIn.WordApplication.ActiveDocument.SaveAs(ref filePath, ref defaultFormat, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing,
                    ref missing, ref missing, ref filePassword, ref writePassword, ref readOnlyRecommended, ref embedTrueTypeFonts, ref saveNativePictureFormat, ref saveFormsData);
            }
            catch (Exception ex)
            {
                InfoLog.write("另存为word错误：" + ex.Message, true);
            }
        }

        private void get_PptPath()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new GetPPTPath(get_PptPath));
            }
            else
            {
                try
                {
                    // Path is empty for a presentation that has never been saved. In that case
                    // save_localpath is left unchanged.
                    ppt_Path = Globals.ThisAddIn.PptApplication.ActivePresentation.Path;
                    if (!string.IsNullOrEmpty(ppt_Path))
                    {
                        save_localpath = ppt_Path + "\\" + Globals.ThisAddIn.PptApplication.ActivePresentation.Name;
                    }
                }
                catch (Exception ex)
                {
                    // On failure ppt_Path is reset to an empty string. save_localpath keeps
                    // whatever value it had before.
                    InfoLog.write("获取PPT文件路径错误：" + ex.Message, true);
                    ppt_Path = "";
                }
            }
        }
        #endregion
    }
}
