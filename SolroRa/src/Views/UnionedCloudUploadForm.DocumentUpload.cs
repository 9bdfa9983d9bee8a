/*
 * Saves the active Word document or PowerPoint presentation, writes a copy to a temp file named by
 * a new GUID, uploads that copy to cloud storage with retries the user can renew, and then
 * registers it with the server as a paper, a lesson-prep ("beike") item or a resource. The path
 * splits twice: a re-edit (_isSecondaryEdit, with the kind taken from
 * Globals.ThisAddIn._info.ResourceType) versus a fresh upload driven by UploadType, and Word
 * versus PowerPoint. Members such as nRet, save_localpath, ppt_Path and _retResult carry results
 * between DoWork and the helpers it calls. On success the shared _info record is rewritten and the
 * form closes; an exception ends in the outer catch, which only logs.
 */
using SolroRa.Behaviors;
using SolroRa.Entities;
using SolroRa.BraneTec;
using SolroRa.BraneTec.entities;
using SolroRa.BraneTec.utils;
using SolroRa.Utils;
using SolroRa.Utillity;
using System;
using System.IO;
using System.Windows.Forms;
using SolroRa.Interface;

namespace SolroRa.Views
{
    /// <summary>
    /// 统一备课上传文件窗口
    /// </summary>
    public partial class UnionedCloudUploadForm : Form
    {

        /// <summary>
        /// Runs the whole upload in one pass, and its blocks must keep their order because each
        /// uses what the one before produced: share ids and the file id feed the register URLs, the
        /// saved temp copy feeds the cloud transfer, nRet from the transfer gates registration, and
        /// the registration reply gates the _info update. Nothing is returned. The caller sees the
        /// outcome through SuccededUpload, the form closing, message boxes and log entries.
        /// </summary>
        private void DoWork()
        {
            //文件名存储客户端上传中的名字
            string fileName = string.Empty;
            // Comma-separated share targets read from the share panel. It stays empty when nothing
            // is checked, and the URLs below then send an empty share_ids and, for papers,
            // share_type 0.
            string share_ids = string.Empty;
            try
            {
                //分享
                if (shareRangePanel.Controls.Count > 0)
                {
                    // Each control's TabIndex serves as its share id, so the panel's tab order is
                    // the id mapping. Example: checkboxes with TabIndex 3 and 5 checked build
                    // "3,5," before the trailing comma is cut.
                    foreach (Control control in shareRangePanel.Controls)
                    {
                        // GetType().IsEquivalentTo matches the exact runtime type, so a control of
                        // a class derived from CheckBox or RadioButton is not collected.
                        if (control.GetType().IsEquivalentTo(typeof(CheckBox)))
                        {
                            CheckBox box = control as CheckBox;
                            if (box.Checked)
                                share_ids += box.TabIndex + ",";
                        }
                        // A checked radio button whose TabIndex is 0 adds no id, while any other
                        // checked radio adds its TabIndex just as a checkbox does.
                        if (control.GetType().IsEquivalentTo(typeof(RadioButton)))
                        {
                            RadioButton box = control as RadioButton;
                            if (box.Checked && box.TabIndex != 0)
                                share_ids += box.TabIndex + ",";
                        }
                    }
                    // Removes only the one trailing comma. An empty string stays empty.
                    if (share_ids.EndsWith(","))
                        share_ids = share_ids.Substring(0, share_ids.Length - 1);
                }
                //生成fileId
                string nStrFileId = System.Guid.NewGuid().ToString();
                //获取文件的后缀
                string folder_extension = "";
                // The GUID is upper-cased before any use, so the temp file name, the two-character
                // cloud folder, the cloud object name and the file_id sent to the server all use
                // the same upper-case form.
                nStrFileId = nStrFileId.ToUpper();
                //获取保存的文件名字
                string nSaveFileName = DateTime.Now.ToString("yyyy-MM-dd-hh-mm-ss");
                // In a re-edit the prefix follows the ResourceType string of the item being edited
                // ("paper", "beike", anything else counts as a resource). In a fresh upload it
                // follows UploadType.
                if (_isSecondaryEdit)
                {
                    if (Globals.ThisAddIn._info.ResourceType == "paper")
                        nSaveFileName = @"上传试卷" + nSaveFileName;
                    else if (Globals.ThisAddIn._info.ResourceType == "beike")
                        nSaveFileName = @"上传备课" + nSaveFileName;
                    else
                        nSaveFileName = @"上传资源" + nSaveFileName;
                }
                else
                {
                    // An UploadType outside the three listed cases leaves the timestamp without a
                    // prefix.
                    switch (UploadType)
                    { 
                        case EnumCloudUploadType.CloudUploadTypeResource:
                            nSaveFileName = @"上传资源" + nSaveFileName;
                            break;
                        case EnumCloudUploadType.CloudUploadTypePaper:
                            nSaveFileName = @"上传试卷" + nSaveFileName;
                            break;
                        case EnumCloudUploadType.CloudUploadTypeBeike:
                            nSaveFileName = @"上传备课" + nSaveFileName;
                            break;
                    }
                }

                //二次备课，验证是否存在二次备课二级参数
                if (_isSecondaryEdit)
                {
                    // In a re-edit, Word gets a mark="upload" attribute on /MiveTix in its
                    // custom XML; if the xpath is missing or the key already exists, the call just
                    // returns. PowerPoint does the same through a delegate invoked on the UI
                    // thread.
                    if (Globals.ThisAddIn.config.ownerType == OwnerType.word)
                    {
                        //添加二级参数
                        SolroRa.BraneTec.utils.CustomXMLPartOperation.AddXMLPart(
                            Globals.ThisAddIn.WordApplication.ActiveDocument,
                            "/MiveTix",
                            "",
                            "mark",
                            "upload",
                            SolroRa.BraneTec.utils.EnumAddXmlPartNodeType.Attribute,
                            SolroRa.BraneTec.utils.EnumAddXmlPartNodeWhenXpathNotExist.Return, 
                            SolroRa.BraneTec.utils.EnumAddXmlPartNodeWhenKeyExist.Return);
                    }
                    // BeginInvoke queues the delegate on the form's UI thread and returns without
                    // waiting, so the PowerPoint custom part is not guaranteed to exist before the
                    // saves below run. A null delegate skips the step.
                    if (Globals.ThisAddIn.config.ownerType == OwnerType.ppt && deleAddPptCustomPart != null)
                    {
                        //添加二级参数
                        this.BeginInvoke(deleAddPptCustomPart);
                    }
                }

                //桌面路径
                string deskPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                //获取临时目录路径 
                string tmpPath = Path.GetTempPath();
                // Path of the temporary copy that is uploaded. It is named by the GUID, so each
                // run writes its own file, and its extension follows the document format.
                string tmpPathFile = "";
                // Owner is compared as an int here, while the re-edit step above uses
                // config.ownerType. Both choose between the Word and the PowerPoint path.
                if (Globals.ThisAddIn.Owner == (int)OwnerType.word)
                {
                    // An empty Path means the document has never been saved, so it is first saved
                    // to the desktop under the timestamped name with .docx. The next statement
                    // then builds save_localpath from the document's own Path and Name.
                    if (string.IsNullOrEmpty(Globals.ThisAddIn.WordApplication.ActiveDocument.Path))
                    {
                        //从未保存过，保存到桌面
                        saveAsWord(deskPath + "\\" + nSaveFileName + ".docx");
                    }
                    // Local file the document is saved back to after the temp copy is written.
                    save_localpath = Globals.ThisAddIn.WordApplication.ActiveDocument.Path + "\\" + Globals.ThisAddIn.WordApplication.ActiveDocument.Name;
                    // Only a name ending in ".doc" keeps "doc". Every other name, including .docm,
                    // maps to "docx", and that extension is used for the temp file, the cloud
                    // object and the file_name sent to the server.
                    if (save_localpath.EndsWith(".doc"))
                        folder_extension = "doc";
                    else
                        folder_extension = "docx";
                    //生成临时文件
                    tmpPathFile = tmpPath + nStrFileId + "." + folder_extension;
                    // The temp copy is written first and the local path is saved last, so the
                    // final save-as target is the user's own file and not the temp copy that is
                    // deleted later.
                    saveAsWord(tmpPathFile);
                    //保存文档
                    saveAsWord(save_localpath);
                }
                else
                {
                    // ppt_Path is read right after getPPTPath, and an empty value is treated as a
                    // presentation that was never saved.
                    getPPTPath();
                    if (string.IsNullOrEmpty(ppt_Path))
                    {
                        //从未保存过，保存到桌面
                        save_localpath = deskPath + "\\" + nSaveFileName + ".pptx";
                        // A never-saved presentation goes to the desktop as .pptx. Otherwise
                        // savePPt saves it in place, and save_localpath keeps the value it already
                        // holds.
                        saveAsPPt(save_localpath);
                    }
                    else
                    {
                        //先保存至上次保存的本地目录
                        savePPt();
                    }
                    //以 pptx 格式生成临时文件
                    tmpPathFile = tmpPath + nStrFileId + ".pptx";
                    // PowerPoint copies are always .pptx, whatever the source format. As with
                    // Word, the temp save comes before saving back to save_localpath.
                    saveAsPPt(tmpPathFile);
                    //保存文档
                    saveAsPPt(save_localpath);
                }

                //记录临时文件
                Globals.ThisAddIn.SecondaryTempFiles.Add(tmpPathFile);
                //上传前判断文件类型进行上传
                string cloudUploadRes = "0";
                // Reply from the register step. Success at the end needs both nRet == 0 and a
                // non-empty value here, so a branch that sends no registration leaves it empty and
                // the run is handled as a failure.
                string cloudUploadStr = string.Empty;
                // Everything from the transfer to closing sits inside this check. With a null
                // ossClient the method saves the copies, records the temp file and returns without
                // uploading, reporting or calling openButton. The check applies even when the HTTP
                // client does the transfer.
                if (Globals.ThisAddIn.ossClient != null)
                {
                    //网盘路径
                    string cloudPathName = string.Empty;
                    // The cloud key is ResourcePath/<first two GUID characters>/<GUID>.<ext>.
                    // ResourcePath comes from config when not logged in and from the add-in when
                    // logged in. Example: a GUID starting "AB12" with a .docx document gives
                    // ResourcePath/AB/AB12….docx.
                    if (Globals.ThisAddIn.Owner == (int)OwnerType.word)
                    {
                        if (!Globals.ThisAddIn.is_Login)
                        {
                            cloudPathName = Globals.ThisAddIn.config.ResourcePath + "/" + nStrFileId.Substring(0, 2) + "/" + nStrFileId;
                        }
                        else
                        {
                            cloudPathName = Globals.ThisAddIn.ResourcePath + "/" + nStrFileId.Substring(0, 2) + "/" + nStrFileId;
                        }
                        cloudPathName = cloudPathName + "." + folder_extension;
                    }
                    else
                    {
                        // Same key layout for PowerPoint, with the extension fixed to .pptx.
                        if (!Globals.ThisAddIn.is_Login)
                        {
                            cloudPathName = Globals.ThisAddIn.config.ResourcePath + "/" + nStrFileId.Substring(0, 2) + "/" + nStrFileId + ".pptx";
                        }
                        else
                        {
                            cloudPathName = Globals.ThisAddIn.ResourcePath + "/" + nStrFileId.Substring(0, 2) + "/" + nStrFileId + ".pptx";
                        }
                    }
                    // Each round allows three attempts. The post-increment test lets counts 0, 1
                    // and 2 through and fails at 3.
                    int cloudUploadCount = 0;
                    int cloudUploadMaxCount = 3;
                    bool isUploadSuccessful = false;
                    // Stays true unless the user declines another round. False later suppresses
                    // the SC019 failure box.
                    bool isInfoReportSuccess = true;
                    //执行uploadFile  
                    while (!isUploadSuccessful)
                    {
                        //执行uploadFile  
                        if (_isSecondaryEdit)
                        {
                            // Re-edit transfers use the config's OssClient and UseAliyunOss. Fresh
                            // uploads below use the add-in's own ossClient and UseAliyunOss.
                            while (cloudUploadCount++ < cloudUploadMaxCount)
                            {
                                if (Globals.ThisAddIn.config.UseAliyunOss)
                                {
                                    // A true return ends the round with nRet = 0. fileName is
                                    // passed by ref and receives whatever the client writes to it.
                                    if (Globals.ThisAddIn.config.OssClient.uploadFile(this, tmpPathFile, cloudPathName, ref fileName, "", ""))
                                    {
                                        nRet = 0;
                                        break;
                                    }
                                }
                                else
                                {
                                    // On the HTTP route in a re-edit, BasicServer points at
                                    // config.GlobalIp only for this call and is then set back to
                                    // ThisAddIn.GlobalIP, so later HTTP calls use the usual server
                                    // again.
                                    Globals.ThisAddIn.httpUploadClient.BasicServer = Globals.ThisAddIn.config.GlobalIp;
                                    // Only a return of 1 from Upload_Request2 counts as success.
                                    if (Globals.ThisAddIn.httpUploadClient.Upload_Request2(this, tmpPathFile, cloudPathName) == 1)
                                    {
                                        nRet = 0;
                                    }
                                    Globals.ThisAddIn.httpUploadClient.BasicServer = ThisAddIn.GlobalIP;
                                    if (nRet == 0)
                                    {
                                        break;
                                    }
                                }
                                // Waits up to one second between failed attempts. WaitOne returns
                                // early if EventReuploadFile is signalled, which cuts the pause
                                // short.
                                EventReuploadFile.WaitOne(1000);
                            }
                        }
                        else
                        {
                            // Fresh uploads use the same counter, attempt limit and pause, without
                            // swapping BasicServer.
                            while (cloudUploadCount++ < cloudUploadMaxCount)
                            {
                                if (Globals.ThisAddIn.UseAliyunOss)
                                {
                                    if (Globals.ThisAddIn.ossClient.uploadFile(this, tmpPathFile, cloudPathName, ref fileName, "", ""))
                                    {
                                        nRet = 0;
                                        break;
                                    }
                                }
                                else
                                {
                                    if (Globals.ThisAddIn.httpUploadClient.Upload_Request2(this, tmpPathFile, cloudPathName) == 1)
                                    {
                                        // On the HTTP route nRet is set here only when
                                        // Upload_Request2 returns 1.
                                        nRet = 0;
                                    }
                                    if (nRet == 0)
                                    {
                                        break;
                                    }
                                }
                                EventReuploadFile.WaitOne(1000);
                            }
                        }

                        // After a round, nRet == 0 ends the retrying. Otherwise the user is asked
                        // whether to try again.
                        if (nRet == 0)
                        {
                            break;
                        }
                        else
                        {
                            // Yes starts another round of three attempts, with no limit on the
                            // number of rounds. Any other answer clears isInfoReportSuccess and
                            // leaves the loop with nRet non-zero.
                            if (MessageBox.Show("错误代码SC016：上传失败，是否继续尝试上传？", "上传提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
                            {
                                isInfoReportSuccess = false;
                                break;
                            }
                            // Reset to 0 so the next round again passes the post-increment test
                            // three times.
                            cloudUploadCount = 0;
                        }
                    }
                    // Registration. After a successful transfer each branch formats a server URL
                    // carrying the new file id, sends it with the document or presentation, keeps
                    // the reply in cloudUploadStr and deletes the temp copy.
                    if (_isSecondaryEdit)
                    {
                        //二次编辑,根据不同资源类型上传
                        if (Globals.ThisAddIn._info.ResourceType == "paper")
                        {
                            //试卷
                            if (nRet == 0)
                            {
                                // Re-edit URLs use config.GlobalIp as the host; fresh uploads use
                                // ThisAddIn.GlobalIP. In this template {0} is the file id, {1} the
                                // share_type and {2} the share_ids. Tree node, scheme, subject and
                                // paper type values are joined in before Format runs.
                                string uploadurl = RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/papers/saveUploadPaperData?file_id={0}&random_num=568232&structure_ids=" + _SelectTreeNode.ID +
                                "&scheme_id=" + ThisAddIn._currentScheme.SchemeId +
                                "&subject_id=" + ThisAddIn._currentSubject.SubjectId +
                                "&paper_app_type=" + current_sj.id + "&paper_app_type_name=" + current_sj.type_name +
                                "&share_type={1}&share_ids={2}&group_id=2&paper_type=2";

                                // Example: share_ids "3,5" gives share_type=1&share_ids=3,5, and
                                // an empty share_ids gives share_type=0&share_ids= with nothing
                                // after it.
                                uploadurl = string.Format(uploadurl, nStrFileId,
                                    (string.IsNullOrEmpty(share_ids) ? "0" : "1"),
                                    (string.IsNullOrEmpty(share_ids) ? "" : share_ids)
                                    );

                                string errorMessage = string.Empty;
                                // file_name is built from the title typed in textBox2 plus the
                                // document extension, not from the local file name.
                                string fileNameItem = string.Format("file_name={0}.{1}", textBox2.Text, folder_extension);
                                // uploadUtil is given a new HttpUpload behaviour before each
                                // PerformUpload in every branch.
                                uploadUtil.SetUploadBehavior(new HttpUpload());
                                //尝试上传
                                if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                {
                                    //编辑
                                    fileNameItem += string.Format("&addResCode={0}&icomet_url={1}", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);//编辑
                                }
                                // In the paper branch only a Word owner calls PerformUpload. For
                                // other owners no request is sent, cloudUploadStr stays empty, and
                                // the run ends on the failure path.
                                if (Globals.ThisAddIn.Owner == (int)OwnerType.word)
                                {
                                    // PerformUpload's return replaces nRet, so from here on nRet
                                    // reflects registration rather than the cloud transfer.
                                    // errorMessage and cloudUploadStr are filled by ref.
                                    nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument,
                                    uploadurl, ref errorMessage, ref cloudUploadStr, nStrFileId, false, fileNameItem, true, GetWebMessage.Cookiemsg, false);
                                    //删除临时文件
                                    try
                                    {
                                        // The temp copy is deleted as soon as registration
                                        // returns. The end of the method tries the delete again.
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        // Delete errors are logged and swallowed, so a locked temp
                                        // file does not stop the reply handling that follows.
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                // A non-empty errorMessage is logged but does not by itself stop
                                // the run. Success is judged later from nRet and cloudUploadStr.
                                if (!string.IsNullOrEmpty(errorMessage))
                                {
                                    InfoLog.write(errorMessage, true);
                                }
                            }
                        }
                        else if (Globals.ThisAddIn._info.ResourceType == "beike")
                        {
                            //备课
                            if (nRet == 0)
                            {
                                // Lesson-prep registration sends media_type=2 and res_type=2,
                                // sends share_type as 0 with share_ids filled from {1}, and takes
                                // bk_type and bk_type_name from current_bk.
                                string uploadurl = RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/uploadres/oss_upload_resource?file_id={0}&random_num=568232&media_type=2&structure_ids=" + _SelectTreeNode.ID +
                                "&scheme_id=" + ThisAddIn._currentScheme.SchemeId +
                                "&subject_id=" + ThisAddIn._currentSubject.SubjectId +
                                "&share_type=0&share_ids={1}&checkboxids=&res_type=2&bk_type=" + current_bk.id +
                                "&bk_type_name=" + current_bk.type_name + "&group_id=2";
                                uploadurl = string.Format(uploadurl, nStrFileId, (string.IsNullOrEmpty(share_ids) ? "" : share_ids)
                                );

                                uploadUtil.SetUploadBehavior(new HttpUpload());
                                //尝试上传
                                if (Globals.ThisAddIn.Owner == (int)OwnerType.word)
                                {
                                    // For Word, addResCode and icomet_url are appended only when
                                    // both _info values are non-empty.
                                    string fileNameItem = string.Format("file_name={0}.{1}", textBox2.Text, folder_extension);
                                    if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                    {
                                        //编辑
                                        fileNameItem += string.Format("&addResCode={0}&icomet_url={1}", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);
                                    }
                                    // PerformUpload receives the active Word document itself along
                                    // with the URL, the file id and the file_name item, and its
                                    // return replaces nRet.
                                    nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument,
                                    uploadurl, ref errorMessage, ref cloudUploadStr, nStrFileId, false, fileNameItem, true, GetWebMessage.Cookiemsg, false);
                                    //删除临时文件
                                    try
                                    {
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                else
                                {
                                    // A PowerPoint title always gets .pptx, matching the .pptx
                                    // temp copy.
                                    string fileNameItem = string.Format("file_name={0}.pptx", textBox2.Text);
                                    if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                    {
                                        //编辑
                                        fileNameItem += string.Format("&addResCode={0}&icomet_url={1}", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);//
                                    }
                                    // _retResult is read right after upPPT as the reply. This
                                    // branch does not assign nRet itself.
                                    upPPT(uploadurl, nStrFileId, fileNameItem);
                                    cloudUploadStr = _retResult;
                                    //删除临时文件
                                    try
                                    {
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                if (!string.IsNullOrEmpty(errorMessage))
                                {
                                    InfoLog.write(errorMessage, true);
                                }
                            }
                        }
                        else if (Globals.ThisAddIn._info.ResourceType == "resource")
                        {
                            //资源
                            if (nRet == 0)
                            {
                                // media_type for resources is the product of app_type_id over the
                                // checked radio buttons in TypeFlow, starting from 1. Example: one
                                // checked button with app_type_id "4" gives 4, and none checked
                                // gives 1. A value Convert.ToInt32 cannot parse, or a Tag that is
                                // not a UsingType, is skipped by the empty catch.
                                string ResourceThGroupId = string.Empty;
                                int nMeidType = 1;
                                int nMeidTypeItem = 1;
                                // foreach casts every control in TypeFlow to RadioButton, so any
                                // other control type there throws outside the inner try and ends
                                // the run in the outer catch.
                                foreach (RadioButton op in TypeFlow.Controls)
                                {
                                    UsingType data = op.Tag as UsingType;
                                    if (op.Checked == true)
                                    {
                                        try
                                        {
                                            nMeidTypeItem = Convert.ToInt32(data.app_type_id);
                                            nMeidType = nMeidType * nMeidTypeItem;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                ResourceThGroupId = nMeidType.ToString();
                                // Resource registration sends res_type=1, bk_type=0,
                                // bk_type_name=-1, obj_type=1 and an empty pub_target. Format
                                // fills in only the file id and the share ids.
                                string uploadurl = RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/uploadres/oss_upload_resource?file_id={0}&random_num=568232&media_type=" + ResourceThGroupId +
                                "&structure_ids=" + _SelectTreeNode.ID +
                                "&scheme_id=" + ThisAddIn._currentScheme.SchemeId +
                                "&subject_id=" + ThisAddIn._currentSubject.SubjectId +
                                "&share_type=0&share_ids={1}&checkboxids=&res_type=1&bk_type=0&bk_type_name=-1&group_id=2&obj_type=1&pub_target=";

                                uploadurl = string.Format(uploadurl, nStrFileId, (string.IsNullOrEmpty(share_ids) ? "" : share_ids)
                                );

                                uploadUtil.SetUploadBehavior(new HttpUpload());
                                //尝试上传
                                if (Globals.ThisAddIn.Owner == (int)OwnerType.word)
                                {
                                    string fileNameItem = string.Format("file_name={0}.{1}", textBox2.Text, folder_extension);
                                    if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                    {
                                        //编辑
                                        fileNameItem += string.Format("&addResCode={0}&icomet_url={1}", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);//
                                    }
                                    nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument,
                                    uploadurl, ref errorMessage, ref cloudUploadStr, nStrFileId, false, fileNameItem, true, GetWebMessage.Cookiemsg, false);
                                    //删除临时文件
                                    try
                                    {
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                else
                                {
                                    string fileNameItem = string.Format("file_name={0}.pptx", textBox2.Text);
                                    if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                    {
                                        //编辑
                                        fileNameItem += string.Format("&addResCode={0}&icomet_url={1}", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);//
                                    }
                                    upPPT(uploadurl, nStrFileId, fileNameItem);
                                    cloudUploadStr = _retResult;
                                    //删除临时文件
                                    try
                                    {
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                if (!string.IsNullOrEmpty(errorMessage))
                                {
                                    InfoLog.write(errorMessage, true);
                                }
                            }
                        }
                        else
                        {
                            //其它
                            InfoLog.write("资源类型不正确", true);
                            // Any other ResourceType stops here. The outer catch logs the message
                            // again, so no failure box appears, openButton is not called and the
                            // temp copy stays on disk.
                            throw new Exception("资源类型不正确");
                        }
                    }
                    else
                    {
                        // Fresh uploads choose by UploadType. Paper and Beike have their own
                        // branches, and every other value, Resource included, falls into the
                        // resource branch.
                        if (UploadType == EnumCloudUploadType.CloudUploadTypePaper)
                        {
                            //试卷
                            if (nRet == 0)
                            {
                                // Same paper URL as in the re-edit case but with
                                // ThisAddIn.GlobalIP as the host. Fresh paper uploads append no
                                // addResCode or icomet_url.
                                string uploadurl = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/papers/saveUploadPaperData?file_id={0}&random_num=568232&structure_ids=" + _SelectTreeNode.ID +
                                "&scheme_id=" + ThisAddIn._currentScheme.SchemeId +
                                "&subject_id=" + ThisAddIn._currentSubject.SubjectId +
                                "&paper_app_type=" + current_sj.id + "&paper_app_type_name=" + current_sj.type_name +
                                "&share_type={1}&share_ids={2}&group_id=2&paper_type=2";

                                uploadurl = string.Format(uploadurl, nStrFileId,
                                    (string.IsNullOrEmpty(share_ids) ? "0" : "1"),
                                    (string.IsNullOrEmpty(share_ids) ? "" : share_ids)
                                    );

                                string errorMessage = string.Empty;
                                string fileNameItem = string.Format("file_name={0}.{1}", textBox2.Text, folder_extension);
                                uploadUtil.SetUploadBehavior(new HttpUpload());
                                //尝试上传
                                if (Globals.ThisAddIn.Owner == (int)OwnerType.word)
                                {
                                    nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument,
                                    uploadurl, ref errorMessage, ref cloudUploadStr, nStrFileId, false, fileNameItem, true, GetWebMessage.Cookiemsg, false);
                                    //删除临时文件
                                    try
                                    {
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                if (!string.IsNullOrEmpty(errorMessage))
                                {
                                    InfoLog.write(errorMessage, true);
                                }
                            }
                        }
                        else if (UploadType == EnumCloudUploadType.CloudUploadTypeBeike)
                        {
                            //备课
                            if (nRet == 0)
                            {
                                // Differs from the re-edit lesson-prep URL only in the host.
                                // Neither Word nor PowerPoint appends addResCode or icomet_url in
                                // this branch.
                                string uploadurl = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/uploadres/oss_upload_resource?file_id={0}&random_num=568232&media_type=2&structure_ids=" + _SelectTreeNode.ID +
                                "&scheme_id=" + ThisAddIn._currentScheme.SchemeId +
                                "&subject_id=" + ThisAddIn._currentSubject.SubjectId +
                                "&share_type=0&share_ids={1}&checkboxids=&res_type=2&bk_type=" + current_bk.id +
                                "&bk_type_name=" + current_bk.type_name + "&group_id=2";
                                uploadurl = string.Format(uploadurl, nStrFileId, (string.IsNullOrEmpty(share_ids) ? "" : share_ids)
                                );

                                uploadUtil.SetUploadBehavior(new HttpUpload());
                                //尝试上传
                                if (Globals.ThisAddIn.Owner == (int)OwnerType.word)
                                {
                                    string fileNameItem = string.Format("file_name={0}.{1}", textBox2.Text, folder_extension);
                                    nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument,
                                    uploadurl, ref errorMessage, ref cloudUploadStr, nStrFileId, false, fileNameItem, true, GetWebMessage.Cookiemsg, false);
                                    //删除临时文件
                                    try
                                    {
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                else
                                {
                                    string fileNameItem = string.Format("file_name={0}.pptx", textBox2.Text);
                                    upPPT(uploadurl, nStrFileId, fileNameItem);
                                    cloudUploadStr = _retResult;
                                    //删除临时文件
                                    try
                                    {
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                if (!string.IsNullOrEmpty(errorMessage))
                                {
                                    InfoLog.write(errorMessage, true);
                                }
                            }
                        }
                        else
                        {
                            //资源
                            if (nRet == 0)
                            {
                                string ResourceThGroupId = string.Empty;
                                int nMeidType = 1;
                                int nMeidTypeItem = 1;
                                foreach (RadioButton op in TypeFlow.Controls)
                                {
                                    UsingType data = op.Tag as UsingType;
                                    if (op.Checked == true)
                                    {
                                        try
                                        {
                                            nMeidTypeItem = Convert.ToInt32(data.app_type_id);
                                            nMeidType = nMeidType * nMeidTypeItem;
                                        }
                                        catch (Exception)
                                        {
                                        }
                                    }
                                }
                                ResourceThGroupId = nMeidType.ToString();
                                // Host is ThisAddIn.GlobalIP; the query is otherwise the same as
                                // in the re-edit resource branch, with media_type computed the
                                // same way.
                                string uploadurl = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/uploadres/oss_upload_resource?file_id={0}&random_num=568232&media_type=" + ResourceThGroupId +
                                "&structure_ids=" + _SelectTreeNode.ID +
                                "&scheme_id=" + ThisAddIn._currentScheme.SchemeId +
                                "&subject_id=" + ThisAddIn._currentSubject.SubjectId +
                                "&share_type=0&share_ids={1}&checkboxids=&res_type=1&bk_type=0&bk_type_name=-1&group_id=2&obj_type=1&pub_target=";

                                uploadurl = string.Format(uploadurl, nStrFileId, (string.IsNullOrEmpty(share_ids) ? "" : share_ids)
                                );

                                uploadUtil.SetUploadBehavior(new HttpUpload());
                                //尝试上传
                                if (Globals.ThisAddIn.Owner == (int)OwnerType.word)
                                {
                                    string fileNameItem = string.Format("file_name={0}.{1}", textBox2.Text, folder_extension);
                                    // Unlike the other fresh-upload branches, resources append
                                    // addResCode and icomet_url when both are set.
                                    if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                    {
                                        //编辑
                                        fileNameItem += string.Format("&addResCode={0}&icomet_url={1}", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);//
                                    }
                                    nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument,
                                    uploadurl, ref errorMessage, ref cloudUploadStr, nStrFileId, false, fileNameItem, true, GetWebMessage.Cookiemsg, false);
                                    //删除临时文件
                                    try
                                    {
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                else
                                {
                                    string fileNameItem = string.Format("file_name={0}.pptx", textBox2.Text);
                                    if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                    {
                                        //编辑
                                        fileNameItem += string.Format("&addResCode={0}&icomet_url={1}", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);//
                                    }
                                    upPPT(uploadurl, nStrFileId, fileNameItem);
                                    cloudUploadStr = _retResult;
                                    //删除临时文件
                                    try
                                    {
                                        System.IO.File.Delete(tmpPathFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write("删除临时文件出错：" + ex.Message, true);
                                    }
                                }
                                if (!string.IsNullOrEmpty(errorMessage))
                                {
                                    InfoLog.write(errorMessage, true);
                                }
                            }
                        }

                    }

                    //验证点击的节点是否是默认节点
                    if (_lastCheckNode == this.dsTreeView1.Nodes[0] || string.Compare(_lastCheckNode.Text, this.dsTreeView1.Nodes[0].Text, true) == 0)
                        cloudUploadRes = "1";

                    //向服务器发送此次修改的节点信息
                    Interfaces.UpLoadFile.PostSelectMsg(this._SelectTreeNode.ID, cloudUploadRes);

                    // Success needs both a zero nRet and a non-empty reply. A zero nRet with an
                    // empty reply takes the failure path.
                    if (nRet == 0 && !string.IsNullOrEmpty(cloudUploadStr))
                    {
                        // Records the kind of this successful upload on the add-in. It is also set
                        // in a re-edit, where the kind was chosen from ResourceType.
                        Globals.ThisAddIn.LastCloudUploadType = UploadType;
                        if (_isSecondaryEdit)
                        {
                            // Only one of the two reply objects is filled, chosen by the same
                            // ResourceType test used in registration. paperInfo is read later only
                            // on the paper path and uploadRetInfo only on the others.
                            SecondaryUpdateResInfo uploadRetInfo = null;
                            PaperInfo paperInfo = null;

                            object tmpObj = null;
                            if (Globals.ThisAddIn._info.ResourceType == "paper")
                            {
                                // SerializeUtils.Serialize turns the reply into a PaperInfo, and a
                                // non-zero return counts as failure. The raw reply is logged,
                                // SC017 is shown, and the throw skips the _info update and the
                                // close.
                                if (SerializeUtils.Serialize(cloudUploadStr, typeof(PaperInfo), ref tmpObj, ref errorMessage) != 0)
                                {
                                    InfoLog.write("二次备课返回json如下： " + cloudUploadStr, true);
                                    MessageBox.Show("错误代码SC017：服务器处理二次备课时失败，详细信息请参见日志！", "上传提示");
                                    throw new Exception("服务器处理二次备课时发生异常: " + cloudUploadStr);
                                }
                                paperInfo = tmpObj as PaperInfo;
                                // A reply that converts but has success false throws without a
                                // message box, and the outer catch only logs it.
                                if (!paperInfo.success)
                                {
                                    throw new Exception("保存试题失败: " + cloudUploadStr);
                                }
                            }
                            else
                            {
                                // Beike and resource re-edits both read the reply as
                                // SecondaryUpdateResInfo. SC018 marks a failure to convert it.
                                if (SerializeUtils.Serialize(cloudUploadStr, typeof(SecondaryUpdateResInfo), ref tmpObj, ref errorMessage) != 0)
                                {
                                    InfoLog.write("二次备课返回json如下： " + cloudUploadStr, true);
                                    MessageBox.Show("错误代码SC018：服务器处理二次备课时失败，详细信息请参见日志！", "上传提示");
                                    throw new Exception("服务器处理二次备课时发生异常: " + cloudUploadStr);
                                }
                                uploadRetInfo = tmpObj as SolroRa.BraneTec.SecondaryUpdateResInfo;
                                if (!uploadRetInfo.success)
                                {
                                    throw new Exception("保存二次备课失败: " + cloudUploadStr);
                                }
                            }
                            {
                                //被编辑的资源不是自己从平台上下载的，而是从编审汇处发过来的
                                //发送编辑描述,仅备课资源发送
                                if (Globals.ThisAddIn._info.ResourceType == "beike" && string.Compare(Globals.ThisAddIn._info.OwnerId, Globals.ThisAddIn._info.PersonId, true) != 0 && !string.IsNullOrEmpty(Globals.ThisAddIn._info.OwnerId))
                                {
                                    // An edit record is sent only for beike items whose OwnerId is
                                    // set and differs, ignoring case, from PersonId. The host is
                                    // config.GlobalIp, and a slash is added only when the base
                                    // does not already end in one.
                                    string sendServerUrl = RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp;
                                    string retMsgServerUrl = string.Empty;
                                    try
                                    {
                                        sendServerUrl += sendServerUrl.EndsWith("/") ? "" : "/";
                                        sendServerUrl += "evredor_yy/ypt/secondary/saveUpdateRecord";
                                        // Without DescribeContent the ids go out as a GET query
                                        // string. With it, the same fields are POSTed with
                                        // DescribeContent placed first. Any exception in this
                                        // block is swallowed, so a failed record does not block
                                        // the rest of the update.
                                        if (string.IsNullOrEmpty(DescribeContent))
                                        {
                                            // old_obj_id_int carries the ResourceId being replaced
                                            // and new_obj_id_int the id from the reply. This must
                                            // run before _info is updated below, or both values
                                            // would be the new id.
                                            sendServerUrl = sendServerUrl + string.Format("?new_obj_id_int={0}&old_obj_id_int={1}&new_person_id={2}&old_person_id={3}&type_id={4}",
                                            uploadRetInfo.resource_id_int, Globals.ThisAddIn._info.ResourceId, Globals.ThisAddIn._info.PersonId, Globals.ThisAddIn._info.OwnerId, "1");
                                            retMsgServerUrl = Interface.GetWebMessage.WebMessage(sendServerUrl, ref errorMessage, 10000);
                                        }
                                        else
                                        {
                                            string postItemData = string.Format("new_obj_id_int={0}&old_obj_id_int={1}&new_person_id={2}&old_person_id={3}&type_id={4}",
                                                uploadRetInfo.resource_id_int, Globals.ThisAddIn._info.ResourceId, Globals.ThisAddIn._info.PersonId, Globals.ThisAddIn._info.OwnerId, "1");
                                            postItemData = DescribeContent + "&" + postItemData;
                                            // A non-zero result from WebMessageEx is logged with
                                            // errorMessage. The reply in retMsgServerUrl is not
                                            // checked further.
                                            if (Interface.GetWebMessage.WebMessageEx(sendServerUrl, Interface.GetWebMessage.Cookiemsg, ref retMsgServerUrl, ref errorMessage, "POST", postItemData, false, 10000, "utf-8", "describe") != 0)
                                            {
                                                InfoLog.write("发送备课描述时出错: " + errorMessage, true);
                                            }
                                        }
                                    }
                                    catch (Exception)
                                    { }
                                }
                                // Each Pre* field takes the old value before its field is
                                // overwritten, so the previous file, owner and resource stay
                                // readable after the swap. The new file id is this run's
                                // upper-case GUID, and the current person becomes the owner.
                                Globals.ThisAddIn._info.PreFileId = Globals.ThisAddIn._info.FileId;
                                Globals.ThisAddIn._info.FileId = nStrFileId;
                                //二次编辑信息
                                Globals.ThisAddIn._info.PreOwnerId = Globals.ThisAddIn._info.OwnerId;
                                Globals.ThisAddIn._info.OwnerId = Globals.ThisAddIn._info.PersonId;
                                // PreResourceId is copied before ResourceId is replaced from the
                                // reply below.
                                Globals.ThisAddIn._info.PreResourceId = Globals.ThisAddIn._info.ResourceId;
                                //获取返回值
                                if (Globals.ThisAddIn._info.ResourceType == "paper")
                                {
                                    // Paper replies supply paper_base_id and paper_id_char; the
                                    // other kinds supply resource_id_int.
                                    Globals.ThisAddIn._info.ResourceId = paperInfo.paper_base_id;
                                    Globals.ThisAddIn._info.paper_id_char = paperInfo.paper_id_char;
                                }
                                else
                                {
                                    Globals.ThisAddIn._info.ResourceId = uploadRetInfo.resource_id_int;
                                }
                                // ResourceName follows the title entered in textBox2, not the file
                                // name.
                                Globals.ThisAddIn._info.ResourceName = textBox2.Text;

                                //当前二次编辑对应的keyInfo
                                string curKeyInfo = _secondaryInfo.Replace("dsoffice://", "");
                                if (curKeyInfo.EndsWith("/"))
                                {
                                    curKeyInfo = curKeyInfo.Substring(0, curKeyInfo.Length - 1);
                                }

                                bool isExist = false;
                                // Linear search on an exact, case-sensitive match of Info. On the
                                // first match the updated _info is cloned into that entry's
                                // ObjInfo and the search stops, so any later duplicate is left
                                // unchanged.
                                int tmpCount = Globals.ThisAddIn.config.LstEffectInfos.Count;
                                for (int i = 0; i < tmpCount; i++)
                                {
                                    EffectiveInfo effectiveInfo = Globals.ThisAddIn.config.LstEffectInfos[i];
                                    if (curKeyInfo == effectiveInfo.Info)
                                    {
                                        isExist = true;
                                        Globals.ThisAddIn.CloneToEffectiveInfo(ref effectiveInfo.ObjInfo, Globals.ThisAddIn._info);
                                        break;
                                    }
                                }
                                // With no matching entry, _info is tied to the active document or
                                // presentation and added to the list under curKeyInfo, unless
                                // info.opInfo.type is "new" (ignoring case). A failure reading the
                                // active window is logged, and the add still goes ahead.
                                if (!isExist)
                                {
                                    try
                                    {
                                        switch (Globals.ThisAddIn.config.ownerType)
                                        {
                                            case OwnerType.word:
                                                // Docu or Pres is set only on this path, which may
                                                // add a new list entry. An entry found above is
                                                // refreshed by cloning instead.
                                                Globals.ThisAddIn._info.Docu = Globals.ThisAddIn.WordApplication.ActiveDocument;
                                                break;
                                            case OwnerType.ppt:
                                                Globals.ThisAddIn._info.Pres = Globals.ThisAddIn.PptApplication.ActivePresentation;
                                                break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        InfoLog.write(ex.Message, true);
                                    }
                                    if (string.Compare(info.opInfo.type, "new", true) != 0)
                                    {
                                        Globals.ThisAddIn.AddEffectiveInfo(curKeyInfo, Globals.ThisAddIn._info);
                                    }
                                }
                            }
                        }
                        try
                        {
                            // Second delete of the temp copy. If registration already removed it,
                            // File.Delete does not throw for a missing file, so this still logs
                            // success.
                            System.IO.File.Delete(tmpPathFile);
                            InfoLog.write("上传结束后删除临时文件成功", true);
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("上传结束后删除临时文件错误：" + ex.Message, true);
                        }
                        // Fills the progress bar, marks SuccededUpload and closes the form.
                        // openButton still runs after this branch.
                        changeProgressBar(100, 100);
                        SuccededUpload = true;
                        closeWinForm();
                    }
                    else
                    {
                        // The failure path deletes the temp copy as well. Its path stays recorded
                        // in SecondaryTempFiles.
                        try
                        {
                            System.IO.File.Delete(tmpPathFile);
                            InfoLog.write("上传结束后删除临时文件成功", true);
                        }
                        catch (Exception ex)
                        {
                            InfoLog.write("上传结束后删除临时文件错误：" + ex.Message, true);
                        }
                        // SC019 appears only when the user did not decline a retry, and OK closes
                        // the form. After a declined retry no box appears and the form stays open.
                        if (isInfoReportSuccess)
                        {
                            DialogResult result = MessageBox.Show("错误代码SC019：上传文件到服务器失败，详细信息请参见日志！", "上传提示", MessageBoxButtons.OK,
                            MessageBoxIcon.Question);
                            if (result == System.Windows.Forms.DialogResult.OK)
                            {
                                //关闭窗口
                                closeWinForm();
                            }
                        }
                    }
                    // Runs after both outcomes inside the ossClient block, even after
                    // closeWinForm. An exception thrown earlier skips it.
                    openButton();
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged. Nothing here closes the form, deletes the temp copy
                // or calls openButton.
                InfoLog.write(ex.Message, true);
            }
        }
    }
}
