/*
 * Prepares a secondary edit of a document opened from the server, either saving the active Word or
 * PowerPoint file back to the server or filling this form so another user can upload it. Re_BeiKe
 * first copies the server address, storage settings and login details from Globals.ThisAddIn._info
 * into the shared config and OSS client, and fetches upload settings from getOssInfo when none are
 * cached. If the current person owns the resource, a rename dialog decides whether the saved
 * document is copied to a GUID-named temp file, uploaded with retries, and then either reported
 * against the existing record or registered as a new resource whose ids replace those in _info.
 * Otherwise the form loads its scheme list, directory tree, optional description box and
 * share-range controls. Results go to MessageBox and InfoLog, and the outer catch turns any
 * exception that escapes into error SC015.
 */
using System;
using System.Windows.Forms;
using SolroRa.Utillity;
using SolroRa.BraneTec;
using SolroRa.BraneTec.entities;
using SolroRa.BraneTec.utils;
using SolroRa.Utils;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Entities;
using SolroRa.Behaviors;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Runtime.InteropServices;
using SolroRa.Views;

namespace SolroRa.Views
{
    public partial class UnionedCloudUploadForm : Form
    {
        /// <summary>
        /// Takes one of two paths, chosen by comparing PersonId with OwnerId. For an owner it
        /// uploads and closes the form; for anyone else it only populates the form. It reads and
        /// writes shared state on Globals.ThisAddIn (_info and config) and on several fields of
        /// this form, so its changes persist after it returns.
        /// </summary>
        private void Re_BeiKe()
        {
            // Every exception not caught by the inner try around the upload lands in the catch at
            // the end, which shows SC015 and logs the exception message.
            try
            {
                //初始化二次备课参数
                if (string.IsNullOrEmpty(Globals.ThisAddIn._info.OssPath))
                {
                    // An empty OssPath means there is no cloud storage to work with. The flag is
                    // cleared and the method returns before any config, cookie or form setup takes
                    // place.
                    no_BraneTecMsg = false;
                    return;
                }
                else
                {
                    // ProcUpdateTeacher is only stored here. The non-owner branch later hands it
                    // to TeacherInfo.DUpdateTeacher.
                    ProcUpdateTeacher = new SolroRa.Utils.DeleUtils.DeleUpdateTeacher(UpdateTeacher);
                    Globals.ThisAddIn.config.OssPath = Globals.ThisAddIn._info.OssPath;
                    // If Ip starts with RibbonMain.protocol, that prefix is stripped, so GlobalIp
                    // holds only the address part. Later URLs add the protocol back, either
                    // directly (the getOssInfo URL) or after checking for it (the
                    // getUploadInfoByID URL). An Ip without the prefix is stored as is.
                    Globals.ThisAddIn.config.GlobalIp = Globals.ThisAddIn._info.Ip.StartsWith(RibbonMain.protocol) ? Globals.ThisAddIn._info.Ip.Substring(RibbonMain.protocol.Length) : Globals.ThisAddIn._info.Ip;
                    Globals.ThisAddIn.config.HttpUploadClient.BasicServer = Globals.ThisAddIn._info.Ip;
                    Globals.ThisAddIn.config.UseAliyunOss = Globals.ThisAddIn._info.UseAliyun;
                    // The OSS client is created only when none exists yet. An existing client is
                    // reused, and it keeps the OssPath and Ip it was built with.
                    if (Globals.ThisAddIn.config.OssClient == null)
                        Globals.ThisAddIn.config.OssClient = new PelleRiaSDK(Globals.ThisAddIn._info.OssPath, Globals.ThisAddIn._info.Ip);
                }

                // The cookie is built as semicolon-separated name=value pairs: person_id,
                // identity_id, token and person_name. The same format is rebuilt further down as
                // the local cookie used by the new-resource upload.
                GetWebMessage.Cookiemsg = "person_id=" + Globals.ThisAddIn._info.PersonId + ";identity_id=" + Globals.ThisAddIn._info.IdentityId + ";token=" + Globals.ThisAddIn._info.Token + ";person_name=" + Globals.ThisAddIn._info.PersonName;
                Globals.ThisAddIn.config.OssClient.CookieInfo = GetWebMessage.Cookiemsg;

                // Any non-zero result throws an exception with an empty message. The outer catch
                // then shows SC015 and logs an empty line.
                if (RibbonButtonGaveMsg() != 0)
                    throw new Exception("");

                // Only "beike" and "paper" add their type controls here. "resource" gets its types
                // near the end of the non-owner branch, and any other value adds nothing.
                switch (Globals.ThisAddIn._info.ResourceType)
                {
                    case "beike":
                        AddBeiKeTypeToForm();
                        break;
                    case "paper":
                        AddShiJuanTypeToForm();
                        break;
                }

                //获取服务器上传配置信息
                if (string.IsNullOrEmpty(Globals.ThisAddIn.config.Policy) && string.IsNullOrEmpty(Globals.ThisAddIn.config.BucketName) && string.IsNullOrEmpty(Globals.ThisAddIn.config.OssAccessId) && string.IsNullOrEmpty(Globals.ThisAddIn.config.QuesParsedPath) && string.IsNullOrEmpty(Globals.ThisAddIn.config.QuestPngPath) && string.IsNullOrEmpty(Globals.ThisAddIn.config.QuesPrimitivePath) && string.IsNullOrEmpty(Globals.ThisAddIn.config.ResourcePath))
                {
                    string ret = "";
                    //获取服务器上传配置信息
                    string url = $"{RibbonMain.protocol}{Globals.ThisAddIn.config.GlobalIp}/evredor_yy/ypt/uploadres/getOssInfo";
                    // The config fields are passed by ref, so GetOssInfo writes the server's
                    // values straight into the shared config. A non-zero return means failure.
                    if (GetWebMessageEx.GetOssInfo(url, GetWebMessage.Cookiemsg, ref Globals.ThisAddIn.config.Policy,
                           ref Globals.ThisAddIn.config.BucketName, ref Globals.ThisAddIn.config.OssAccessId, ref Globals.ThisAddIn.config.QuesParsedPath,
                           ref Globals.ThisAddIn.config.QuestPngPath, ref Globals.ThisAddIn.config.QuesPrimitivePath, ref Globals.ThisAddIn.config.ResourcePath, ref ret) != 0)
                    {
                        // On failure the method returns before the ownership check. Neither the
                        // rename/upload path nor the form setup runs, and the form is not closed.
                        MessageBox.Show("错误代码DL003：获取服务器上传配置信息出错，详细信息请参见日志！", "上传提示");
                        InfoLog.write("获取服务器路径、阿里云存储信息出错！", true);
                        return;
                    }
                    else
                    {
                        // BucketName may be a comma-separated list, and only its first entry is
                        // given to the OSS client. For example, "b1,b2" selects "b1", while ",b2"
                        // gives an empty first entry, which is reported as DL003 before returning.
                        if (Globals.ThisAddIn.config.BucketName.IndexOf(",", StringComparison.Ordinal) != -1)
                        {
                            string[] buckets = Globals.ThisAddIn.config.BucketName.Split(',');
                            if (string.IsNullOrEmpty(buckets[0]))
                            {
                                MessageBox.Show("错误代码DL003：获取服务器上传配置信息出错，详细信息请参见日志！", "上传提示");
                                return;
                            }
                            else
                                Globals.ThisAddIn.config.OssClient.BucketName = buckets[0];
                        }
                        else
                            Globals.ThisAddIn.config.OssClient.BucketName = Globals.ThisAddIn.config.BucketName;
                        // The access id and the SuccGetInfo flag are set only after a successful
                        // fetch. When the cached settings were reused, this block is skipped and
                        // the client keeps its earlier values.
                        Globals.ThisAddIn.config.OssClient.OSSAccessKeyId = Globals.ThisAddIn.config.OssAccessId;
                        Globals.ThisAddIn.config.OssClient.SuccGetInfo = true;
                    }
                }

                // These delegate fields are assigned before either branch runs. That makes the
                // close and button-change handlers available to code that runs while this form is
                // active.
                closeWinForm = CloseForm;
                colseThreadDelegate = Closethread;
                changeButton = ChangeButtonClose;

                // A match means the current user owns the resource and saves it directly. The else
                // branch is for another user's resource, where the form is shown for a full upload
                // instead.
                if (Globals.ThisAddIn._info.PersonId == Globals.ThisAddIn._info.OwnerId)
                {
                    // The rename dialog sets ChangeFileName, FileName and OverlapSourceFile, which
                    // drive every later choice in this branch. This form is hidden while the modal
                    // dialog is open.
                    ConfirmRenameFileFormEx renameForm = new ConfirmRenameFileFormEx();
                    renameForm.FileName = Globals.ThisAddIn._info.ResourceName;
                    this.Visible = false;
                    renameForm.StartPosition = FormStartPosition.CenterScreen;//偏移到窗口中间
                    renameForm.ShowDialog();

                    // If the dialog does not set ChangeFileName, nothing is saved or uploaded, and
                    // control goes straight to Dispose and Close.
                    if (renameForm.ChangeFileName)
                    {
                        // The uppercase GUID serves four purposes: it names the temp copy, forms
                        // the storage key, is sent to the server as file_id, and becomes
                        // _info.FileId after a new-resource upload succeeds.
                        string file_id = Guid.NewGuid().ToString();
                        file_id = file_id.ToUpper();
                        string localTempWordPath = System.IO.Path.GetTempPath();

                        if (Globals.ThisAddIn.config.ownerType == OwnerType.word)
                        {
                            // For Word, an "upload" mark is written into the "/MiveTix" custom
                            // XML part before saving, so the saved copy carries it.
                            CustomXMLPartOperation.AddXMLPart(Globals.ThisAddIn.WordApplication.ActiveDocument, "/MiveTix", string.Empty,
                                "mark", "upload", EnumAddXmlPartNodeType.Attribute,
                                EnumAddXmlPartNodeWhenXpathNotExist.Return,
                                EnumAddXmlPartNodeWhenKeyExist.Return);
                        }
                        // For PowerPoint, the custom part delegate is queued with BeginInvoke.
                        // BeginInvoke returns without waiting for the delegate to run.
                        if (Globals.ThisAddIn.config.ownerType == OwnerType.ppt && deleAddPptCustomPart != null)
                        {
                            this.BeginInvoke(deleAddPptCustomPart);
                        }

                        try
                        {
                            // tempFile and format are filled the same way for Word and PowerPoint.
                            // Only the fallback extension differs: "docx" or "pptx".
                            string tempFile = string.Empty;
                            string format = string.Empty;
                            if (Globals.ThisAddIn.config.ownerType == OwnerType.word)
                            {
                                //word文档另存
                                save_localpath = Globals.ThisAddIn.WordApplication.ActiveDocument.Path + "\\" + Globals.ThisAddIn.WordApplication.ActiveDocument.Name;
                                // save_localpath is the document's folder joined with its name.
                                // The Word document is saved through saveAsWord before being
                                // copied.
                                saveAsWord(save_localpath);

                                if (save_localpath.IndexOf(".") != -1)
                                {
                                    tempFile = localTempWordPath + (localTempWordPath.EndsWith("\\") ? "" : "\\") + file_id + save_localpath.Substring(save_localpath.LastIndexOf("."));
                                    format = save_localpath.Substring(save_localpath.LastIndexOf(".") + 1);
                                }
                                else
                                {
                                    // When the path has no dot, the copy is named with ".docx" and
                                    // the format is "docx".
                                    tempFile = localTempWordPath + (localTempWordPath.EndsWith("\\") ? "" : "\\") + file_id + ".docx";
                                    format = "docx";
                                }
                            }
                            else
                            {
                                //ppt文档另存
                                Globals.ThisAddIn.PptApplication.ActivePresentation.Save();
                                // The presentation is saved in place first, so the copy made below
                                // includes the latest changes.
                                string pathForSaveAs = Globals.ThisAddIn.PptApplication.ActivePresentation.Path;
                                save_localpath = pathForSaveAs + "\\" + Globals.ThisAddIn.PptApplication.ActivePresentation.Name;

                                if (save_localpath.IndexOf(".") != -1)
                                {
                                    tempFile = localTempWordPath + (localTempWordPath.EndsWith("\\") ? "" : "\\") + file_id + save_localpath.Substring(save_localpath.LastIndexOf("."));
                                    format = save_localpath.Substring(save_localpath.LastIndexOf(".") + 1);
                                }
                                else
                                {
                                    // When the path has no dot, the PowerPoint copy is named with
                                    // ".pptx" and the format is "pptx".
                                    tempFile = localTempWordPath + (localTempWordPath.EndsWith("\\") ? "" : "\\") + file_id + ".pptx";
                                    format = "pptx";
                                }
                            }

                            // File.Copy without the overwrite flag throws if the target already
                            // exists. The GUID name makes a clash unlikely, and any IO failure is
                            // caught below as SC014.
                            File.Copy(save_localpath, tempFile);
                            // The temp path is added to the add-in's SecondaryTempFiles list. On
                            // the new-resource path the file is also deleted right after its
                            // upload.
                            Globals.ThisAddIn.SecondaryTempFiles.Add(tempFile);

                            string strFileKey = string.Empty;
                            string aliErrmsg = string.Empty;
                            if (Globals.ThisAddIn.config.ownerType == OwnerType.word)
                            {
                                // The storage key is ResourcePath, then a folder made from the
                                // first two characters of file_id, then file_id and the extension.
                                // For example, ResourcePath "res" and file_id "3FA2…" give
                                // "res/3F/3FA2….docx". Both branches build the same key.
                                strFileKey = Globals.ThisAddIn.config.ResourcePath + "/" + file_id.Substring(0, 2) + "/" + file_id;
                            }
                            else
                            {
                                strFileKey = Globals.ThisAddIn.config.ResourcePath + "/" + file_id.Substring(0, 2) + "/" + file_id;
                            }
                            strFileKey += "." + format;

                            // up_i++ < up_count compares the value before the increment, so up_i
                            // values 0, 1 and 2 each allow one attempt. That makes three attempts
                            // per round, after which the loop exits with up_i at 4.
                            int up_i = 0;
                            int up_count = 3;//最大上传次数为3次

                            bool askUpload = true;

                            // The outer loop repeats rounds of three attempts for as long as the
                            // user answers Yes to the SC006 prompt. It exits on success or on any
                            // other answer.
                            while (true)
                            {
                                while (up_i++ < up_count)
                                {
                                    // When Aliyun OSS is off, the HTTP client is pointed at
                                    // GlobalIp for this attempt and then set back to
                                    // ThisAddIn.GlobalIP. This happens whether or not the attempt
                                    // succeeded.
                                    if (!Globals.ThisAddIn.config.UseAliyunOss)
                                    {
                                        Globals.ThisAddIn.httpUploadClient.BasicServer = Globals.ThisAddIn.config.GlobalIp;
                                        // Upload_Request2 counts as a success only when it returns
                                        // exactly 1. Success is recorded by setting nRet to 0.
                                        if (Globals.ThisAddIn.httpUploadClient.Upload_Request2(this, tempFile, strFileKey) == 1)
                                        {
                                            nRet = 0;
                                        }
                                        Globals.ThisAddIn.httpUploadClient.BasicServer = ThisAddIn.GlobalIP;
                                        if (nRet == 0)
                                            break;
                                    }
                                    else
                                    {
                                        // The OSS path reports success as true. It sets nRet to 0
                                        // and leaves the attempt loop; on failure the error text
                                        // is written into aliErrmsg.
                                        if (Globals.ThisAddIn.config.OssClient.uploadFile(this, tempFile, strFileKey, ref aliErrmsg)) { nRet = 0; break; }
                                    }

                                    // The pause between failed attempts is up to one second. It
                                    // ends early if EventReuploadFile is signaled.
                                    EventReuploadFile.WaitOne(1000);
                                }

                                if (nRet == 0)
                                    break;

                                // 多次上传失败后询问用户是否继续尝试，选择否则取消上传
                                if (MessageBox.Show("错误代码SC006：上传失败，是否继续尝试上传？", "上传提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
                                {
                                    // askUpload records that the user declined another round.
                                    // Later this suppresses the SC007 box, but the error is still
                                    // logged.
                                    askUpload = false;
                                    break;
                                }

                                // Resetting the counter gives the next round a full three
                                // attempts.
                                up_i = 0;
                            }

                            // With OverlapSourceFile set, the server is told about the new file
                            // under the existing ResourceId. Otherwise the upload info of the
                            // existing resource is fetched and the file is submitted as a new
                            // record, whose returned ids then replace those in _info.
                            if (renameForm.OverlapSourceFile)
                            {
                                if (nRet != 0)
                                {
                                    // SC007 is shown only if the user never declined a retry,
                                    // because declining already ended the upload on the user's
                                    // request.
                                    if (askUpload)
                                        MessageBox.Show("错误代码SC007：上传文件到服务器出错，详细信息请参见日志！", "上传提示");
                                    InfoLog.write("上传文件到服务器出错！", true);
                                }
                                else
                                {
                                    // The caption comes from the dialog's FileName when
                                    // ChangeFileName is set, and from the stored ResourceName
                                    // otherwise.
                                    string captionName = renameForm.ChangeFileName ? renameForm.FileName : Globals.ThisAddIn._info.ResourceName;

                                    // The name is cut at the last ".doc", so "Unit1.docx" and
                                    // "Unit1.doc" both become "Unit1". A name that starts with
                                    // ".doc" is left unchanged.
                                    if (captionName.IndexOf(".doc") != -1 && !captionName.StartsWith(".doc"))
                                    {
                                        captionName = captionName.Substring(0, captionName.LastIndexOf(".doc"));
                                    }

                                    // Only ".pptx" is matched here, so "Deck.pptx" becomes "Deck".
                                    // A name ending in ".ppt" keeps its extension.
                                    if (captionName.IndexOf(".pptx") != -1 && !captionName.StartsWith(".pptx"))
                                    {
                                        captionName = captionName.Substring(0, captionName.LastIndexOf(".pptx"));
                                    }

                                    string icometMsg = string.Empty;
                                    // The icomet parameters are sent only when both IcometUrl and
                                    // AddResCode are set. The fragment begins with "&" because it
                                    // is appended to a longer query.
                                    if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                    {
                                        icometMsg += $"&addResCode={Globals.ThisAddIn._info.AddResCode}&icomet_url={Globals.ThisAddIn._info.IcometUrl}";
                                    }
                                    if (Globals.ThisAddIn._info.ResourceType == "paper")
                                    {
                                        // Papers are identified by both ResourceId and
                                        // paper_id_char. A non-zero return is a failure, and
                                        // errorMessage carries the server's text into SC008 and
                                        // the log.
                                        if (GetWebMessage.SecondaryUpdatePaper(Globals.ThisAddIn.config.GlobalIp, Globals.ThisAddIn.config.SecondaryUpdatePaperPath, Globals.ThisAddIn._info.ResourceId, file_id, Globals.ThisAddIn._info.paper_id_char, format, captionName, ref errorMessage, icometMsg) != 0)
                                        {
                                            MessageBox.Show("错误代码SC008：试卷文档保存失败: " + errorMessage + "！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                            InfoLog.write("试卷保存失败: " + errorMessage, true);
                                        }
                                        else
                                        {
                                            MessageBox.Show("试卷文档保存成功！", "上传提示",MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                            InfoLog.write("试卷保存成功！", true);
                                        }
                                    }
                                    else
                                    {
                                        // Every non-paper type goes through
                                        // SecondaryUpdateBeikeEx. ResourceType only decides
                                        // whether the messages speak of a resource ("resource") or
                                        // a lesson plan (any other value).
                                        if (GetWebMessage.SecondaryUpdateBeikeEx(Globals.ThisAddIn.config.GlobalIp, Globals.ThisAddIn.config.SecondaryUpdatePath, Globals.ThisAddIn._info.ResourceId, file_id, format, captionName, ref errorMessage, icometMsg) != 0)
                                        {
                                            if (Globals.ThisAddIn._info.ResourceType == "resource")
                                            {
                                                MessageBox.Show("错误代码SC009：资源文档保存失败: " + errorMessage + "！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                InfoLog.write("资源保存失败: " + errorMessage, true);
                                            }
                                            else
                                            {
                                                MessageBox.Show("错误代码SC010：备课文档保存失败: " + errorMessage + "！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                                                InfoLog.write("备课保存失败: " + errorMessage, true);
                                            }
                                        }
                                        else
                                        {
                                            if (Globals.ThisAddIn._info.ResourceType == "resource")
                                            {
                                                MessageBox.Show("资源文档保存成功！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                InfoLog.write("资源保存成功！", true);
                                            }
                                            else
                                            {
                                                MessageBox.Show("备课文档保存成功！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                                                InfoLog.write("备课保存成功！", true);
                                            }
                                        }
                                    }

                                    string strOldFileId = RibbonMain._secondaryInfo.Replace("dsoffice://", "");
                                    if (strOldFileId.EndsWith("/"))
                                    {
                                        strOldFileId = strOldFileId.Substring(0, strOldFileId.Length - 1);
                                    }

                                    // Every entry whose Info equals the old id gets the new
                                    // caption, not just the first one. This runs after any update
                                    // call, including one that failed.
                                    int iEffectInfoCount = Globals.ThisAddIn.config.LstEffectInfos.Count;
                                    for (int i = 0; i < iEffectInfoCount; i++)
                                    {
                                        EffectiveInfo curInfo = Globals.ThisAddIn.config.LstEffectInfos[i];
                                        if (strOldFileId == curInfo.Info)
                                        {
                                            curInfo.ObjInfo.ResourceName = captionName;
                                        }
                                    }
                                }
                            }
                            else
                            {
                                string infoUrl = string.Empty;
                                string serverUrl = string.Empty;
                                string infoJson = string.Empty;
                                string infoError = string.Empty;
                                string uploadParam = string.Empty;
                                string uploadResult = string.Empty;
                                string uploadError = string.Empty;
                                // This cookie has the same four fields as GetWebMessage.Cookiemsg
                                // and is passed to both the info request and the upload.
                                string cookie = string.Format("person_id={0};identity_id={1};token={2};person_name={3}",
                                    Globals.ThisAddIn._info.PersonId, Globals.ThisAddIn._info.IdentityId, Globals.ThisAddIn._info.Token, Globals.ThisAddIn._info.PersonName);

                                //获取原资源的上传信息
                                if (Globals.ThisAddIn.config.GlobalIp.StartsWith(RibbonMain.protocol))
                                    infoUrl = Globals.ThisAddIn.config.GlobalIp;
                                else
                                    infoUrl = RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp;
                                if (!Globals.ThisAddIn.config.GlobalIp.EndsWith("/"))
                                    infoUrl += "/";
                                serverUrl = infoUrl;

                                // The type codes are paper 1, beike 2 and resource 3, and any
                                // other type leaves "type=" empty. For example, resource id 57
                                // gives "...getUploadInfoByID?type=3&obj_id_int=57".
                                infoUrl += "evredor_yy/ypt/secondary/getUploadInfoByID?type=";
                                switch (Globals.ThisAddIn._info.ResourceType)
                                {
                                    case "paper":
                                        infoUrl += "1";
                                        break;
                                    case "resource":
                                        infoUrl += "3";
                                        break;
                                    case "beike":
                                        infoUrl += "2";
                                        break;
                                }
                                infoUrl = infoUrl + "&obj_id_int=" + Globals.ThisAddIn._info.ResourceId;

                                // Any failure here, in parsing the reply or from a null result
                                // sets nRet to 4. That skips the upload and leads to the SC013
                                // message further down.
                                if (GetWebMessage.WebMessageEx(infoUrl, cookie, ref infoJson, ref infoError, "GET", "", false, 10000, "utf-8", "param_json") != 0)
                                {
                                    nRet = 4;
                                }
                                else
                                {
                                    object objInfo = null;
                                    // SerializeUtils.Serialize turns the trimmed JSON reply into
                                    // an UploadInfoEx, which supplies the scheme, subject, share
                                    // and type fields for the upload URL. A non-zero return means
                                    // failure.
                                    if (SerializeUtils.Serialize(infoJson.Trim(), typeof(UploadInfoEx), ref objInfo, ref infoError) != 0)
                                    {
                                        nRet = 4;
                                    }
                                    else
                                    {
                                        UploadInfoEx uploadInfo = objInfo as UploadInfoEx;
                                        if (uploadInfo == null)
                                        {
                                            nRet = 4;
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                            {
                                                // The icomet pair ends with "&" so the file_name
                                                // parameter added in each case can follow it
                                                // directly.
                                                uploadParam += string.Format("addResCode={0}&icomet_url={1}&", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);
                                            }

                                            string uploadUrl = string.Empty;
                                            switch (Globals.ThisAddIn._info.ResourceType)
                                            {
                                                case "paper":
                                                    // The paper upload sends the existing paper's
                                                    // structure, scheme, subject, app type, share, group
                                                    // and paper type, so the new record inherits these
                                                    // settings.
                                                    uploadUrl = string.Format("{0}{1}?file_id={2}&random_num=568232&structure_ids={3}&scheme_id={4}&subject_id={5}&paper_app_type={6}&paper_app_type_name={7}&share_type={8}&share_ids={9}&group_id={10}&paper_type={11}",
                                                        serverUrl, "evredor_yy/ypt/papers/saveUploadPaperData", file_id, uploadInfo.StructureIds, uploadInfo.SchemeId, uploadInfo.SubjectId,
                                                        uploadInfo.PaperAppType, uploadInfo.PaperAppTypeName, uploadInfo.ShareType, uploadInfo.ShareIds, uploadInfo.GroupId, uploadInfo.PaperType);
                                                    // file_name is the dialog's FileName plus the
                                                    // detected format. For example, "Unit1" and "docx"
                                                    // give "file_name=Unit1.docx".
                                                    uploadParam += string.Format("file_name={0}.{1}", renameForm.FileName, format);
                                                    uploadUtil.SetUploadBehavior(new HttpUpload());
                                                    // A paper is uploaded only when Owner is 0, through
                                                    // the Word document. For any other Owner this case
                                                    // performs no upload and no temp file deletion.
                                                    if (Globals.ThisAddIn.Owner == 0)
                                                    {
                                                        nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument, uploadUrl, ref uploadError, ref uploadResult, file_id, false, uploadParam, true, cookie, false);
                                                        try
                                                        {
                                                            // Failing to delete the temp copy is only logged, so
                                                            // cleanup problems never change nRet or the outcome.
                                                            File.Delete(tempFile);
                                                        }
                                                        catch (Exception delEx)
                                                        {
                                                            InfoLog.write("删除临时文件出错：" + delEx.Message, true);
                                                        }
                                                    }
                                                    break;
                                                case "resource":
                                                    // Resources use the same endpoint as lesson plans,
                                                    // with obj_type and pub_target added from the
                                                    // fetched upload info.
                                                    uploadUrl = string.Format("{0}{1}?file_id={2}&random_num=568232&media_type={3}&structure_ids={4}&scheme_id={5}&subject_id={6}&share_type={7}&share_ids={8}&checkboxids={9}&res_type={10}&bk_type={11}&bk_type_name={12}&group_id={13}&obj_type={14}&pub_target={15}",
                                                        serverUrl, "evredor_yy/ypt/uploadres/oss_upload_resource", file_id, uploadInfo.MediaType, uploadInfo.StructureIds, uploadInfo.SchemeId,
                                                        uploadInfo.SubjectId, uploadInfo.ShareType, uploadInfo.ShareIds, uploadInfo.CheckboxIds, uploadInfo.ResType, uploadInfo.BkType,
                                                        uploadInfo.BkTypeName, uploadInfo.GroupId, uploadInfo.ObjType, uploadInfo.PubTarget);
                                                    uploadUtil.SetUploadBehavior(new HttpUpload());
                                                    uploadParam += string.Format("file_name={0}.{1}", renameForm.FileName, format);
                                                    if (Globals.ThisAddIn.Owner == 0)
                                                    {
                                                        nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument, uploadUrl, ref uploadError, ref uploadResult, file_id, false, uploadParam, true, cookie, false);
                                                    }
                                                    else
                                                    {
                                                        // upPPT returns its server reply through the
                                                        // _retResult field rather than a return value, and
                                                        // nRet is not assigned on this line.
                                                        upPPT(uploadUrl, file_id, uploadParam);
                                                        uploadResult = _retResult;
                                                    }
                                                    try
                                                    {
                                                        File.Delete(tempFile);
                                                    }
                                                    catch (Exception delEx)
                                                    {
                                                        InfoLog.write("删除临时文件出错：" + delEx.Message, true);
                                                    }
                                                    break;
                                                case "beike":
                                                    // Lesson plans use the oss_upload_resource endpoint
                                                    // without obj_type and pub_target.
                                                    uploadUrl = string.Format("{0}{1}?file_id={2}&random_num=568232&media_type={3}&structure_ids={4}&scheme_id={5}&subject_id={6}&share_type={7}&share_ids={8}&checkboxids={9}&res_type={10}&bk_type={11}&bk_type_name={12}&group_id={13}",
                                                        serverUrl, "evredor_yy/ypt/uploadres/oss_upload_resource", file_id, uploadInfo.MediaType, uploadInfo.StructureIds, uploadInfo.SchemeId,
                                                        uploadInfo.SubjectId, uploadInfo.ShareType, uploadInfo.ShareIds, uploadInfo.CheckboxIds, uploadInfo.ResType, uploadInfo.BkType,
                                                        uploadInfo.BkTypeName, uploadInfo.GroupId);
                                                    uploadUtil.SetUploadBehavior(new HttpUpload());
                                                    uploadParam += string.Format("file_name={0}.{1}", renameForm.FileName, format);
                                                    if (Globals.ThisAddIn.Owner == 0)
                                                    {
                                                        nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument, uploadUrl, ref uploadError, ref uploadResult, file_id, false, uploadParam, true, cookie, false);
                                                    }
                                                    else
                                                    {
                                                        upPPT(uploadUrl, file_id, uploadParam);
                                                        uploadResult = _retResult;
                                                    }
                                                    try
                                                    {
                                                        File.Delete(tempFile);
                                                    }
                                                    catch (Exception delEx)
                                                    {
                                                        InfoLog.write("删除临时文件出错：" + delEx.Message, true);
                                                    }
                                                    break;
                                            }

                                            // Follow-up runs only when the upload returned 0 with
                                            // a non-empty reply and _isSecondaryEdit is set.
                                            // Otherwise _info and the effect list stay unchanged.
                                            if (nRet == 0 && !string.IsNullOrEmpty(uploadResult) && _isSecondaryEdit)
                                            {
                                                SecondaryUpdateResInfo resInfo = null;
                                                PaperInfo paperInfo = null;
                                                object objResult = null;
                                                if (Globals.ThisAddIn._info.ResourceType == "paper")
                                                {
                                                    // If the reply cannot be parsed as PaperInfo, the
                                                    // raw JSON is logged and SC011 is shown. The
                                                    // exception thrown next is caught by the inner
                                                    // catch, which shows SC014 as a second message.
                                                    if (SerializeUtils.Serialize(uploadResult, typeof(PaperInfo), ref objResult, ref uploadError) != 0)
                                                    {
                                                        InfoLog.write("二次备课返回json如下： " + uploadResult, true);
                                                        MessageBox.Show("错误代码SC011：服务器处理云保存试卷时失败，详细信息请参见日志！", "上传提示");
                                                        throw new Exception("服务器处理二次备课时发生异常: " + uploadResult);
                                                    }
                                                    paperInfo = objResult as PaperInfo;
                                                }
                                                else
                                                {
                                                    // Non-paper replies are parsed as
                                                    // SecondaryUpdateResInfo, and the failure message
                                                    // uses SC011 for beike and SC012 for any other type.
                                                    if (SerializeUtils.Serialize(uploadResult, typeof(SecondaryUpdateResInfo), ref objResult, ref uploadError) != 0)
                                                    {
                                                        InfoLog.write("二次备课返回json如下： " + uploadResult, true);
                                                        if (Globals.ThisAddIn._info.ResourceType == "beike")
                                                            MessageBox.Show("错误代码SC011：服务器处理云保存备课时失败，详细信息请参见日志！", "上传提示");
                                                        else
                                                            MessageBox.Show("错误代码SC012：服务器处理云保存资源时失败，详细信息请参见日志！", "上传提示");
                                                        throw new Exception("服务器处理二次备课时失败: " + uploadResult);
                                                    }
                                                    resInfo = objResult as SecondaryUpdateResInfo;
                                                }

                                                //保存后当前文档归属于当前用户
                                                Globals.ThisAddIn._info.PreFileId = Globals.ThisAddIn._info.FileId;
                                                Globals.ThisAddIn._info.FileId = file_id;
                                                Globals.ThisAddIn._info.PreOwnerId = Globals.ThisAddIn._info.OwnerId;
                                                Globals.ThisAddIn._info.OwnerId = Globals.ThisAddIn._info.PersonId;
                                                Globals.ThisAddIn._info.PreResourceId = Globals.ThisAddIn._info.ResourceId;
                                                if (Globals.ThisAddIn._info.ResourceType == "paper")
                                                {
                                                    // Papers take both paper_base_id and paper_id_char
                                                    // from the reply. Other types take only
                                                    // resource_id_int.
                                                    Globals.ThisAddIn._info.ResourceId = paperInfo.paper_base_id;
                                                    Globals.ThisAddIn._info.paper_id_char = paperInfo.paper_id_char;
                                                }
                                                else
                                                {
                                                    Globals.ThisAddIn._info.ResourceId = resInfo.resource_id_int;
                                                }
                                                Globals.ThisAddIn._info.ResourceName = renameForm.FileName;

                                                string strOldFileId = RibbonMain._secondaryInfo.Replace("dsoffice://", "");
                                                if (strOldFileId.EndsWith("/"))
                                                {
                                                    strOldFileId = strOldFileId.Substring(0, strOldFileId.Length - 1);
                                                }

                                                int iEffectInfoCount = Globals.ThisAddIn.config.LstEffectInfos.Count;
                                                for (int i = 0; i < iEffectInfoCount; i++)
                                                {
                                                    EffectiveInfo curInfo = Globals.ThisAddIn.config.LstEffectInfos[i];
                                                    if (strOldFileId == curInfo.Info)
                                                    {
                                                        // Each matching entry's ObjInfo is passed by ref to
                                                        // CloneToEffectiveInfo together with the updated
                                                        // _info, so those entries follow the new resource.
                                                        Globals.ThisAddIn.CloneToEffectiveInfo(ref curInfo.ObjInfo, Globals.ThisAddIn._info);
                                                    }
                                                }
                                                // SuccededUpload is set only on this path, after the
                                                // ids have been switched.
                                                SuccededUpload = true;
                                            }
                                        }
                                    }
                                }

                                // The type name is empty for a ResourceType outside the three
                                // handled cases. The SC013 text still appears, just without a type
                                // word.
                                if (nRet != 0)
                                {
                                    string typeName = string.Empty;
                                    switch (Globals.ThisAddIn._info.ResourceType)
                                    {
                                        case "resource":
                                            typeName = "资源";
                                            break;
                                        case "beike":
                                            typeName = "备课";
                                            break;
                                        case "paper":
                                            typeName = "试卷";
                                            break;
                                    }
                                    MessageBox.Show(string.Format("错误代码SC013：{0}文档云保存失败，详细信息请参见日志！", typeName), "上传提示");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show("错误代码SC014：" + "云保存过程中失败: " + ex.Message, "上传提示");
                        }
                    }

                    //关闭进度条窗体
                    Dispose();
                    Close();
                }
                else//其他人更新
                {
                    // For another user's resource, nothing is uploaded here. The form is populated
                    // so the user can pick a scheme, a directory node and sharing before
                    // uploading.
                    InfoLog.write("显示上传页面", true);
                    //重新获取版本
                    if (Globals.ThisAddIn.config.lstSchemes != null)
                    {
                        InfoLog.write("清空获取的版本信息", true);
                        Globals.ThisAddIn.config.lstSchemes.Clear();
                    }

                    // The scheme list is always reloaded for the current subject, replacing any
                    // earlier list. Any error here reaches the outer catch as SC015.
                    Globals.ThisAddIn.config.lstSchemes = Globals.ThisAddIn.config.dataInterface.GetSchemes(Globals.ThisAddIn.config._currentSubject, type_id, "1");
                    InfoLog.write("重新获取的版本信息个数为：" + Globals.ThisAddIn.config.lstSchemes.Count, true);

                    // selectIndex stays 0 when nothing matches, so the first scheme is the
                    // default.
                    int selectIndex = 0;
                    //下拉菜单绑定版本信息
                    if (Globals.ThisAddIn.config.lstSchemes != null && Globals.ThisAddIn.config.lstSchemes.Count > 0)
                    {
                        ThisAddIn.lstSchemes = Globals.ThisAddIn.config.lstSchemes;
                        for (int i = 0; i < Globals.ThisAddIn.config.lstSchemes.Count; i++)
                        {
                            // The entry at index 4 of LastLogin.xdkm_list is compared with each
                            // SchemeId, and the last matching index wins. For example, with
                            // schemes A, B and C where B matches, selectIndex becomes 1.
                            if (Globals.ThisAddIn.config.LastLogin != null && Globals.ThisAddIn.config.LastLogin.xdkm_list.Length != 0
                                && Globals.ThisAddIn.config.LastLogin.xdkm_list[4] == Globals.ThisAddIn.config.lstSchemes[i].SchemeId)
                            {
                                selectIndex = i;
                            }

                            // Items are added in list order, so a combo box index equals the
                            // matching index in lstSchemes.
                            dsComboBox1.Items.Add(Globals.ThisAddIn.config.lstSchemes[i].SchemeName);
                        }
                        dsComboBox1.SelectedIndex = selectIndex;

                        // _currentScheme is set directly from the list, in the same position as
                        // the selected combo box item.
                        Globals.ThisAddIn.config._currentScheme = Globals.ThisAddIn.config.lstSchemes[selectIndex];
                        InfoLog.write("当前选择版本为：" + Globals.ThisAddIn.config._currentScheme.SchemeName, true);
                    }
                    else
                        if (Globals.ThisAddIn.config.lstSchemes.Count > 0)
                        Globals.ThisAddIn.config._currentScheme = Globals.ThisAddIn.config.lstSchemes[0];

                    // The old directory data is cleared before new structures are fetched for the
                    // current scheme.
                    if (calteDex != null)
                        calteDex.Clear();
                    //获取目录数据填充TreeView
                    if (Globals.ThisAddIn.config._currentScheme != null)
                    {
                        // The top-level structures are loaded into the tree first. If any exist,
                        // the children of the first one are fetched and loaded as well.
                        calteDex = Globals.ThisAddIn.config.dataInterface.GetStructures(Globals.ThisAddIn.config._currentScheme, null);
                        InitTreeView(dsTreeView1, calteDex, true);
                        if (calteDex != null && calteDex.Count > 0)
                        {
                            calteDex = Globals.ThisAddIn.config.dataInterface.GetStructures(Globals.ThisAddIn.config._currentScheme, calteDex[0].ID);
                            InitTreeView(dsTreeView1, calteDex, true);
                        }
                    }

                    LastLoginTreeNode();

                    // This hands the teacher-update delegate created at the start of the method to
                    // the shared TeacherInfo.
                    Globals.ThisAddIn.config.TeacherInfo.DUpdateTeacher = ProcUpdateTeacher;
                    //添加描述信息编辑框
                    if (Globals.ThisAddIn._info.ResourceType == "beike" && String.CompareOrdinal(Globals.ThisAddIn._info.OwnerId, "-1") != 0 && !string.IsNullOrEmpty(Globals.ThisAddIn._info.OwnerId))
                    {
                        // The form and panel2 grow by DescribeEdtBoxHeight, and every TextBox,
                        // ProgressBar, Label and Button in panel2 moves down by the same amount.
                        // That frees a strip where the old controls used to sit.
                        Height += DescribeEdtBoxHeight;
                        panel2.Height += DescribeEdtBoxHeight;
                        foreach (Control child in panel2.Controls)
                        {
                            // Matching is by the exact type name, so subclasses of these controls
                            // are not moved. With several TextBoxes, the last one visited sets
                            // PreEdtBoxLeft and PreEdtBoxTop.
                            switch (child.GetType().ToString())
                            {
                                case "System.Windows.Forms.TextBox":
                                    TextBox txtboxOld = child as TextBox;
                                    PreEdtBoxLeft = txtboxOld.Left;
                                    PreEdtBoxTop = txtboxOld.Top;
                                    txtboxOld.Top += DescribeEdtBoxHeight;
                                    break;
                                case "System.Windows.Forms.ProgressBar":
                                    ProgressBar ProgressBar1 = child as ProgressBar;
                                    ProgressBar1.Top += DescribeEdtBoxHeight;
                                    break;
                                case "System.Windows.Forms.Label":
                                    Label labelOld = child as Label;
                                    // Only label6 supplies the spot for the new caption. Its
                                    // position is recorded before it moves down.
                                    if (labelOld.Name == "label6")
                                    {
                                        PreLabelLeft = labelOld.Left;
                                        PreLabelTop = labelOld.Top;
                                    }
                                    labelOld.Top += DescribeEdtBoxHeight;
                                    break;
                                case "System.Windows.Forms.Button":
                                    Button btnOld = child as Button;
                                    btnOld.Top += DescribeEdtBoxHeight;
                                    break;
                            }
                        }


                        // The new label and text box take the positions recorded above, so they
                        // fill the freed strip in front of the controls that moved.
                        Label Describelabel = new System.Windows.Forms.Label();
                        Describelabel.AutoSize = true;
                        Describelabel.Location = new System.Drawing.Point(PreLabelLeft, PreLabelTop);
                        Describelabel.Name = "lbDescribe";
                        Describelabel.Size = new System.Drawing.Size(65, 12);
                        Describelabel.TabIndex = 18;
                        Describelabel.Text = "修改内容：";
                        this.panel2.Controls.Add(Describelabel);
                        TextBox DescribetextBox = new TextBox();
                        DescribetextBox.Location = new System.Drawing.Point(PreEdtBoxLeft, PreEdtBoxTop);
                        DescribetextBox.Name = "tbDescribe";
                        // The box is 357 wide and 10 pixels shorter than the strip it fills. It
                        // accepts Enter, and key presses go to tbDescribe_KeyDown.
                        DescribetextBox.Size = new System.Drawing.Size(357, DescribeEdtBoxHeight - 10);
                        DescribetextBox.Multiline = true;
                        DescribetextBox.HideSelection = false;
                        DescribetextBox.AcceptsReturn = true;
                        DescribetextBox.KeyDown += tbDescribe_KeyDown;
                        this.panel2.Controls.Add(DescribetextBox);
                    }

                    // This local errorMessage is used only by the share-range calls below.
                    string errorMessage = string.Empty;
                    //添加端口权限信息
                    try
                    {
                        // Share-range failures are only logged, so the rest of the form setup
                        // continues without these controls.
                        AddShareRangeInfo(Globals.ThisAddIn.config.GlobalIp, ThisAddIn._currentSubject.SubjectId, Globals.ThisAddIn._info.PersonId, Globals.ThisAddIn._info.IdentityId, ref lstshareRange, ref errorMessage, "evredor_yy/ypt/multiCheck/canShare");
                        AddShareRangeInfoToControl(lstshareRange, shareRangePanel, ref errorMessage);
                    }
                    catch (Exception ex)
                    {
                        InfoLog.write(ex.Message, true);
                    }

                    // Only resources need usage types. A null list throws, which skips
                    // AddResourceTypeToForm and ends in SC015.
                    if (Globals.ThisAddIn._info.ResourceType == "resource")
                    {
                        //获取资源类型
                        UsingType_List lst_usingType = GetWebMessage.UsType(Globals.ThisAddIn.config._currentScheme.SchemeId);

                        if (lst_usingType == null)
                            throw new Exception("获取应用类型出错！");

                        AddResourceTypeToForm(TypeFlow);
                    }
                }
            }
            catch (Exception ex)
            {
                // Both direct throws and any exception from the setup code end here: the user sees
                // SC015 and only ex.Message is logged.
                MessageBox.Show("错误代码SC015：" + "初始化二次备课信息出错，详细信息请参见日志！", "上传提示");
                InfoLog.write(ex.Message, true);
            }
        }
    }
}
