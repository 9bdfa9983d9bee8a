/*
 * Handles the ribbon's upload, save and library buttons, opening either a modal cloud-upload
 * dialog or a custom task pane for the clicked button. The shared threadflag field acts as a busy
 * guard for most handlers: while it is false a click only resets the button's checked state,
 * passes the running helper process to DSUtillity.HandleProcess, and returns. A handler that
 * proceeds sets threadflag to false and sets it back to true when it finishes, on success or on a
 * caught exception. lastBtn tracks the toggle button whose pane is showing, so only one stays
 * checked, and the keyboard hook is removed or reinstalled depending on which pane opens.
 */
using System;
using System.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Tools.Ribbon;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Utillity;
using SolroRa.Views;
using Microsoft.Office.Tools;
using Microsoft.Office.Interop.Word;
using SolroRa.Model;
using SolroRa.Interfaces;
using System.Management;
using log4net;
using SolroRa.Properties;

namespace SolroRa
{
    /// <summary>
    /// 工具栏的实现
    /// </summary>
    public partial class RibbonMain : RibbonBase
    {
        /// <summary>
        /// 备课/试卷上传按钮事件
        /// </summary>
        private void UpbeikeBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // A false threadflag means another handler is still running, so this click does not
            // open a second dialog.
            if (threadflag == false)
            {
                try
                {
                    RibbonToggleButton btn = sender as RibbonToggleButton;
                    // Clicking a toggle button flips its checked state, so it is cleared here
                    // because an upload button never stays pressed.
                    btn.Checked = false;

                    if (SubjectToolUserControl.proc != null)
                    {
                        // The helper process of the non-cache subject tool control is passed to
                        // the shared utility even though this click does nothing else.
                        DSUtillity.HandleProcess(SubjectToolUserControl.proc);
                    }
                }
                catch (Exception ex)
                {
                    System.Windows.Forms.MessageBox.Show(ex.Message, "提示");
                }

                return;
            }
            else
            {
                // Claims the busy flag; the end of the method sets it back to true after the
                // dialog closes.
                threadflag = false;
            }
            RibbonToggleButton tmpBtn = sender as RibbonToggleButton;
            // The button label chooses the mode: a label equal to "试卷上传" gives true (paper
            // upload), and any other label, or a non-toggle sender, gives false (lesson-prep
            // upload).
            bool flag = (tmpBtn != null && tmpBtn.Label.Equals("试卷上传")) ? true : false;

            RibbonToggleButton btn2 = sender as RibbonToggleButton;
            btn2.Checked = false;

            // The tag carries the subject label passed to CloudUpLoad; a tag of another type
            // leaves this null, and the exception this causes inside the try below is logged.
            ResourceAndTestBtnTagObj tag = btn2.Tag as ResourceAndTestBtnTagObj;
            // The keyboard hook is removed before the modal dialog opens.
            if (ThisAddIn.hook != null)
            {
                ThisAddIn.hook.UnHook();
            }

            // The current value is kept so it can be restored at the end, because it is forced to
            // false only while this dialog runs.
            bool isSecondaryWebMessage = Globals.ThisAddIn.IsSecondaryForWebmessage;
            try
            {
                Globals.ThisAddIn.IsSecondaryForWebmessage = false;
                CloudUpLoad cloud = new CloudUpLoad(tag.TagLabel, flag);
                cloud.ShowInTaskbar = false;
                cloud.StartPosition = FormStartPosition.CenterScreen;
                // The dialog opens only when the OSS client holds a non-empty access key id;
                // otherwise RM001 is logged and shown and nothing is uploaded.
                if (string.IsNullOrEmpty(Globals.ThisAddIn.ossClient.OSSAccessKeyId) == false)
                {
                    cloud.ShowDialog();
                    if (cloud.SuccededUpload)
                    {
                        string msg = string.Empty;
                        // A dialog that ends in secondary-edit mode reports a save, for example
                        // "试卷文档保存成功！" when flag is true; otherwise it reports a finished upload.
                        if (cloud._isSecondaryEdit)
                        {
                            msg = string.Format("{0}文档保存成功！\r\r", flag ? "试卷" : "备课");
                        }
                        else
                        {
                            msg = string.Format("{0}上传已完成！\r\r", flag ? "试卷" : "备课");
                        }
                        System.Windows.Forms.MessageBox.Show(msg, "提示", System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }
                else
                {
                    InfoLog.write("错误代码RM001:连接云存储服务器失败", true);
                    System.Windows.Forms.MessageBox.Show("错误代码RM001：连接云存储服务器身份验证异常，详细信息请参见日志！", "提示");
                }
            }
            catch (Exception exx)
            {
                InfoLog.write("错误代码RM001: 连接云存储服务器异常" + exx.Message, true);
            }

            // Restored and released on every path that passed the busy check, including after a
            // logged exception.
            Globals.ThisAddIn.IsSecondaryForWebmessage = isSecondaryWebMessage;
            threadflag = true;
        }

        /// <summary>
        /// 二次编辑试卷库事件
        /// </summary>
        private void UpBranetecBtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Unlike the other upload handlers, this one reads threadflag but never sets it, so it
            // does not block other handlers while its dialog is open.
            RibbonToggleButton btn2 = sender as RibbonToggleButton;

            if (threadflag == false)
            {
                try
                {
                    // When busy, the button is unchecked only if another button is the active pane
                    // button.
                    if (lastBtn != null && btn2 != lastBtn)
                        btn2.Checked = false;

                    // isCacheFlag selects which subject tool control's helper process is handled,
                    // matching the pane variant that ShowPan opens.
                    if (isCacheFlag == false)
                    {
                        if (SubjectToolUserControl.proc != null)
                        {
                            DSUtillity.HandleProcess(SubjectToolUserControl.proc);
                        }
                    }
                    else
                    {
                        if (SubjectToolUserControlCache.proc != null)
                        {
                            DSUtillity.HandleProcess(SubjectToolUserControlCache.proc);
                        }
                    }
                }
                catch { }

                return;
            }


            RibbonToggleButton btn = sender as RibbonToggleButton;
            btn.Checked = false;

            try
            {
                // Any open custom panes are removed when _changePanel is set, and failures are
                // ignored.
                if (_changePanel == true)
                    removeCustomPanes();
            }
            catch { }

            bool isSecondaryWebMessage = Globals.ThisAddIn.IsSecondaryForWebmessage;
            try
            {
             
                // Upload permissions are checked only when a CRM upload model is loaded; with no
                // model, the dialog opens without this check.
                if (ThisAddIn.crm_upload_model != null)
                {
                    //教师（学校资源库）
                    if (Globals.ThisAddIn.Owner == 1)
                    {
                        // An Owner value of 1 needs only resource or lesson-prep permission; for
                        // example, a model with only Question_flag set is rejected here but
                        // accepted in the branch below.
                        if (!ThisAddIn.crm_upload_model.Resource_flag && !ThisAddIn.crm_upload_model.Prepare_flag)
                        {
                            DsAlertNoCrmForm dsAlertNoCrmForm = new DsAlertNoCrmForm();
                            dsAlertNoCrmForm.ShowDialog();
                            // Jumps past the dialog to the empty label, so the original
                            // IsSecondaryForWebmessage value is still restored.
                            goto _End;
                        }
                    }
                    else
                    {
                        // Every other owner value is rejected only when all four permission flags
                        // are false.
                        if (!ThisAddIn.crm_upload_model.Resource_flag &&
                            !ThisAddIn.crm_upload_model.Question_flag &&
                            !ThisAddIn.crm_upload_model.Prepare_flag &&
                            !ThisAddIn.crm_upload_model.Paper_flag)
                        {
                            DsAlertNoCrmForm dsAlertNoCrmForm = new DsAlertNoCrmForm();
                            dsAlertNoCrmForm.ShowDialog();
                            goto _End;
                        }
                    }
                }

                // With no current subject, the ribbon tab label is passed to the helper; if the
                // subject is still null afterwards, the SubjectId read below throws and the catch
                // logs it.
                if (ThisAddIn._currentSubject == null)
                {
                    FunctionUtil.RibbonButtonGaveMsg(tmpTab.Label.Trim());
                }

                // The question types for the current semester and subject are fetched from the
                // server before the dialog opens.
                QusetionType_list pt1 = GetWebMessage.QT(
                    ThisAddIn._currentSemester.SemesterId,
                    ThisAddIn._currentSubject.SubjectId);

                // Clears the shared question type list so that it holds only the types just
                // fetched; an empty server list leaves it empty.
                Globals.ThisAddIn.QuestionTypeMap.RemoveRange(0, Globals.ThisAddIn.QuestionTypeMap.Count);

                SolroRa.Interfaces.QuestionType questionType;

                // Each server item is copied field by field into the type the add-in list holds,
                // keeping the server's order.
                foreach (SolroRa.Interface.QusetionType ques in pt1.Qt_list)
                {
                    questionType = new SolroRa.Interfaces.QuestionType()
                    {
                        Qt_id = ques.Qt_id,
                        Qt_name = ques.Qt_name,
                        Qt_type = ques.Qt_type
                    };

                    Globals.ThisAddIn.QuestionTypeMap.Add(questionType);
                }

                // The hook is removed only after the question types load, so a failed fetch leaves
                // it installed.
                if (ThisAddIn.hook != null)
                    ThisAddIn.hook.UnHook();

                UnionedCloudUploadForm cloud = new UnionedCloudUploadForm();

                // The trimmed ribbon tab label tells the unified dialog which subject it is
                // uploading for.
                cloud.SubjectName = tmpTab.Label.Trim();
                cloud.ShowDialog();

                if (cloud.SuccededUpload)
                {
                    string msg = string.Empty;
                    // Four upload types produce a message; any other value leaves msg empty, so no
                    // message box appears.
                    switch (cloud.UploadType)
                    {
                        case EnumCloudUploadType.CloudUploadTypeBeike:
                            msg = string.Format("{0}上传已完成！\r\r", "备课");
                            break;
                        case EnumCloudUploadType.CloudUploadTypePaper:
                            msg = string.Format("{0}上传已完成！\r\r", "试卷");
                            break;
                        case EnumCloudUploadType.CloudUploadTypeSave:
                            msg = string.Format("文档保存成功！\r\r");
                            break;
                        case EnumCloudUploadType.CloudUploadTypeResource:
                            msg = string.Format("{0}上传已完成！\r\r", "资源");
                            break;
                    }

                    if (!string.IsNullOrEmpty(msg))
                    {
                        System.Windows.Forms.MessageBox.Show(msg, "提示", System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }
            // Target of both permission-denied jumps; the empty statement gives the label
            // something to attach to.
            _End:
                ;
            }
            catch (Exception exx)
            {
                InfoLog.write("二次编辑时发生异常: " + exx.Message, true);
            }
            // Only the web-message flag is restored here, because this handler never changed
            // threadflag.
            Globals.ThisAddIn.IsSecondaryForWebmessage = isSecondaryWebMessage;
        }




        /// <summary>
        /// 上传按钮事件
        /// </summary>
        private void uploadbtn_Click(object sender, RibbonControlEventArgs e)
        {
            // Same busy guard as the lesson-prep button: while threadflag is false, the click only
            // unchecks the button and handles the helper process.
            if (threadflag == false)
            {
                try
                {
                    RibbonToggleButton btn = sender as RibbonToggleButton;
                    btn.Checked = false;

                    if (SubjectToolUserControl.proc != null)
                    {
                        DSUtillity.HandleProcess(SubjectToolUserControl.proc);
                    }
                }
                catch
                {
                }

                return;
            }
            else
            {
                threadflag = false;
            }

            RibbonToggleButton tmpBtn = sender as RibbonToggleButton;

            try
            {

                // The tag label is used both as the fallback subject name and as the dialog's
                // subject name.
                ResourceAndTestBtnTagObj tag = tmpBtn.Tag as ResourceAndTestBtnTagObj;
                if (ThisAddIn._currentSubject == null)
                {
                    FunctionUtil.RibbonButtonGaveMsg(tag.TagLabel.Trim());
                }

                QusetionType_list pt1 = GetWebMessage.QT(
                    ThisAddIn._currentSemester.SemesterId,
                    ThisAddIn._currentSubject.SubjectId);

                // As in the secondary-edit handler, the shared question type list is replaced with
                // the server's list for the current semester and subject.
                Globals.ThisAddIn.QuestionTypeMap.RemoveRange(0, Globals.ThisAddIn.QuestionTypeMap.Count);

                SolroRa.Interfaces.QuestionType qut;

                foreach (SolroRa.Interface.QusetionType ques in pt1.Qt_list)
                {
                    qut = new SolroRa.Interfaces.QuestionType()
                    {
                        Qt_id = ques.Qt_id,
                        Qt_name = ques.Qt_name,
                        Qt_type = ques.Qt_type
                    };

                    Globals.ThisAddIn.QuestionTypeMap.Add(qut);
                }

                // The button is unchecked only after the question types load; the catch below
                // unchecks it when loading fails.
                tmpBtn.Checked = false;

                if (ThisAddIn.hook != null)
                    ThisAddIn.hook.UnHook();


                UnionedCloudUploadForm cloud = new UnionedCloudUploadForm();

                // Unlike the secondary-edit handler, the label is passed untrimmed.
                cloud.SubjectName = tag.TagLabel;
                cloud.ShowDialog();

                if (cloud.SuccededUpload)
                {
                    string msg = string.Empty;
                    // This switch has no resource case, so a resource upload finishes without a
                    // message box.
                    switch (cloud.UploadType)
                    {
                        case EnumCloudUploadType.CloudUploadTypeBeike:
                            msg = string.Format("{0}上传已完成！\r\r", "备课");
                            break;
                        case EnumCloudUploadType.CloudUploadTypePaper:
                            msg = string.Format("{0}上传已完成！\r\r", "试卷");
                            break;
                        case EnumCloudUploadType.CloudUploadTypeSave:
                            msg = string.Format("文档保存成功！\r\r");
                            break;
                    }

                    if (!string.IsNullOrEmpty(msg))
                    {
                        System.Windows.Forms.MessageBox.Show(msg, "提示", System.Windows.Forms.MessageBoxButtons.OK,
                            System.Windows.Forms.MessageBoxIcon.Asterisk);
                    }
                }

            }
            catch (System.Exception ex)
            {
                // Any failure, from fetching question types to the dialog, is reported as RM008
                // after the button is unchecked.
                tmpBtn.Checked = false;
                InfoLog.write("服务器返回数据为空，学科名称获取学段与学科ID信息失败" + ex.Message, true);
                System.Windows.Forms.MessageBox.Show("错误代码RM008：获取服务器接口信息错误：无法连接到远程服务器！", "提示");
            }
            finally
            {
                // Runs on every exit after the busy check, so the flag is always released.
                threadflag = true;
            }

        }

        /// <summary>
        /// Opens the task pane for a library, editing or structure button; the label picks a
        /// library pane, and any other button falls back to a structure pane chosen by the
        /// StructsObject tag's Show_type.
        /// </summary>
        private void ShowPan(object sender, RibbonControlEventArgs e)
        {
            if (threadflag == false)
            {
                try
                {
                    RibbonToggleButton btn = sender as RibbonToggleButton;
                    // While busy, the active pane button is kept checked and any other clicked
                    // button is unchecked, so the ribbon keeps showing which pane is open.
                    if (lastBtn != null && btn != lastBtn)
                        btn.Checked = false;
                    else
                        btn.Checked = true;

                    if (isCacheFlag == false)
                    {
                        if (SubjectToolUserControl.proc != null)
                        {
                            DSUtillity.HandleProcess(SubjectToolUserControl.proc);
                        }
                    }
                    else
                    {
                        if (SubjectToolUserControlCache.proc != null)
                        {
                            DSUtillity.HandleProcess(SubjectToolUserControlCache.proc);
                        }
                    }
                }
                catch { }

                return;
            }

            // Claims the busy flag; both the normal end and the catch set it back to true.
            threadflag = false;
            _changePanel = false;

            string tmpLabel;
            RibbonToggleButton tmpBtn = sender as RibbonToggleButton;
            tmpLabel = tmpBtn.Label;
            ResourceAndTestBtnTagObj tag = tmpBtn.Tag as ResourceAndTestBtnTagObj;
            // Only one of these casts succeeds for a given button: library buttons carry a
            // ResourceAndTestBtnTagObj and structure buttons a StructsObject, and the other cast
            // yields null.
            StructsObject tag1 = tmpBtn.Tag as StructsObject;

            // The previously active button is released so only one pane button is checked at a
            // time.
            if (lastBtn != null && lastBtn != sender)
            {
                lastBtn.Checked = false;
            }

            // A second click on the active button would uncheck it, so it is set checked again and
            // its pane is reloaded below.
            if (lastBtn == sender)
            {
                (sender as RibbonToggleButton).Checked = true;
            }

            //允许进行其他事件操作
            System.Windows.Forms.Application.DoEvents();

            // Recorded before the pane opens, so the busy branch above can compare later clicks
            // against it.
            lastBtn = (sender as RibbonToggleButton);

            try
            {
                if (_changePanel == true)
                    removeCustomPanes();
            }
            catch { }

            try
            {
                // Stays true when the label matches no case, or when the matching pane's control
                // is null; either way the structure-pane fallback below runs.
                bool isDiver = true;

                switch (tmpLabel)
                {
                    case "试卷库":
                        if (ThisAddIn.hook != null)
                            ThisAddIn.hook.UnHook();

                        // The pane is looked up or created by its key, with the tag label appended
                        // as a suffix; the same pattern repeats in the other cases.
                        getToolPane("shijuanku", "-" + tag.TagLabel.Trim());
                        if (CloudPaperControl != null)
                        {
                            CloudPaperControl.Tag = tmpBtn;
                            // BeginInvoke queues the page load on the control's thread, so this
                            // handler returns without waiting for the load to finish.
                            CloudPaperControl.BeginInvoke(new Action<string>(CloudPaperControl.InitPage), tag.TagLabel.Trim());
                            isDiver = false;
                        }
                        break;
                    case "备课库":
                        if (ThisAddIn.hook != null)
                            ThisAddIn.hook.UnHook();

                        getToolPane("beikeku", "-" + tag.TagLabel.Trim());
                        if (PrepareControl != null)
                        {
                            PrepareControl.Tag = tmpBtn;
                            PrepareControl.BeginInvoke(new Action<string>(PrepareControl.InitPage), tag.TagLabel.Trim());
                            isDiver = false;
                        }
                        break;
                    case "试题库":
                        if (ThisAddIn.hook != null)
                            ThisAddIn.hook.UnHook();

                        getToolPane("shitiku", "-" + tag.TagLabel.Trim());
                        if (QuesControl != null)
                        {
                            QuesControl.Tag = tmpBtn;
                            QuesControl.BeginInvoke(new Action<string>(QuesControl.InitPage), tag.TagLabel.Trim());
                            isDiver = false;
                        }
                        break;
                    case "资源库":
                        if (ThisAddIn.hook != null)
                            ThisAddIn.hook.UnHook();

                        getToolPane("ziyuanku", "-" + tag.TagLabel.Trim());
                        if (RuserControl != null)
                        {
                            RuserControl.Tag = tmpBtn;
                            RuserControl.BeginInvoke(RuserControl.InitPage, tag.TagLabel.Trim());
                            isDiver = false;
                        }
                        break;
                    case "试题编辑":
                        try
                        {
                            // The question editing pane removes and then reinstalls the hook; if
                            // that fails, the error is logged and the hook is left removed.
                            if (ThisAddIn.hook != null)
                            {
                                ThisAddIn.hook.UnHook();
                                ThisAddIn.hook.InitHook();
                            }
                        }
                        catch (Exception exx)
                        {
                            InfoLog.write("弹出试题编辑面板时钩子出错,停止使用钩子", true);
                            InfoLog.write(exx.Message, true);
                            if (ThisAddIn.hook != null)
                                ThisAddIn.hook.UnHook();
                        }
                        getToolPane("shiti", "-" + tag.TagLabel.Trim());

                        if (MainControl != null)
                        {
                            MainControl.Tag = tmpBtn;
                            // Unlike the library panes, this load runs synchronously before the
                            // pane is shown.
                            MainControl.InitLoad(tag.TagLabel.Trim());
                            isDiver = false;
                        }
                        break;

                }

                // On the fallback path the Tag is cast directly, so a button whose Tag is not a
                // StructsObject throws, and the outer catch releases threadflag without showing
                // the pane.
                if (isDiver)
                {
                    if (isCacheFlag == false)
                    {
                        string type = ((StructsObject)tmpBtn.Tag).Show_type;
                        switch (type)
                        {
                            // Show_type "1" opens the subject tool pane; "4" and any other value
                            // open nothing, but the task pane is still made visible below.
                            case "1":
                                {
                                    getToolPane("gongju", "-" + tag1.Structure_name.Trim());
                                    if (subjectControl != null)
                                    {

                                        //备课隐藏生成资源包技术部
                                        subjectControl.panel1.Visible = false;
                                        // The structure id, structure name and the button's
                                        // Description are passed to the control, after its panel1
                                        // is hidden.
                                        subjectControl.BeginInvoke(subjectControl.InitPage, tag1.Structure_id.Trim(), tag1.Structure_name.Trim(), tmpBtn.Description.Trim());
                                        break;
                                    }
                                    break;
                                }
                            case "4":
                                break;
                        }
                    }
                    else
                    {
                        string type = ((StructsObject)tmpBtn.Tag).Show_type;
                        switch (type)
                        {
                            case "1":
                                {
                                    getToolPane("gongjucache", "-" + tag1.Structure_name.Trim());
                                    // The cache variant uses its own pane key and control, and
                                    // also passes the tag's Scheme_id.
                                    if (subjectControlCache != null)
                                    {
                                        //传递方案ID
                                        subjectControlCache.BeginInvoke(subjectControlCache.InitPage, tag1.Structure_id.Trim(), tag1.Structure_name.Trim(), tmpBtn.Description.Trim(), tag1.Scheme_id.Trim());
                                        break;
                                    }
                                    break;
                                }
                            case "4":
                                break;
                        }
                    }
                }
                // The task pane is shown only if it exists; this handler never creates it
                // directly.
                if (myTaskPane != null)
                    myTaskPane.Visible = true;
                threadflag = true;
            }
            catch
            {
                // Any failure still releases the busy flag, so later clicks are not locked out.
                threadflag = true;
            }
        }


        /// <summary>
        /// Works like ShowPan but uses GlobalgetToolPane with a null third argument and handles
        /// only the five labelled panes, with no structure-pane fallback.
        /// </summary>
        private void GloalShowPan(object sender, RibbonControlEventArgs e)
        {
            if (threadflag == false)
            {
                try
                {
                    RibbonToggleButton btn = sender as RibbonToggleButton;
                    if (lastBtn != null && btn != lastBtn)
                        btn.Checked = false;
                    else
                        btn.Checked = true;

                    if (isCacheFlag == false)
                    {
                        if (SubjectToolUserControl.proc != null)
                        {
                            DSUtillity.HandleProcess(SubjectToolUserControl.proc);
                        }
                    }
                    else
                    {
                        if (SubjectToolUserControlCache.proc != null)
                        {
                            DSUtillity.HandleProcess(SubjectToolUserControlCache.proc);
                        }
                    }
                }
                catch { }

                return;
            }

            threadflag = false;
            _changePanel = false;

            string tmpLabel;
            RibbonToggleButton tmpBtn = sender as RibbonToggleButton;
            tmpLabel = tmpBtn.Label;
            ResourceAndTestBtnTagObj tag = tmpBtn.Tag as ResourceAndTestBtnTagObj;

            if (lastBtn != null && lastBtn != sender)
            {
                lastBtn.Checked = false;
                // The previously active button's layout is resumed and redone after it is
                // unchecked.
                lastBtn.ResumeLayout();
                lastBtn.PerformLayout();
            }

            if (lastBtn == sender)
            {
                (sender as RibbonToggleButton).Checked = true;
            }

            lastBtn = (sender as RibbonToggleButton);

            try
            {
                if (_changePanel == true)
                    removeCustomPanes();
            }
            catch { }

            try
            {
                switch (tmpLabel)
                {
                    case "试卷库":
                        if (ThisAddIn.hook != null)
                            ThisAddIn.hook.UnHook();

                        // Each library case opens its pane through GlobalgetToolPane, passing null
                        // as the third argument, then queues the control's page load.
                        GlobalgetToolPane("shijuanku", "-" + tag.TagLabel.Trim(), null);
                        if (CloudPaperControl != null)
                        {
                            CloudPaperControl.Tag = tmpBtn;
                            CloudPaperControl.BeginInvoke(new Action<string>(CloudPaperControl.InitPage), tag.TagLabel.Trim());
                        }
                        break;
                    case "备课库":
                        if (ThisAddIn.hook != null)
                            ThisAddIn.hook.UnHook();

                        GlobalgetToolPane("beikeku", "-" + tag.TagLabel.Trim(), null);

                        if (PrepareControl != null)
                        {
                            PrepareControl.Tag = tmpBtn;
                            PrepareControl.BeginInvoke(new Action<string>(PrepareControl.InitPage), tag.TagLabel.Trim());
                        }
                        break;
                    case "试题库":
                        if (ThisAddIn.hook != null)
                            ThisAddIn.hook.UnHook();

                        GlobalgetToolPane("shitiku", "-" + tag.TagLabel.Trim(), null);

                        if (QuesControl != null)
                        {
                            QuesControl.Tag = tmpBtn;
                            QuesControl.BeginInvoke(new Action<string>(QuesControl.InitPage), tag.TagLabel.Trim());
                        }
                        break;
                    case "资源库":
                        if (ThisAddIn.hook != null)
                            ThisAddIn.hook.UnHook();

                        GlobalgetToolPane("ziyuanku", "-" + tag.TagLabel.Trim(), null);
                        if (RuserControl != null)
                        {
                            RuserControl.Tag = tmpBtn;
                            RuserControl.BeginInvoke(RuserControl.InitPage, tag.TagLabel.Trim());
                        }
                        break;
                    case "试题编辑":
                        try
                        {
                            if (ThisAddIn.hook != null)
                            {
                                ThisAddIn.hook.UnHook();
                                ThisAddIn.hook.InitHook();
                            }
                        }
                        catch (Exception exx)
                        {
                            InfoLog.write("弹出试题编辑面板时钩子出错,停止使用钩子", true);
                            InfoLog.write(exx.Message, true);
                            if (ThisAddIn.hook != null)
                                ThisAddIn.hook.UnHook();
                        }
                        GlobalgetToolPane("shiti", "-" + tag.TagLabel.Trim(), null);

                        if (MainControl != null)
                        {
                            MainControl.Tag = tmpBtn;
                            MainControl.InitLoad(tag.TagLabel.Trim());
                        }
                        break;
                }

                // The pane is shown without a null check; if myTaskPane is null, the catch below
                // only releases the busy flag.
                myTaskPane.Visible = true;
                threadflag = true;
            }
            catch
            {
                // Releasing the flag here keeps a failed pane switch from blocking later ribbon
                // clicks.
                threadflag = true;
            }
        }

    }
}
