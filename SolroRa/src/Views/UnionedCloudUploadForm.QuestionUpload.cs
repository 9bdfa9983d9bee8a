/*
 * Uploads the questions in the active Word document to the cloud service and prepares the upload
 * form's lookup data. ProcessQuestionUpload checks the document's question marks and hashes each
 * question's content. It then runs recognition into a temporary folder named by a new GUID and
 * asks the server which questions already exist. Finally it formats and zips the output, uploads
 * it through the storage client, the HTTP client or a plain request, and reports the result.
 * Loading the form starts a chain of handlers: storage settings, then schemes, then structures,
 * then share ranges. Most state lives in questionRegconizationEx and Globals.ThisAddIn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using SolroRa.Interfaces;
using Microsoft.Office.Interop.Word;
using SolroRa;
using System.Text.RegularExpressions;
using Ionic.Zip;
using System.IO;
using SolroRa.Interface;
using System.Threading;
using SolroRa.Entities;
using Amib.Threading;
using SolroRa.Utillity;
using SolroRa.Utils;
using System.Drawing;

namespace SolroRa.Views
{
    public partial class UnionedCloudUploadForm : Form
    {
        /// <summary>
        /// Runs the whole upload for one document; obj must be a QuestionShareInfo, since any other
        /// object makes the cast throw and ends in the generic SC025 dialog. The method catches
        /// ThreadAbortException, so it is built to run on a thread that can be aborted.
        /// </summary>
        public void ProcessQuestionUpload(object obj)
        {
            // bCancel and bUploadSucceded pick the control state at the end: success leaves the
            // controls alone, a caught exception restores NORMAL, and other failures fall back to
            // INIT.
            bool bCancel = false;
            bool bUploadSucceded = false;
            // The checkbox is read once at the start, and later only decides whether the progress
            // bar is filled after a multithreaded storage upload.
            bool bIsUnique = this.cbQuesUnique.Checked;
            try
            {
                //将此委托挂接到试解析（识别）模块,目的用于实时更新界面进度
                questionRegconizationEx.deleUpdateSnapProcess = new Interfaces.DelegateUtil.DeleUpdateSnapProcess(ProcUpdateSnapProcess);

                // qsInfo also selects the share settings passed to CreateFileMessage when
                // UseQuestionShareRange is on.
                QuestionShareInfo qsInfo = (QuestionShareInfo)obj;
                questionRegconizationEx.DocSavePath = qsInfo.DocSavePath;
                InfoLog.write("开始上传:" + (qsInfo.UseQuestionShare ? "共享试题：" + qsInfo.QuestionShareGroupIds : "未设置共享试题"), true);
                InitControls(0);
                Globals.ThisAddIn.GnSnapTime = 0;
                // The separate Word application used for recognition is created only once and then
                // kept on the add-in, so later uploads reuse it.
                if (Globals.ThisAddIn.regconizeApp == null)
                {
                    Globals.ThisAddIn.regconizeApp = new Microsoft.Office.Interop.Word.Application();
                }
                // Empties the add-in's shared question ID list in place, so anyone holding the
                // same list object sees it cleared.
                ThisAddIn.qr.QuestionIds.RemoveRange(0, ThisAddIn.qr.QuestionIds.Count);
                string directory = System.IO.Path.GetTempPath();
                // Ensures a trailing backslash before the GUID folder is appended, e.g. "C:\Temp"
                // becomes "C:\Temp\" and then "C:\Temp\<guid>\".
                directory += directory.EndsWith("\\") ? "" : "\\";
                string Dictemp = string.Empty;
                string message = string.Empty;
                string subMsg = string.Empty;
                questionRegconizationEx.SnapWordSucceded = true;
                questionRegconizationEx.QuestionFrom = tbQuestionFrom.Text.Trim();
                questionRegconizationEx.KnowledgeIds.RemoveRange(0, questionRegconizationEx.KnowledgeIds.Count);
                //试题的文档id为随机生成的Guid
                questionRegconizationEx.QuestionId = Guid.NewGuid().ToString();
                directory = directory + questionRegconizationEx.QuestionId + "\\";
                // These lists are filled again by the check, hashing and recognition steps, and
                // later read side by side by index when the JSON is built; clearing them here
                // keeps a previous upload's entries out.
                questionRegconizationEx.QuestionIds.Clear();
                questionRegconizationEx.LstQuesMd5s.Clear();
                questionRegconizationEx.LstQuesNewUniqueMd5s.Clear();
                // Adds the folder to the add-in's list of temporary directories.
                Globals.ThisAddIn.GLstTempDirs.Add(directory);
                // 获取版头
                List<WordMarkInfo> lstWordMarkInfo = new List<WordMarkInfo>();
                bool bExceptFollows = true;
                // Fills lstWordMarkInfo with the marked question regions that match the "【*】"
                // pattern; any nonzero result stops the upload before anything is written.
                int nRet = questionRegconizationEx.PerformCheckEx(Globals.ThisAddIn.WordApplication,
                    Globals.ThisAddIn.WordApplication.ActiveDocument, ref lstWordMarkInfo, ref subMsg, ref message,
                    "【*】", true, false, null, false, null, bExceptFollows);
                if (nRet != 0)
                {
                    InfoLog.write("试题检查失败, 信息: " + subMsg + "_" + message, true);
                    Globals.ThisAddIn.WordApplication.Visible = true;
                    InitControls(STATE.NORMAL);
                    // bExceptFollows is set to true just above, so a failed check always closes
                    // the upload form after restoring the controls.
                    if (bExceptFollows)
                    {
                        closeUploadInvoke.Invoke();
                    }
                    return;
                }
                // 计算文档MD5
                string JsObject = string.Empty;
                int lstContentCount = lstWordMarkInfo.Count;
                int i = 0;
                DocumentMd5Util docMd5Util = new DocumentMd5Util();
                List<string> lstSpecifiedContent = new List<string>();
                // Hashing takes two steps: first the text of each marked question is extracted
                // (complex question types are handled by name), then those texts are hashed into
                // LstQuesMd5s. The messages thrown here do not contain "试题唯一", so they end in the
                // SC025 dialog.
                if (docMd5Util.GetDocumentSpecifiedContent(Globals.ThisAddIn.WordApplication.ActiveDocument,
                    lstWordMarkInfo, Globals.ThisAddIn.ComplexQuestionTypeNames,
                    ref lstSpecifiedContent, ref subMsg, true) != 0)
                {
                    throw new Exception("试题文档取Md5值出错，错误信息如下： " + subMsg);
                }
                if (docMd5Util.GetDocumentSpecifiedMd5(lstSpecifiedContent, ref questionRegconizationEx.LstQuesMd5s, ref subMsg, false, null) != 0)
                {
                    throw new Exception("试题文档取Md5值出错，错误信息如下: " + subMsg);
                }

                RegconizeResult oRR = new RegconizeResult();
                // The image source, prefix and image folder all point to the GUID folder, so every
                // output of recognition lands in one place to be zipped.
                string DictUnimgSrc = directory;
                string Prefix = directory;
                string strImgDir = directory;
                // Only the progress delegate is supplied; the snapshot, format and log delegates
                // are left null for this call.
                Interfaces.DelegateUtil.DeleSnapWord deleSnapWord = null; //试解析不需要截图处理
                Interfaces.DelegateUtil.DeleFormat dele = null;
                Interfaces.DelegateUtil.DeleShowProgress dele1 = new Interfaces.DelegateUtil.DeleShowProgress(SetProgress);
                Interfaces.DelegateUtil.DeleWriteLog deleWriteLog = null;
                #region "变更调用试题识别对象方法"
                //调用质量互动的试题识别方法
                if (questionRegconizationEx.RecognizeQuestion(Globals.ThisAddIn.WordApplication,
                    Globals.ThisAddIn.WordApplication.ActiveDocument,
                    ref lstWordMarkInfo, ref oRR, ref subMsg, "【*】", Globals.ThisAddIn.regconizeApp, true,
                    DictUnimgSrc, true, deleSnapWord, strImgDir, true, dele, Prefix, true, deleWriteLog, true, dele1, false, null) != 0)
                {
                    MessageBox.Show("错误代码SC021：试题识别生成出错，信息如下: " + subMsg + "！", "上传提示");
                    InfoLog.write("试题识别生成出错，信息如下: " + subMsg, true);
                    InitControls(STATE.NORMAL);
                    return;
                }
                #endregion //"变更调用试题识别对象方法"
                string Info = string.Empty;
                string uploadMsg = string.Empty;
                // Without at least one recognized question nothing is sent, and only the SC023
                // dialog is shown.
                if (oRR != null && oRR.Questions != null && oRR.Questions.Count != 0)
                {
                    // WaitForIdle(1000) returns false while work is still queued, so this loop
                    // blocks in one-second slices until the document-operation group has finished.
                    while (!questionRegconizationEx._groupItemsOpDocument.WaitForIdle(1000))
                        ;
                    #region 多试题试题唯一性检查
                    // Builds {"structure_id":ID,"ques_list":[...]} by concatenation, with one
                    // object per question ID. KnowledgeIds and both MD5 lists must have at least
                    // as many entries as QuestionIds, or the indexing throws.
                    JsObject += "{\"structure_id\":" + _SelectTreeNode.ID + ",\"ques_list\":[";
                    lstContentCount = questionRegconizationEx.QuestionIds.Count;
                    for (i = 0; i < lstContentCount; i++)
                    {
                        JsObject += "{\"question_id_char\":\"" + questionRegconizationEx.QuestionIds[i] + "\",";
                        JsObject += "\"zsd_id_chars\":\"" + questionRegconizationEx.KnowledgeIds[i] + "\",";
                        JsObject += "\"content_md5\":\"" + questionRegconizationEx.LstQuesMd5s[i] + "\",";
                        JsObject += "\"content_md5_new_unique\":\"" + questionRegconizationEx.LstQuesNewUniqueMd5s[i] + "\"},";
                    }
                    // Removes the comma after the last object; with zero IDs the text ends in "["
                    // instead, and the result is "...\"ques_list\":[]}".
                    if (JsObject.EndsWith(","))
                    {
                        JsObject = JsObject.Substring(0, JsObject.Length - 1);
                    }
                    JsObject += "]}";
                    InfoLog.write("试题文档取Md5信息如下: " + JsObject, true);

                    // Prefix the protocol only when GlobalIP lacks it, and add the leading slash
                    // only when GlobalIP does not end with one. For example, "host/" yields
                    // protocol + "host/evredor_yy/...".
                    string requestUrl = string.Format("{0}{1}",
                        ThisAddIn.GlobalIP.StartsWith(RibbonMain.protocol) ?
                        ThisAddIn.GlobalIP : RibbonMain.protocol + ThisAddIn.GlobalIP,
                        ThisAddIn.GlobalIP.EndsWith(@"/") ?
                        @"evredor_yy/ypt/question/isQuesExist" : @"/evredor_yy/ypt/question/isQuesExist");

                    InfoLog.write("试题文档取Md5信息URL如下: " + requestUrl, true);
                    // Posts the JSON as the "param_json" field with the login cookie. A failure
                    // throws a message containing "试题唯一", which the catch below maps to SC003.
                    if (GetWebMessage.WebMessageEx(requestUrl, GetWebMessage.Cookiemsg,
                        ref Info, ref subMsg, "POST", JsObject, true, 10000,
                        "utf-8", "param_json") != 0)
                    {
                        throw new Exception("试题唯一性检查失败，错误信息如下: " + subMsg);
                    }
                    InfoLog.write("试题文档取Md5信息返回如下: " + Info, true);

                    //{"ques_list":[{"file_id":335,"question_id_char":"QuesId_0","is_ques_ext":0,"exist_question_id_char":"-1"},{"file_id":336,"question_id_char":"QuesId_1","is_ques_ext":0,"exist_question_id_char":"-1"}]}
                    questionRegconizationEx.ExistInfos = null;
                    // Turns the response text into a QuesExistInfos object; a failure here also
                    // yields SC003 through the same keyword.
                    object serObj = null;
                    if (SerializeUtils.Serialize(Info, typeof(QuesExistInfos), ref serObj, ref subMsg) != 0)
                    {
                        throw new Exception("序列化试题唯一性信息出错: " + Info + ", 错误信息如下: " + subMsg);
                    }
                    InfoLog.write("试题文档取Md5信息序列化成功", true);
                    questionRegconizationEx.ExistInfos = (serObj as QuesExistInfos);
                    // A missing object, a missing list or an empty list is only logged, and the
                    // upload goes on with no question marked as already existing.
                    if (questionRegconizationEx.ExistInfos == null)
                    {
                        InfoLog.write("试题唯一性信息出错: " + Info + ", 错误信息quesExistInfos为空", true);
                    }
                    else if (questionRegconizationEx.ExistInfos.QueList == null)
                    {
                        InfoLog.write("试题唯一性信息出错: " + Info + ", 错误信息QueList为空", true);
                    }
                    else if (questionRegconizationEx.ExistInfos.QueList.Count == 0)
                    {
                        InfoLog.write("试题唯一性信息出错: " + Info + ", 错误信息QueList元素为空", true);
                    }
                    else
                    {
                        // Matches each recognized question to its server entry by ID, ignoring
                        // case. An entry whose FileExist is not 1 leaves the question unchanged.
                        // Otherwise the file and structure data are copied, and ExistQuesIdChar is
                        // kept only when IsQuesExist is 1.
                        foreach (Question question in oRR.Questions)
                        {
                            foreach (QuesExistInfo quesExistInfo in questionRegconizationEx.ExistInfos.QueList)
                            {
                                if (string.Compare(quesExistInfo.QuestionIdChar, question.QuestionId, true) == 0)
                                {
                                    if (quesExistInfo.FileExist != 1)
                                    {
                                        break;
                                    }
                                    // Turns a null knowledge ID string into an empty one, so that
                                    // a question already on the server never carries null.
                                    if (string.IsNullOrEmpty(question.QuestionKnowledgeIds))
                                    {
                                        question.QuestionKnowledgeIds = string.Empty;
                                    }
                                    question.FileExist = true;
                                    question.RepeatStructure = quesExistInfo.RepeatStructure;
                                    question.IsStrucRepeat = quesExistInfo.IsStrucRepeat;
                                    question.FileId = quesExistInfo.FileId;
                                    if (quesExistInfo.IsQuesExist == 1)
                                    {
                                        question.ExistQuesIdChar = quesExistInfo.ExistQuesIdChar;
                                    }
                                    else
                                    {
                                        question.ExistQuesIdChar = string.Empty;
                                    }
                                    question.IsQuesExist = quesExistInfo.IsQuesExist;
                                    break;
                                }
                            }
                        }
                    }
                    InfoLog.write("试题文档取Md5信息检查成功", true);
                    #endregion //多试题试题唯一性检查
                    // JSON output must not begin until every snapshot work item has finished, so
                    // this waits for that group first.
                    while (!questionRegconizationEx._groupItemsWorkSnap.WaitForIdle(1000))
                        ;
                    foreach (Question qs in oRR.Questions)
                    {
                        // Queues one JSON-output work item per question, and the WaitForIdle
                        // without a timeout below blocks until all of them are done.
                        questionRegconizationEx._groupItemsOutputJson.QueueWorkItem(questionRegconizationEx._cbOutputJson, qs);
                    }
                    questionRegconizationEx._groupItemsOutputJson.WaitForIdle();
                    // SnapWordSucceded was reset to true at the start. If a stage cleared it, this
                    // throws the exact text that the catch compares, ignoring case, to show SC024.
                    if (!questionRegconizationEx.SnapWordSucceded)
                    {
                        throw new Exception("多线程截图失败！");
                    }

                    // Starts at 1 for the plain upload, which has no storage step. When the
                    // storage or HTTP client is in use it starts at -1, so one of the branches
                    // below must set it to 1.
                    int isSucceed = (!Globals.ThisAddIn.UseAliyunOss && !Globals.ThisAddIn.UploadLikeAliyunUpload) ? 1 : -1;
                    string isSame = "0";//因为新增知识树树结构的地方，可能因为没有导入，在数据库没有对应节点，所以给出一个判断
                    // isSame is "1" when the last checked node is the root itself or has the same
                    // text as the root, ignoring case.
                    if (this._lastCheckNode == treeView1.Nodes[0] || string.Compare(this._lastCheckNode.Text, treeView1.Nodes[0].Text, true) == 0)
                    {
                        isSame = "1";
                    }
                    UpLoadFile.PostSelectMsg(_SelectTreeNode.ID, isSame);

                    string Txt_file = string.Empty;
                    // Format returns a path; the storage-style uploads ask for the (true, true)
                    // variant.
                    if (!Globals.ThisAddIn.UseAliyunOss && !Globals.ThisAddIn.UploadLikeAliyunUpload)
                    {
                        Txt_file = questionRegconizationEx.Format(false, false);
                    }
                    else
                    {
                        Txt_file = questionRegconizationEx.Format(true, true);
                    }
                    // Splits on single backslashes and keeps the last non-empty segment, so a
                    // trailing backslash is ignored, e.g. "C:\T\g\abc\" gives "abc".
                    string[] txtFile = Regex.Split(Txt_file, @"\\", RegexOptions.IgnoreCase);
                    string filename = "";
                    foreach (string one in txtFile)
                    {
                        if (one != "")
                            filename = one;
                    }
                    string fileMsg = string.Empty;
                    // Passes oRR unless the add-in builds its JSON from the global recognizer, and
                    // passes qsInfo only when share ranges are in use, which gives four
                    // combinations.
                    if (!Globals.ThisAddIn.UseGlobalQrToGenerateJson)
                    {
                        if (Globals.ThisAddIn.UseQuestionShareRange)
                        {
                            fileMsg = CreateFileMessage(oRR, qsInfo);
                        }
                        else
                        {
                            fileMsg = CreateFileMessage(oRR, null);
                        }
                    }
                    else
                    {
                        if (Globals.ThisAddIn.UseQuestionShareRange)
                        {
                            fileMsg = CreateFileMessage(null, qsInfo);
                        }
                        else
                        {
                            fileMsg = CreateFileMessage(null, null);
                        }
                    }

                    CreateFile(Txt_file, fileMsg);

                    // Zips the item named by filename inside the GUID folder into a sibling file
                    // with ".zip" added, the file that the request below sends.
                    ZipWordFile zip = new Interfaces.ZipWordFile();
                    zip.ZipFile(directory + filename, directory + filename + @".zip");
                    bool bUploadTest = true;
                    bool bFileExist = false;
                    bool bUploadFailed = false;
                    if (!_useMultiThreadOssUpload)
                    {
                        // Sizes progress at ten units per question, e.g. 3 questions give 30.
                        this.UpdateProgress(this.progressBar1, oRR.Questions.Count * 10, 0);
                    }
                    if (Globals.ThisAddIn.UseAliyunOss)
                    {
                        // SuccGetInfo is set by ProcUploadGetOssInfo. Without it the storage
                        // upload is skipped and isSucceed is set to 0, so only the failure dialog
                        // follows.
                        if (Globals.ThisAddIn.ossClient != null && Globals.ThisAddIn.ossClient.SuccGetInfo)
                        {
                            // The multithreaded path hands the storage work-item group and its
                            // callback to UploadToServer, so parts may still be uploading after it
                            // returns; they are awaited below.
                            if (_useMultiThreadOssUpload)
                            {
                                bUploadFailed = UpLoadFile.UploadToServer(oRR, this.progressBar1, true, Globals.ThisAddIn.ResumeQuestionTransferWhenFailed,
                                    Globals.ThisAddIn.ossClient, null,
                                    deleUpdateProgressEx, ref subMsg, ref isSucceed, ref bFileExist, questionRegconizationEx._groupItemsOssUpload,
                                    questionRegconizationEx._cbSnapOssUpload) != 0;
                            }
                            else
                            {
                                bUploadFailed = UpLoadFile.UploadToServer(oRR, this.progressBar1, true, Globals.ThisAddIn.ResumeQuestionTransferWhenFailed,
                                    Globals.ThisAddIn.ossClient, null,
                                    deleUpdateProgressEx, ref subMsg, ref isSucceed, ref bFileExist, null, null) != 0;
                            }
                            // Success is recorded only if the call did not fail and did not report
                            // an existing file; otherwise isSucceed keeps whatever UploadToServer
                            // wrote through its ref argument.
                            if (!bUploadFailed && !bFileExist)
                            {
                                isSucceed = 1;
                            }
                        }
                        else
                        {
                            isSucceed = 0;
                        }
                    }
                    else if (Globals.ThisAddIn.UploadLikeAliyunUpload)
                    {
                        bUploadFailed = UpLoadFile.UploadToServer(oRR, this.progressBar1, false, Globals.ThisAddIn.ResumeQuestionTransferWhenFailed,
                            null, Globals.ThisAddIn.httpUploadClient,
                            deleUpdateProgressEx, ref subMsg, ref isSucceed, ref bFileExist, null, null) != 0;
                        if (!bUploadFailed && !bFileExist)
                        {
                            isSucceed = 1;
                        }
                    }
                    if (!bUploadFailed && isSucceed == 1)
                    {
                        if (questionRegconizationEx._groupItemsOssUpload != null)
                        {
                            // While waiting for the storage group, any error flag raised by a work
                            // item cancels the rest of the group.
                            while (!questionRegconizationEx._groupItemsOssUpload.WaitForIdle(1000))
                            {
                                if (questionRegconizationEx.ErrorOccursWhileUsingOssUpload)
                                {
                                    questionRegconizationEx._groupItemsOssUpload.Cancel(true);
                                }
                            }
                        }
                        // This message does not start with the zip-failure prefix, so it reaches
                        // the generic failure dialog.
                        if (questionRegconizationEx.ErrorOccursWhileUsingOssUpload)
                        {
                            uploadMsg = "上传文件到阿里云存储发生异常";
                            isSucceed = 0;
                        }
                        else
                        {
                            if (_useMultiThreadOssUpload && !bIsUnique)
                            {
                                this.UpdateProgress(this.progressBar1, this.progressBar1.Maximum, (int)STATE.NORMAL);
                            }
                            if (!Globals.ThisAddIn.ResumeQuestionTransferWhenFailed)
                            {
                                // The zip goes through a plain request to protocol + GlobalIP +
                                // path. The progress bar is passed only when neither the storage
                                // client nor the HTTP client is in use.
                                isSucceed = UpLoadFile.Upload_Request2(RibbonMain.protocol + ThisAddIn.GlobalIP + @"/evredor_yy/ypt/services/uploadQuestion", directory + filename + @".zip",
                                filename + @".zip", (Globals.ThisAddIn.UseAliyunOss ? null :
                                (Globals.ThisAddIn.UploadLikeAliyunUpload ? null : this.progressBar1)), ref uploadMsg);
                            }
                            else
                            {
                                // Tries at most five times and stops at the first result of 1.
                                // After five failures the loop test raises the counter to 6, which
                                // equals nCountMaxPerUpload + 1.
                                int nCountMaxPerUpload = 5;
                                int nCurrentCountPerUpload = 0;
                                while (bUploadTest && nCurrentCountPerUpload++ < nCountMaxPerUpload)
                                {
                                    isSucceed = UpLoadFile.Upload_Request2(RibbonMain.protocol + ThisAddIn.GlobalIP + @"/evredor_yy/ypt/services/uploadQuestion", directory + filename + @".zip",
                                    filename + @".zip", (Globals.ThisAddIn.UseAliyunOss ? null :
                                    (Globals.ThisAddIn.UploadLikeAliyunUpload ? null : this.progressBar1)), ref uploadMsg);
                                    if (isSucceed == 1)
                                    {
                                        break;
                                    }
                                }
                                if (nCurrentCountPerUpload == (nCountMaxPerUpload + 1))
                                {
                                    bUploadTest = false;
                                }
                            }
                        }
                    }
                    // On success the form records the upload type and, once the user confirms,
                    // resets the keyboard hook. The hook is reinstalled while the task pane shows
                    // MainUserControl and only removed otherwise. The form is then closed.
                    if (isSucceed == 1)
                    {
                        Globals.ThisAddIn.LastCloudUploadType = EnumCloudUploadType.CloudUploadTypeQuestion;
                        // Dictemp is never assigned in this method, so the message ends in two
                        // blank line breaks.
                        string msg = string.Format("已成功完成试题上传！\r\r{0}", Dictemp);
                        DialogResult dr = MessageBox.Show(msg, "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        if (dr == DialogResult.OK)
                        {
                            try
                            {
                                if (RibbonMain.myTaskPane != null && RibbonMain.myTaskPane.Visible && RibbonMain.myTaskPane.Control.Controls[0].Name.Equals("MainUserControl"))
                                {
                                    if (ThisAddIn.hook != null)
                                    {
                                        ThisAddIn.hook.UnHook();
                                        ThisAddIn.hook.InitHook();
                                    }
                                }
                                else
                                {
                                    if (ThisAddIn.hook != null)
                                    {
                                        ThisAddIn.hook.UnHook();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // If reinstalling the hook fails, the hook is left removed instead
                                // of half set up.
                                InfoLog.write("启动钩子出错：" + ex.Message, true);
                                if (ThisAddIn.hook != null)
                                {
                                    ThisAddIn.hook.UnHook();
                                }
                            }
                            closeUploadInvoke.Invoke();
                            bUploadSucceded = true;
                        }
                    }
                    else if (uploadMsg.StartsWith("上传试题zip文件失败"))
                    {
                        MessageBox.Show("错误代码SC022：" + uploadMsg, "上传提示",
                            MessageBoxButtons.OK, MessageBoxIcon.Question);
                    }
                    else
                    {
                        MessageBox.Show("上传试题信息到服务器失败，" +
                            (String.IsNullOrEmpty(uploadMsg) ? "错误代码SC001：客户端获取不到服务器返回的错误信息！" : uploadMsg) + "！", "上传提示",
                                        MessageBoxButtons.OK, MessageBoxIcon.Question);
                    }
                }
                else
                {
                    MessageBox.Show("错误代码SC023：试题上传过程中出现错误，详细信息请参见日志！", "上传提示");
                }
            }
            catch (ThreadAbortException even)
            {
                if (this.questionRegconizationEx != null)
                {
                    this.questionRegconizationEx.SnapWordFail("用户终止试题上传！");
                }
                InfoLog.write(even.Message, true);
                bCancel = true;
            }
            catch (Exception e)
            {
                InfoLog.write(e.Message, true);
                if (string.Compare(e.Message, "多线程截图失败！", true) == 0)
                {
                    MessageBox.Show("错误代码SC024：截图组件发生异常，请在保存并关闭所有WORD文档后尝试重新上传！", "上传提示");
                }
                else if (e.Message.IndexOf("试题唯一") != -1)//多试题试题唯一性判断
                {
                    MessageBox.Show("错误代码SC003：" + e.Message, "上传提示");
                }
                else
                {
                    MessageBox.Show("错误代码SC025：试题解析过程中内存不足，请在保存并关闭所有WORD文档后尝试重新上传！", "上传提示");
                }
                bCancel = true;
            }
            // The early returns after a failed check or failed recognition set their own state and
            // never reach this point.
            if (!bUploadSucceded)
            {
                if (bCancel)
                {
                    InitControls(STATE.NORMAL);
                }
                else
                {
                    InitControls(STATE.INIT);
                }
            }
        }
        /// <summary>
        /// Callback from recognition. A count update adds to SnapTotalCount, and an index update
        /// advances progressBarPercent by nCurrentIndex on the UI thread through a synchronous
        /// Invoke, which blocks the caller until the UI has handled it. The result is always 0.
        /// </summary>
        private int ProcUpdateSnapProcess(int nCurrentIndex, EnumUpdateSnapProcessType updateSnapProcessType)
        {
            int nRet = 0;
            switch (updateSnapProcessType)
            {
                case EnumUpdateSnapProcessType.UpdateSnapCount:
                    this.SnapTotalCount += nCurrentIndex;
                    break;
                case EnumUpdateSnapProcessType.UpdateSnapIndex:
                    this.Invoke(this.updateProgress, this.progressBarPercent, this.progressBarPercent.Value + nCurrentIndex, (int)STATE.NORMAL);
                    break;
                default:
                    break;
            }
            return nRet;
        }
        /// <summary>
        /// Cancel handler. It cancels all five work-item groups, aborts every thread in
        /// lstWorkerThreads and empties that list, then resets the hook the same way as a
        /// successful upload. Any exception skips the rest of the try block and is logged, while
        /// CloseUpload always runs.
        /// </summary>
        private void button2_Click1(object sender, EventArgs e)
        {
            try
            {
                button1.Enabled = true;
                questionRegconizationEx._groupItemsWork.Cancel();
                questionRegconizationEx._groupItemsOutputJson.Cancel();
                questionRegconizationEx._groupItemsWorkSnap.Cancel();
                questionRegconizationEx._groupItemsOpDocument.Cancel();
                questionRegconizationEx._groupItemsOssUpload.Cancel();
                foreach (Thread thread in lstWorkerThreads)
                {
                    thread.Abort();
                }
                lstWorkerThreads.RemoveRange(0, lstWorkerThreads.Count);
                InfoLog.write("点击上传页面的“取消”按钮，取消上传", true);
                if (RibbonMain.myTaskPane != null && RibbonMain.myTaskPane.Visible && RibbonMain.myTaskPane.Control.Controls[0].Name.Equals("MainUserControl"))
                {
                    try
                    {
                        if (ThisAddIn.hook != null)
                        {
                            ThisAddIn.hook.UnHook();
                            ThisAddIn.hook.InitHook();
                        }
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write("启动钩子出现错误：" + ex.Message + "。停止钩子", true);
                        if (ThisAddIn.hook != null)
                        {
                            ThisAddIn.hook.UnHook();
                        }
                    }
                }
                else
                {
                    if (ThisAddIn.hook != null)
                    {
                        ThisAddIn.hook.UnHook();
                    }
                }                
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
            finally
            {
                CloseUpload();
            }
        }

        // 检查以及获取上传的树信息和标题信息
        // output tree 树信息
        // output name 标题信息
        private void CheckTreeAndNameUpload(ref bool tree, ref bool name)
        {
            // 树信息必填，即树的第一层节点和树中复选框选中的节点不能为空
            if (treeView1 == null)
                return;
            // A missing or empty tree returns before name is set, leaving both ref values as the
            // caller passed them.
            if (treeView1.Nodes.Count == 0)
                return;
            else if (treeView1.Nodes[0].Checked)
            {
                tree = true;
            }
            else if (GetNode(treeView1.Nodes[0]))
            {
                tree = true;
            }

            // 标题信息处于勾选状态下才必填，否则，可以为空
            if (this.cbQuestionUsage.Checked && string.IsNullOrEmpty(tbPaperName.Text.Trim()))
            {
                name = false;
            }
            else
            {
                name = true;
            }
        }

        /// <summary>
        /// Greys out and disables the title and source fields and creates fresh lookup
        /// dictionaries. The multithreaded upload follows UseAliyunOss, and cached schemes are
        /// dropped so they are fetched again. DoEvents handles pending window messages, and
        /// BeginInvoke then queues the first step of the loading chain on the UI thread.
        /// </summary>
        private void UpLoad_LoadUpload(object sender, EventArgs e)
        {
            this.labelPaperName.ForeColor = Color.DarkGray;
            tbPaperName.Enabled = false;
            this.tbQuestionFrom.Enabled = false;
            this.labelQuestionFrom.ForeColor = Color.DarkGray;
            this.dictCheckBoxs = new Dictionary<string, System.Windows.Forms.CheckBox>();
            dictRadioButtons = new Dictionary<string, RadioButton>();
            _useMultiThreadOssUpload = Globals.ThisAddIn.UseAliyunOss;
            InfoLog.write("显示上传页面", true);
            if (ThisAddIn.lstSchemes != null)
            {
                InfoLog.write("清空获取的版本信息", true);
                ThisAddIn.lstSchemes.Clear();
            }
            System.Windows.Forms.Application.DoEvents();
            if (this._GetUploadOssInfo != null)
            {
                IAsyncResult outResult = BeginInvoke(this._GetUploadOssInfo);
            }
        }
        /// <summary>
        /// Fetches the storage settings only when all seven values are empty; if any one is already
        /// set, the cached values are used. A failed fetch shows DL003 and returns -1 without
        /// queuing the scheme step, which stops the chain. ossClient must be non-null here.
        /// </summary>
        private int ProcUploadGetOssInfo()
        {
            string strSubMsg = string.Empty;
            if (string.IsNullOrEmpty(Globals.ThisAddIn.Policy)
                && string.IsNullOrEmpty(Globals.ThisAddIn.BucketName)
                && string.IsNullOrEmpty(Globals.ThisAddIn.OssAccessId)
                && string.IsNullOrEmpty(Globals.ThisAddIn.QuesParsedPath)
                && string.IsNullOrEmpty(Globals.ThisAddIn.QuestPngPath)
                && string.IsNullOrEmpty(Globals.ThisAddIn.QuesPrimitivePath)
                && string.IsNullOrEmpty(Globals.ThisAddIn.ResourcePath))
            {
                if (GetWebMessageEx.GetOssInfo(Globals.ThisAddIn.ossClient.OssInfoURL, GetWebMessage.Cookiemsg, ref Globals.ThisAddIn.Policy,
                    ref Globals.ThisAddIn.BucketName, ref Globals.ThisAddIn.OssAccessId,
                    ref Globals.ThisAddIn.QuesParsedPath, ref Globals.ThisAddIn.QuestPngPath,
                    ref Globals.ThisAddIn.QuesPrimitivePath, ref Globals.ThisAddIn.ResourcePath,
                    ref strSubMsg) != 0)
                {
                    MessageBox.Show("错误代码DL003：获取服务器上传配置信息出错，详细信息请参见日志！", "上传提示");
                    InfoLog.write("获取服务器路径、阿里云存储信息出错，请确认！", true);
                    return -1;
                }
            } 
            Globals.ThisAddIn.ossClient.BucketName = Globals.ThisAddIn.BucketName;   // the storage client is set up as in the other upload modes
            Globals.ThisAddIn.ossClient.OSSAccessKeyId = Globals.ThisAddIn.OssAccessId;
            // This flag is what lets ProcessQuestionUpload take the storage branch.
            Globals.ThisAddIn.ossClient.SuccGetInfo = true;
            if (_GetUploadSchemes != null)
            {
                IAsyncResult outResult = BeginInvoke(this._GetUploadSchemes);
            }
            return 0;
        }
        /// <summary>
        /// Reloads the schemes for the current subject. The combo box is filled only when a last
        /// login exists and schemes were returned. The selection falls on the scheme whose ID
        /// equals element 4 of xdkm_list, a later match overriding an earlier one, and defaults to
        /// index 0.
        /// </summary>
        private int ProcUploadGetSchemes()
        {
            ThisAddIn.lstSchemes = Globals.ThisAddIn.dataInterface.GetSchemes(ThisAddIn._currentSubject, "2", "1");
            InfoLog.write("重新获取的版本信息个数为：" + ThisAddIn.lstSchemes.Count, true);

            int nSelectedIndex = 0;//若登录前的云方法应用与这一版本的云方法应用一样，则默认为登录前选择的。
            if (ThisAddIn.lastLogin != null)
            {
                if (ThisAddIn.lstSchemes != null && ThisAddIn.lstSchemes.Count > 0)
                {
                    comboBox1.Items.Clear();
                    for (int i = 0; i < ThisAddIn.lstSchemes.Count; i++)
                    {
                        // A non-empty xdkm_list must have at least five elements for this lookup.
                        if (ThisAddIn.lastLogin.xdkm_list.Length != 0
                            && ThisAddIn.lastLogin.xdkm_list[4] == ThisAddIn.lstSchemes[i].SchemeId)
                        {
                            nSelectedIndex = i;
                        }
                        comboBox1.Items.Add(ThisAddIn.lstSchemes[i].SchemeName);
                    }
                    comboBox1.SelectedIndex = nSelectedIndex;
                    ThisAddIn._currentScheme = ThisAddIn.lstSchemes[nSelectedIndex];
                    InfoLog.write("当前选择版本为：" + ThisAddIn._currentScheme.SchemeName, true);
                }
            }
            System.Windows.Forms.Application.DoEvents();
            if (this._GetUploadStructures != null)
            {
                // Unlike the other steps, structures are loaded by a synchronous call with true
                // before this method returns.
                _GetUploadStructures.Invoke(true);
            }
            return 0;
        }
        /// <summary>
        /// Fills the tree with the top-level structures, then, if there are any, reloads it with
        /// the children of the first one. The last-login node is then restored and the share-range
        /// step is queued.
        /// </summary>
        private int ProcUploadGetStructures(bool getApp = false)
        {											 
            if (calteDex != null)
            {
                calteDex.Clear();
            }
            calteDex = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, null);
            InitTreeView(this.treeView1, calteDex, true);
            if (calteDex != null && calteDex.Count > 0)
            {
                calteDex = Globals.ThisAddIn.dataInterface.GetStructures(ThisAddIn._currentScheme, calteDex[0].ID);
                InitTreeView(this.treeView1, calteDex, true);
            }
            if (ThisAddIn.lastLogin != null)//保存上次作业上传的树节点信息
            {
                LastLoginTreeNodeUpload();
            }
            System.Windows.Forms.Application.DoEvents();
            if (_GetUploadShares != null)
            {
                IAsyncResult outResult = BeginInvoke(this._GetUploadShares);
            }
            return 0;
        }
        /// <summary>
        /// Loads the share ranges from the canShare endpoint into lstshareRange and adds them to
        /// groupBox1. Exceptions are only logged, and the result is always 0.
        /// </summary>
        private int ProcUploadGetShares()
        {
            string strSubMsg = string.Empty;
            try
            {
                AddShareRangeInfo(ThisAddIn.GlobalIP, ThisAddIn._currentSubject.SubjectId,
                    CloudLoginForm.cookie.Person_id, CloudLoginForm.cookie.Identity, ref lstshareRange, ref strSubMsg,
                    @"evredor_yy/ypt/multiCheck/canShare");
                AddShareRangeInfoToControlUpload(lstshareRange, this.groupBox1, ref strSubMsg);
            }
            catch (Exception ex)
            {
                InfoLog.write(ex.Message, true);
            }
            return 0;
        }
        /// <summary>
        /// The share box is hidden when there are no ranges, when adding them fails, or when any
        /// exception occurs, including a null list. The labels, progress bars and buttons then move
        /// up by 110 pixels, the two checkboxes move down by 110, and the form shrinks by 110. Each
        /// such call shifts the layout again.
        /// </summary>
        public void AddShareRangeInfoToControlUpload(List<UpLoadMessage> lstshareRange, Control cont, ref string errMsg)
        {
            bool bDiscard = false;//是否不显示按钮
            string sMsg = string.Empty;
            try
            {
                if (lstshareRange.Count == 0)//服务器无数据
                {
                    bDiscard = true;
                    sMsg = string.Format("{0}", "无可用共享范围");
                }
                else
                {
                    if (AddRangeInfoToPanelUpload(lstshareRange, cont, ref errMsg) != 0)
                    {
                        bDiscard = true;
                        sMsg = errMsg;
                    }
                }
            }
            catch (Exception ex)
            {
                bDiscard = true;
                sMsg = string.Format("发生异常: {0}", ex.Message);
            }
            finally
            {
                if (bDiscard)
                {
                    cont.Visible = false;
                    this.label1.Visible = false;
                    this.label7.Top -= 110;
                    this.label8.Top -= 110;
                    this.progressBar1.Top -= 110;
                    this.progressBarPercent.Top -= 110;
                    this.button1.Top -= 110;
                    this.button2.Top -= 110;
                    this.cbQuestionFrom.Top += 110;
                    this.cbQuestionUsage.Top += 110;
                    this.Height -= 110;
                }
                if (!string.IsNullOrEmpty(sMsg))
                {
                    InfoLog.write("将试题共享范围对象关联到界面复选框时出错！" + sMsg, true);
                }
            }
        }
    }
}
