/*
 * Ribbon click handlers for an Office add-in that open upload dialogs and show library or tool
 * task panes. Every handler first checks the shared threadflag. When it is false, another handler
 * is busy, so the click only resets the toggle state and passes the running tool process to
 * DSUtillity.HandleProcess. When it is true, the handler does its work. Across the handlers,
 * lastBtn tracks the selected pane button, isCacheFlag picks the cached or uncached tool control,
 * and the keyboard hook is unhooked before dialogs or panes open. The upload handlers also rebuild
 * QuestionTypeMap or save and restore IsSecondaryForWebmessage.
 */
namespace AlvaVo {
    using AlvaVo.Model;
    using AlvaVo.Utillity;
    using AlvaVo.Views;
    using Microsoft.Office.Tools.Ribbon;
    using System;
    
    
    public partial class RibbonMain : RibbonBase {
        
        /// <summary>
        /// Opens the single-kind CloudUpLoad dialog for a paper or lesson-prep upload, or for
        /// saving a second edit. It clears threadflag while it works and sets it back to true at
        /// the end.
        /// </summary>
        private void UpbeikeBtn_Click(object sender, RibbonControlEventArgs e) {
            // Busy path: another handler holds threadflag, so this click only unpresses the button
            // and passes the tool control's process to HandleProcess.
            if ((threadflag == false)) {
                try {
                    RibbonToggleButton tmpBtn = (sender as RibbonToggleButton);
                    tmpBtn.Checked = false;
                    if ((Views.SubjectToolUserControl.proc != null)) {
                        AlvaVo.Utillity.DSUtillity.HandleProcess(Views.SubjectToolUserControl.proc);
                    }
                }
                catch (Exception e1) {
                    System.Windows.Forms.MessageBox.Show(e1.Message, "提示");
                }
            }
            else {
                threadflag = false;
                RibbonToggleButton tb = sender as RibbonToggleButton;
                bool subjectflag;
                // The kind of upload comes from the button label. If the label equals "试卷上传" it is
                // a paper upload and subjectflag is true. Any other label, or a sender that is not
                // a toggle button, gives false, which means lesson prep.
                if ((((tb != null) 
                            && tb.Label.Equals("试卷上传")) 
                            == true)) {
                    subjectflag = true;
                }
                else {
                    subjectflag = false;
                }
                RibbonToggleButton tmpBtn = sender as RibbonToggleButton;
                // A toggle button flips its Checked state on each click, so it is reset here to
                // keep the upload button from staying pressed.
                tmpBtn.Checked = false;
                // The tag must be a ResourceAndTestBtnTagObj. If it is not, t is null, t.TagLabel
                // below throws, and the catch only logs the error.
                ResourceAndTestBtnTagObj t = tmpBtn.Tag as ResourceAndTestBtnTagObj;
                if ((ThisAddIn.hook != null)) {
                    // The hook is removed before the modal dialog opens.
                    ThisAddIn.hook.UnHook();
                }
                // 获取二次编辑时原数据的IsSecondaryForWebmessage值
                bool IsSecondaryForWebmessageTemp = global::AlvaVo.Globals.ThisAddIn.IsSecondaryForWebmessage;
                // 如果此处是二次编辑，则将IsSecondaryForWebmessage值设为flase，不用判定不关闭文档
                global::AlvaVo.Globals.ThisAddIn.IsSecondaryForWebmessage = false;
                try {
                    // The dialog receives the tag label and the paper/lesson-prep flag. Both
                    // decide what it uploads.
                    CloudUpLoad vctrl = new CloudUpLoad(t.TagLabel, subjectflag);
                    vctrl.ShowInTaskbar = false;
                    vctrl.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
                    // The dialog is shown only if the OSS client has an access key id. An empty or
                    // null id skips the upload and reports error RM001 both in the log and in a
                    // message box.
                    if ((string.IsNullOrEmpty(global::AlvaVo.Globals.ThisAddIn.ossClient.OSSAccessKeyId) == false)) {
                        vctrl.ShowDialog();
                        // Nothing is shown when the dialog closes without a successful upload.
                        if (vctrl.SuccededUpload) {
                            string bannerString = string.Empty;
                            // The banner wording depends on the dialog's mode and the flag. A
                            // second edit of a paper gives the "试卷文档保存成功" (paper document saved)
                            // text. A first lesson-prep upload gives the "备课上传已完成" (lesson-prep
                            // upload complete) text.
                            if (vctrl._isSecondaryEdit) {
                                bannerString = string.Format("{0}文档保存成功！\r\r", (subjectflag ? "试卷" : "备课"));
                            }
                            else {
                                bannerString = string.Format("{0}上传已完成！\r\r", (subjectflag ? "试卷" : "备课"));
                            }
                            System.Windows.Forms.MessageBox.Show(bannerString, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        }
                    }
                    else {
                        AlvaVo.Utillity.InfoLog.write("错误代码RM001:连接云存储服务器失败", true);
                        System.Windows.Forms.MessageBox.Show(@"错误代码RM001：连接云存储服务器身份验证异常，详细信息请参见日志！", "提示");
                    }
                }
                catch (Exception exp) {
                    // Exceptions here are only logged; the user gets no message box.
                    AlvaVo.Utillity.InfoLog.write("错误代码RM001: 连接云存储服务器异常" + exp.Message, true);
                }
                // 还原IsSecondaryForWebmessage
                global::AlvaVo.Globals.ThisAddIn.IsSecondaryForWebmessage = IsSecondaryForWebmessageTemp;
                // The restore of IsSecondaryForWebmessage just above and this reset of threadflag
                // run on every path that leaves the try/catch. This frees other ribbon handlers
                // again.
                threadflag = true;
            }
        }
        
        /// <summary>
        /// Opens the combined upload form for the current ribbon tab's subject after checking CRM
        /// permissions. Unlike the other handlers, it never changes threadflag.
        /// </summary>
        private void UpBranetecBtn_Click(object sender, RibbonControlEventArgs e) {
            RibbonToggleButton rtmpBtn = sender as RibbonToggleButton;
            if ((threadflag == false)) {
                try {
                    // In the busy path, a click on a button other than the selected one is undone.
                    // A click on the selected button keeps whatever state the click gave it.
                    if (((lastBtn != null) 
                                && (rtmpBtn != lastBtn))) {
                        rtmpBtn.Checked = false;
                    }
                    // isCacheFlag decides which tool control's process, the cached one or the
                    // uncached one, is handed to HandleProcess.
                    if ((isCacheFlag == false)) {
                        if ((Views.SubjectToolUserControl.proc != null)) {
                            AlvaVo.Utillity.DSUtillity.HandleProcess(Views.SubjectToolUserControl.proc);
                        }
                    }
                    else {
                        if ((Views.SubjectToolUserControlCache.proc != null)) {
                            AlvaVo.Utillity.DSUtillity.HandleProcess(Views.SubjectToolUserControlCache.proc);
                        }
                    }
                }
                catch {
                }
            }
            else {
                // The button is unpressed at once. It acts as a command and not as a pane
                // selector.
                rtmpBtn.Checked = false;
                try {
                    // Open custom panes are removed only when _changePanel is set. Any exception
                    // is ignored.
                    if (_changePanel) {
                        removeCustomPanes();
                    }
                }
                catch {
                }
                // The flag is saved and restored after the catch, but this method never changes it
                // itself.
                bool IsSecondaryForWebmessageTemp = global::AlvaVo.Globals.ThisAddIn.IsSecondaryForWebmessage;
                try {
                    // CRM gating applies only when an upload model exists. With no model, the
                    // upload goes ahead without checks.
                    if ((ThisAddIn.crm_upload_model != null)) {
                        // When Owner is 1, only the resource or lesson-prep permission counts. For
                        // other owners, any of the resource, question, lesson-prep or paper
                        // permissions is enough. For example, an owner 1 who has only Paper_flag
                        // is refused.
                        if ((Globals.ThisAddIn.Owner == 1)) {
                            if (((ThisAddIn.crm_upload_model.Resource_flag
                                        || ThisAddIn.crm_upload_model.Prepare_flag) 
                                        == false)) {
                                DsAlertNoCrmForm dsAlertNoCrmForm = new DsAlertNoCrmForm();
                                dsAlertNoCrmForm.ShowDialog();
                                // A refused user sees the no-CRM dialog, and the method returns
                                // before the upload form opens.
                                return;
                            }
                        }
                        else {
                            if ((((ThisAddIn.crm_upload_model.Resource_flag 
                                        || ThisAddIn.crm_upload_model.Question_flag) 
                                        || ThisAddIn.crm_upload_model.Prepare_flag) 
                                        || ThisAddIn.crm_upload_model.Paper_flag) == false) {
                                DsAlertNoCrmForm dsAlertNoCrmForm = new DsAlertNoCrmForm();
                                dsAlertNoCrmForm.ShowDialog();
                                return;
                            }
                        }
                    }

                    // _currentSubject must not be null by the next line. If it is still null
                    // there, the dereference throws and the catch below logs it.
                    if ((ThisAddIn._currentSubject == null)) {
                        AlvaVo.Interfaces.FunctionUtil.RibbonButtonGaveMsg(tmpTab.Label.Trim());
                    }
                    // This fetches the question types for the current semester and subject from
                    // the server. A network failure ends up in the catch below.
                    AlvaVo.Interface.QusetionType_list q_list = AlvaVo.Interface.GetWebMessage.QT(ThisAddIn._currentSemester.SemesterId, ThisAddIn._currentSubject.SubjectId);  //当前版本对应的题目类型对象集合；

                    // The shared list is emptied in place, then refilled, so entries from earlier
                    // clicks do not pile up.
                    Globals.ThisAddIn.QuestionTypeMap.RemoveRange(0, Globals.ThisAddIn.QuestionTypeMap.Count);  //先清空中间类

                    AlvaVo.Interfaces.QuestionType q_Type;
                    // Each server question type is copied field by field (id, name, type) into the
                    // add-in's own QuestionType class.
                    foreach (AlvaVo.Interface.QusetionType q in q_list.Qt_list) {
                        q_Type = new AlvaVo.Interfaces.QuestionType();
                        q_Type.Qt_id = q.Qt_id;
                        q_Type.Qt_name = q.Qt_name;
                        q_Type.Qt_type = q.Qt_type;
                        Globals.ThisAddIn.QuestionTypeMap.Add(q_Type);
                        //将当前学科的所有题目类型（包括自定义题型）封装在中间类，供其他地方调用；
                    }
                    // The hook is removed before the modal form is shown.
                    if ((ThisAddIn.hook != null)) {
                        ThisAddIn.hook.UnHook();
                    }

                    // The form gets the trimmed tab label as the subject name and is shown
                    // modally. Its result is read after it closes.
                    UnionedCloudUploadForm unionedUploadForm = new UnionedCloudUploadForm();
                    unionedUploadForm.SubjectName = tmpTab.Label.Trim();
                    unionedUploadForm.ShowDialog();
                    if (unionedUploadForm.SuccededUpload) {
                        string bannerString = string.Empty;
                        // The banner is chosen by upload type. Lesson prep, paper and resource
                        // uploads say the upload is complete, and a save says the document was
                        // saved. Any other type leaves the banner empty, so no message box
                        // appears.
                        switch (unionedUploadForm.UploadType) {
                            case EnumCloudUploadType.CloudUploadTypeBeike:
                                bannerString = string.Format("{0}上传已完成！\r\r", "备课");
                                break;
                            case EnumCloudUploadType.CloudUploadTypePaper:
                                bannerString = string.Format("{0}上传已完成！\r\r", "试卷");
                                break;
                            case EnumCloudUploadType.CloudUploadTypeSave:
                                bannerString = string.Format("文档保存成功！\r\r");
                                break;
                            case EnumCloudUploadType.CloudUploadTypeResource:
                                bannerString = string.Format("{0}上传已完成！\r\r", "资源"); 
                                break;
                        }
                        if ((!string.IsNullOrEmpty(bannerString))) {
                            System.Windows.Forms.MessageBox.Show(bannerString, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        }
                    }
                }
                catch (Exception e1) {
                    // Every exception, including server errors from the question-type fetch, is
                    // logged under a second-edit message. The user sees nothing.
                    AlvaVo.Utillity.InfoLog.write("二次编辑时发生异常: " + e1.Message, true);
                }

                // 还原IsSecondaryForWebmessage
                global::AlvaVo.Globals.ThisAddIn.IsSecondaryForWebmessage = IsSecondaryForWebmessageTemp;
            }
        }
        
        /// <summary>
        /// Opens the combined upload form for the subject named in the button tag. It holds
        /// threadflag false for the duration and restores it in finally.
        /// </summary>
        private void uploadbtn_Click(object sender, RibbonControlEventArgs e) {
            if ((threadflag == false)) {
                try {
                    RibbonToggleButton tmpBtn = (sender as RibbonToggleButton);
                    tmpBtn.Checked = false;
                    if ((Views.SubjectToolUserControl.proc != null)) {
                        AlvaVo.Utillity.DSUtillity.HandleProcess(Views.SubjectToolUserControl.proc);
                    }                  
                }
                catch {
                }
            }
            else {
                // The busy flag is taken here. The finally block at the end gives it back even
                // after an exception.
                threadflag = false;
                RibbonToggleButton tmpBtn = sender as RibbonToggleButton;

                try {
                    // The tag's TagLabel serves both as the subject name for the not-selected
                    // message and as the form's subject.
                    ResourceAndTestBtnTagObj tagObj = tmpBtn.Tag as ResourceAndTestBtnTagObj;
                    if ((ThisAddIn._currentSubject == null)) {
                        AlvaVo.Interfaces.FunctionUtil.RibbonButtonGaveMsg(tagObj.TagLabel.Trim());
                    }
                    // This has the same null-subject requirement as in UpBranetecBtn_Click. If
                    // _currentSubject is null here, the dereference throws and the catch shows
                    // RM008.
                    AlvaVo.Interface.QusetionType_list q_list = AlvaVo.Interface.GetWebMessage.QT(ThisAddIn._currentSemester.SemesterId, ThisAddIn._currentSubject.SubjectId);  //当前版本对应的题目类型对象集合；

                    // QuestionTypeMap is emptied and rebuilt from the server list so the upload
                    // form sees only the current subject's types.
                    Globals.ThisAddIn.QuestionTypeMap.RemoveRange(0, Globals.ThisAddIn.QuestionTypeMap.Count);  //先清空中间类

                    AlvaVo.Interfaces.QuestionType q_Type;
                    foreach (AlvaVo.Interface.QusetionType q in q_list.Qt_list) {
                        q_Type = new AlvaVo.Interfaces.QuestionType();
                        q_Type.Qt_id = q.Qt_id;
                        q_Type.Qt_name = q.Qt_name;
                        q_Type.Qt_type = q.Qt_type;
                        Globals.ThisAddIn.QuestionTypeMap.Add(q_Type);  
                        //将当前学科的所有题目类型（包括自定义题型）封装在中间类，供其他地方调用；
                    }
                    // The button is unpressed only after the question types load. If the load
                    // fails, the catch unpresses it instead.
                    tmpBtn.Checked = false;
                    if ((ThisAddIn.hook != null)) {
                        ThisAddIn.hook.UnHook();
                    }
                    UnionedCloudUploadForm unionedUploadForm = new UnionedCloudUploadForm();
                    unionedUploadForm.SubjectName = tagObj.TagLabel;
                    unionedUploadForm.ShowDialog();
                    if (unionedUploadForm.SuccededUpload) {
                        string bannerString = string.Empty;
                        // Only three upload types are handled here. A resource upload, unlike in
                        // UpBranetecBtn_Click, gives an empty banner and no message box.
                        switch (unionedUploadForm.UploadType) {
                            case EnumCloudUploadType.CloudUploadTypeBeike:
                                bannerString = string.Format("{0}上传已完成！\r\r", "备课");
                                break;
                            case EnumCloudUploadType.CloudUploadTypePaper:
                                bannerString = string.Format("{0}上传已完成！\r\r", "试卷");
                                break;
                            case EnumCloudUploadType.CloudUploadTypeSave:
                                bannerString = string.Format("文档保存成功！\r\r");
                                break;
                        }
                        if ((!string.IsNullOrEmpty(bannerString))) {
                            System.Windows.Forms.MessageBox.Show(bannerString, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Asterisk);
                        }
                    }
                }
                catch(Exception exp) {
                    // Any failure in the block, not only a connection error, is logged and
                    // reported as error RM008 in a message box.
                    tmpBtn.Checked = false;
                    AlvaVo.Utillity.InfoLog.write("服务器返回数据为空，学科名称获取学段与学科ID信息失败" + exp.Message, true);
                    System.Windows.Forms.MessageBox.Show("错误代码RM008：获取服务器接口信息错误：无法连接到远程服务器！", "提示");
                }
                finally {
                    // This runs on every exit, including the early throw paths, so the ribbon
                    // never stays locked.
                    threadflag = true;
                }
            }
        }
        
        /// <summary>
        /// Shows a library, question-editing or tool task pane for the clicked toggle button, and
        /// keeps only that button pressed. Library buttons carry a ResourceAndTestBtnTagObj tag;
        /// tool buttons carry a StructsObject.
        /// </summary>
        private void ShowPan(object sender, RibbonControlEventArgs e) {
            if ((threadflag == false)) {
                try {
                    RibbonToggleButton tmpBtn = sender as RibbonToggleButton;
                    // A click while busy flips the toggle. Here it is put back: a different button
                    // is unpressed, and the selected button, or any button when none is selected,
                    // stays pressed.
                    if (((lastBtn != null) 
                                && (tmpBtn != lastBtn))) {
                        tmpBtn.Checked = false;
                    }
                    else {
                        tmpBtn.Checked = true;
                    }
                    if ((isCacheFlag == false)) {
                        if ((Views.SubjectToolUserControl.proc != null)) {
                            AlvaVo.Utillity.DSUtillity.HandleProcess(Views.SubjectToolUserControl.proc);
                        }
                    }
                    else {
                        if ((Views.SubjectToolUserControlCache.proc != null)) {
                            AlvaVo.Utillity.DSUtillity.HandleProcess(Views.SubjectToolUserControlCache.proc);
                        }
                    }
                }
                catch {
                }
            }
            else {
                // threadflag is taken for the whole pane switch and released on both the success
                // path and the catch path at the end.
                threadflag = false;
                _changePanel = false;
                string tmpStr;
                RibbonToggleButton tmpBtn = sender as RibbonToggleButton;
                tmpStr = tmpBtn.Label;
                // Only one of these two casts succeeds for a given button. Library cases use
                // rTBPObj, and the tool fallback uses sObj.
                ResourceAndTestBtnTagObj rTBPObj = tmpBtn.Tag as ResourceAndTestBtnTagObj;
                StructsObject sObj = tmpBtn.Tag as StructsObject;
                // The previously selected button is unpressed so only one pane button appears
                // pressed.
                if (((lastBtn != null)
                            && (lastBtn != sender))) {
                    lastBtn.Checked = false;
                }
                // A second click on the selected button would have unpressed it. It is pressed
                // again so the button stays selected.
                if ((lastBtn == sender)) {
                    tmpBtn.Checked = true;
                }
                // Pending window messages are processed so the ribbon redraws the button states
                // before the slower pane setup. Clicks handled here see threadflag false and take
                // the busy path.
                System.Windows.Forms.Application.DoEvents();
                // lastBtn is updated before the pane work, so the next click compares against this
                // button even if pane setup fails.
                lastBtn = (sender as RibbonToggleButton);
                try {
                    if (_changePanel) {
                        removeCustomPanes();
                    }
                }
                catch {
                }
                try {
                    // Despite its name, isSuccess stays true only when no library case below
                    // handled the click. In that case the tool-pane fallback runs. It becomes
                    // false once a library control is started.
                    bool isSuccess = true;  //鼠标按下时，是否找到对应的功能按钮

                    // Each library case unhooks, creates or shows a pane from a key and a title,
                    // links the pane control to the button through Tag, and starts the control
                    // with the trimmed TagLabel. A TagLabel of " Math " gives the title "-Math"
                    // and InitPage("Math").
                    switch (tmpStr) {
                        case "试卷库":
                            if ((ThisAddIn.hook != null)) {
                                ThisAddIn.hook.UnHook();
                            }
                            getToolPane("shijuanku", "-" + rTBPObj.TagLabel.Trim());
                            if ((this.CloudPaperControl != null)) {
                                this.CloudPaperControl.Tag = tmpBtn;
                                // BeginInvoke queues InitPage on the control's thread, so the page
                                // loads after this handler returns, not within it.
                                this.CloudPaperControl.BeginInvoke(this.CloudPaperControl.InitPage, rTBPObj.TagLabel.Trim());
                                isSuccess = false;  //点击的是备课试卷资源列表上的功能按钮
                            }
                            break;
                        case "备课库":
                            if ((ThisAddIn.hook != null)) {
                                ThisAddIn.hook.UnHook();
                            }
                            getToolPane("beikeku", "-" + rTBPObj.TagLabel.Trim());
                            if ((this.PrepareControl != null)) {
                                this.PrepareControl.Tag = tmpBtn;
                                this.PrepareControl.BeginInvoke(this.PrepareControl.InitPage, rTBPObj.TagLabel.Trim());
                                isSuccess = false;  //点击的是备课资源列表上的功能按钮
                            }
                            break;
                        case "试题库":
                            if ((ThisAddIn.hook != null)) {
                                ThisAddIn.hook.UnHook();
                            }
                            getToolPane("shitiku", "-" + rTBPObj.TagLabel.Trim());
                            if ((this.QuesControl != null)) {
                                this.QuesControl.Tag = tmpBtn;
                                this.QuesControl.BeginInvoke(this.QuesControl.InitPage, rTBPObj.TagLabel.Trim());
                                isSuccess = false;  //点击的是试题资源列表上的功能按钮
                            }
                            break;
                        case "资源库":
                            if ((ThisAddIn.hook != null)) {
                                ThisAddIn.hook.UnHook();
                            }
                            getToolPane("ziyuanku", "-" + rTBPObj.TagLabel.Trim());
                            if ((this.RuserControl != null)) {
                                this.RuserControl.Tag = tmpBtn;
                                this.RuserControl.BeginInvoke(this.RuserControl.InitPage, rTBPObj.TagLabel.Trim());
                                isSuccess = false;  //点击的是资源列表上的功能按钮
                            }
                            break;
                        case "试题编辑":
                            // The question-editing pane needs the hook, so it is removed and
                            // installed again. If that fails, the error is logged and the hook is
                            // left removed.
                            try {
                                if ((ThisAddIn.hook != null)) {
                                    ThisAddIn.hook.UnHook();
                                    ThisAddIn.hook.InitHook();
                                }
                            }
                            catch (Exception exp) {
                                AlvaVo.Utillity.InfoLog.write("弹出试题编辑面板时钩子出错,停止使用钩子", true);
                                AlvaVo.Utillity.InfoLog.write(exp.Message, true);
                                if ((ThisAddIn.hook != null)) {
                                    ThisAddIn.hook.UnHook();
                                }
                            }
                            getToolPane("shiti", "-" + rTBPObj.TagLabel.Trim());
                            if ((RibbonMain.MainControl != null)) {
                                RibbonMain.MainControl.Tag = tmpBtn;
                                // Unlike the library panes, the question-editing control is
                                // started synchronously with InitLoad.
                                RibbonMain.MainControl.InitLoad(rTBPObj.TagLabel.Trim());
                                isSuccess = false;  //点击的是试题编辑资源列表上的功能按钮
                            }
                            break;
                    }

                    // This is the tool-button path, reached when the label matched no library case
                    // or when the matching control was null.
                    if ((isSuccess == true)) {
                        if ((isCacheFlag == false)) {
                            // This is a hard cast. A library button whose control was null has a
                            // ResourceAndTestBtnTagObj tag, so the cast throws and the outer catch
                            // releases threadflag.
                            string tmpStr3 = ((StructsObject)(tmpBtn.Tag)).Show_type;  //工具类型
                            switch (tmpStr3) {
                                // Only show type "1" opens a tool pane. Any other value opens
                                // nothing new.
                                case "1":
                                    getToolPane("gongju", "-" + sObj.Structure_name.Trim());
                                    if ((this.subjectControl != null)) {
                                        // panel1 is hidden before the uncached tool control starts
                                        // loading its page with the structure id, name and the
                                        // button description.
                                        this.subjectControl.panel1.Visible = false;
                                        this.subjectControl.BeginInvoke(this.subjectControl.InitPage, sObj.Structure_id.Trim(), sObj.Structure_name.Trim(), tmpBtn.Description.Trim());
                                    }
                                    break;
                            }
                        }
                        else {
                            string tmpStr3 = ((StructsObject)(tmpBtn.Tag)).Show_type;  //工具类型
                            switch (tmpStr3) {
                                case "1":
                                    // The cached variant uses its own pane key, and its InitPage
                                    // also receives the scheme id.
                                    getToolPane("gongjucache", "-" + sObj.Structure_name.Trim());
                                    if ((subjectControlCache != null)) {
                                        this.subjectControlCache.BeginInvoke(this.subjectControlCache.InitPage, sObj.Structure_id.Trim(), sObj.Structure_name.Trim(), tmpBtn.Description.Trim(), sObj.Scheme_id.Trim());
                                    }
                                    break;
                            }
                        }
                    }
                    // The current task pane is shown, whichever branch set it up.
                    if ((myTaskPane != null)) {
                        myTaskPane.Visible = true;
                    }
                    threadflag = true;
                }
                catch {
                    threadflag = true;
                }
            }
        }

        /// <summary>
        /// 需要再次编辑的菜单按钮的点击事件
        /// </summary>
        private void GloalShowPan(object sender, RibbonControlEventArgs e)
        {
            // Same pane switch as ShowPan but through GlobalgetToolPane with a null third argument
            // and without the tool-button fallback. Buttons whose label matches no library case
            // only re-show the current pane. The busy path below is identical to ShowPan's.
            if (threadflag == false)
            {
                try
                {
                    RibbonToggleButton tmpBtn = sender as RibbonToggleButton;
                    if (lastBtn != null && tmpBtn != lastBtn)
                    {
                        tmpBtn.Checked = false;
                    }
                    else
                    {
                        tmpBtn.Checked = true;
                    }
                    if (!isCacheFlag)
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
                catch
                {
                }
            }
            else
            {
                threadflag = false;
                _changePanel = false;
                string tmpStr;
                RibbonToggleButton tmpBtn = sender as RibbonToggleButton;
                tmpStr = tmpBtn.Label;
                ResourceAndTestBtnTagObj rTBPObj = tmpBtn.Tag as ResourceAndTestBtnTagObj;
                // After the previous button is unpressed, its layout is resumed and performed so
                // the ribbon redraws its new state.
                if (lastBtn != null && lastBtn != sender)
                {
                    lastBtn.Checked = false;
                    ((RibbonComponent)lastBtn).ResumeLayout();
                    lastBtn.PerformLayout();
                }
                if (lastBtn == sender)
                {
                    tmpBtn.Checked = true;
                }
                // In this handler, with no DoEvents call, lastBtn changes right after the button
                // states are set.
                lastBtn = sender as RibbonToggleButton;

                try
                {
                    if (_changePanel)
                    {
                        removeCustomPanes();
                    }
                }
                catch
                {
                }
                try
                {
                    // Each case mirrors ShowPan: unhook, create or show the pane keyed by name
                    // with title "-" plus the trimmed TagLabel, then start the control.
                    switch (tmpStr)
                    {
                        case "试卷库":
                            if (ThisAddIn.hook != null)
                            {
                                ThisAddIn.hook.UnHook();
                            }
                            GlobalgetToolPane("shijuanku", "-" + rTBPObj.TagLabel.Trim(), null);
                            if (this.CloudPaperControl != null)
                            {
                                this.CloudPaperControl.Tag = tmpBtn;
                                this.CloudPaperControl.BeginInvoke(this.CloudPaperControl.InitPage, rTBPObj.TagLabel.Trim());
                            }
                            break;
                        case "备课库":
                            if (ThisAddIn.hook != null)
                            {
                                ThisAddIn.hook.UnHook();
                            }
                            GlobalgetToolPane("beikeku", "-" + rTBPObj.TagLabel.Trim(), null);
                            if (this.PrepareControl != null)
                            {
                                this.PrepareControl.Tag = tmpBtn;
                                this.PrepareControl.BeginInvoke(this.PrepareControl.InitPage, rTBPObj.TagLabel.Trim());
                            }
                            break;
                        case "试题库":
                            if (ThisAddIn.hook != null)
                            {
                                ThisAddIn.hook.UnHook();
                            }
                            GlobalgetToolPane("shitiku", "-" + rTBPObj.TagLabel.Trim(), null);
                            if (this.QuesControl != null)
                            {
                                this.QuesControl.Tag = tmpBtn;
                                this.QuesControl.BeginInvoke(this.QuesControl.InitPage, rTBPObj.TagLabel.Trim());
                            }
                            break;
                        case "资源库":
                            if (ThisAddIn.hook != null)
                            {
                                ThisAddIn.hook.UnHook();
                            }
                            GlobalgetToolPane("ziyuanku", "-" + rTBPObj.TagLabel.Trim(), null);
                            if (this.RuserControl != null)
                            {
                                this.RuserControl.Tag = tmpBtn;
                                this.RuserControl.BeginInvoke(this.RuserControl.InitPage, rTBPObj.TagLabel.Trim());
                            }
                            break;
                        case "试题编辑":
                            try
                            {
                                if (ThisAddIn.hook != null)
                                {
                                    ThisAddIn.hook.UnHook();
                                    // As in ShowPan, the question-editing pane needs the hook
                                    // installed again. A failure is logged and the hook is
                                    // removed.
                                    ThisAddIn.hook.InitHook();
                                }
                            }
                            catch (Exception exp)
                            {
                                AlvaVo.Utillity.InfoLog.write("弹出试题编辑面板时钩子出错,停止使用钩子", true);
                                AlvaVo.Utillity.InfoLog.write(exp.Message, true);
                                if (ThisAddIn.hook != null)
                                {
                                    ThisAddIn.hook.UnHook();
                                }
                            }
                            GlobalgetToolPane("shiti", "-" + rTBPObj.TagLabel.Trim(), null);
                            if (RibbonMain.MainControl != null)
                            {
                                RibbonMain.MainControl.Tag = tmpBtn;
                                RibbonMain.MainControl.InitLoad(rTBPObj.TagLabel.Trim());
                            }
                            break;
                    }
                    // There is no null check here. If myTaskPane is null, this throws and the
                    // catch below still releases threadflag.
                    myTaskPane.Visible = true;
                    threadflag = true;
                }
                catch
                {
                    threadflag = true;
                }
            }
        }
    }
}
