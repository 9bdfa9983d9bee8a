/*
 * Runs the cloud-save step of the upload dialog. When upload is clicked, the active Word document
 * or PowerPoint presentation is saved and copied to a temp file named by a new upper-cased GUID.
 * That copy goes to remote storage through the HTTP upload client or the OSS client, with rounds
 * of retries. In overwrite mode the existing server record is then pointed at the new file id. In
 * save-as mode the upload metadata is fetched, a new record is created through uploadUtil or
 * upPPT, and Globals.ThisAddIn._info and the effective-info list take the new ids. The rest of the
 * file holds the other dialog handlers, a share-range loader and helpers that search and fill
 * TreeView nodes whose Tag holds a CalteDex.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

using SolroRa.Entities;
using SolroRa.Interface;
using SolroRa.BraneTec;
using SolroRa.BraneTec.entities;
using SolroRa.BraneTec.utils;
using SolroRa.Utillity;
using SolroRa.Utils;
using SolroRa.Interfaces;

using SolroRa.Behaviors;


namespace SolroRa.Views
{
    /// <summary>
    /// 增加对试卷的上传
    /// </summary>
    public partial class UnionedCloudUploadForm : Form
    {
        /// <summary>
        /// 云保存：上传文件并更新服务器端信息
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnUpload_Click(object sender, EventArgs e)
        {
            // Disables the upload button and the four type radio buttons so a second click or a
            // type change can't start while the upload runs; the same five controls are enabled
            // again at the end of the method.
            this.btnUpload.Enabled = false;
            this.rdbBeiKe.Enabled = false;
            this.rdbResource.Enabled = false;
            this.rdbPaper.Enabled = false;
            this.rdbQuestion.Enabled = false;
            // OverlapSourceFile keeps the overwrite choice; further down it picks between updating
            // the existing server record and creating a new one.
            OverlapSourceFile = rdbOverlapSource.Checked;
            //是否需要更名
            if (OverlapSourceFile)
            {
                //如果是为覆盖原文档，则改名为True
                ChangeFileName = true;
            }
            else
            {
                // For save-as, the trimmed name must be non-empty and no longer than
                // ThisAddIn.charLengthMes; only then is ChangeFileName set and FileName replaced.
                // Example: "  Lesson 3 " is stored as "Lesson 3".
                string _realname = tbNewFileName.Text.Trim();
                if (string.IsNullOrEmpty(_realname))
                {
                    // After this prompt, ChangeFileName and FileName keep whatever values they had
                    // before, so the check below decides on that earlier state.
                    MessageBox.Show("您已经选择另存文档，请输入新的文件名！", "上传提示");
                }
                else if (_realname.Length > ThisAddIn.charLengthMes)
                {
                    // A name that is too long is handled like an empty one: the message is shown
                    // and neither ChangeFileName nor FileName is changed.
                    MessageBox.Show(string.Format("新文件名的长度不能超过{0}个字符！", ThisAddIn.charLengthMes), "上传提示");
                }
                else
                {
                    ChangeFileName = true;
                    FileName = _realname;
                }
            }

            // All of the save and upload work runs only when ChangeFileName is true; otherwise the
            // method goes straight to enabling the controls again.
            if (ChangeFileName)
            {
                // 生成栅助文件ID
                string retFileID = Guid.NewGuid().ToString();
                // The upper-cased GUID is used as the server file id, as the temp file name and,
                // through its first two characters, as the storage subfolder. Example: an id
                // starting "3F2A" is stored under ".../3F/3F2A…".
                retFileID = retFileID.ToUpper();

                // The joins below add a backslash only when this temp path lacks a trailing one,
                // so each built path has exactly one separator there.
                string savePath = Path.GetTempPath();

                //备课处理
                if (Globals.ThisAddIn.config.ownerType == OwnerType.branetec)
                {
                    //增加自定义XML节点
                    CustomXMLPartOperation.AddXMLPart(Globals.ThisAddIn.WordApplication.ActiveDocument, "/MiveTix", string.Empty, "mark", "upload", EnumAddXmlPartNodeType.Attribute, EnumAddXmlPartNodeWhenXpathNotExist.Return, EnumAddXmlPartNodeWhenKeyExist.Return);
                }
                // For PowerPoint, the custom-part delegate is posted with BeginInvoke to this
                // form's message queue instead of being called in line.
                if (Globals.ThisAddIn.config.ownerType == OwnerType.ppt)
                {
                    if (deleAddPptCustomPart != null)
                    {
                        this.BeginInvoke(deleAddPptCustomPart);
                    }
                }

                // These locals are declared before the try and assigned inside it; only the code
                // within the try uses them.
                string newfile, file_type_char, urlPath;
                string file_path_upload; // 保存上传地址
                string paper_name;
                try
                {
                    newfile = string.Empty;
                    //构造临时文件
                    file_type_char = string.Empty;
                    // Word branch: the full path is built from the document's Path and Name, and
                    // saveAsWord is called on it so the file on disk holds the current content
                    // before it is copied.
                    if (Globals.ThisAddIn.config.ownerType == OwnerType.branetec)
                    {
                        paper_name = Globals.ThisAddIn.WordApplication.ActiveDocument.Name;
                        save_localpath = Globals.ThisAddIn.WordApplication.ActiveDocument.Path + "\\" + paper_name;
                        saveAsWord(save_localpath);
                        // The extension is the text after the last dot of the full path, and
                        // file_type_char is the same text without the dot. Example:
                        // "C:\docs\plan.docx" gives ".docx" and "docx". A path with no dot at all
                        // falls back to docx.
                        if (save_localpath.IndexOf(".") != -1)
                        {
                            newfile = savePath + (savePath.EndsWith("\\") ? "" : "\\") + retFileID + save_localpath.Substring(save_localpath.LastIndexOf("."));
                            file_type_char = save_localpath.Substring(save_localpath.LastIndexOf(".") + 1);
                        }
                        else
                        {
                            newfile = savePath + (savePath.EndsWith("\\") ? "" : "\\") + retFileID + ".docx";
                            file_type_char = "docx";
                        }
                    }
                    else
                    {
                        // PowerPoint branch: the presentation is saved in place, and the same temp
                        // name and extension rules as the Word branch follow, with pptx as the
                        // fallback.
                        Globals.ThisAddIn.PptApplication.ActivePresentation.Save();
                        string path = Globals.ThisAddIn.PptApplication.ActivePresentation.Path;
                        save_localpath = path + "\\" + Globals.ThisAddIn.PptApplication.ActivePresentation.Name;
                        if (save_localpath.IndexOf(".") != -1)
                        {
                            newfile = savePath + (savePath.EndsWith("\\") ? "" : "\\") + retFileID + save_localpath.Substring(save_localpath.LastIndexOf("."));
                            file_type_char = save_localpath.Substring(save_localpath.LastIndexOf(".") + 1);
                        }
                        else
                        {
                            newfile = savePath + (savePath.EndsWith("\\") ? "" : "\\") + retFileID + ".pptx";
                            file_type_char = "pptx";
                        }
                    }

                    // File.Copy is called without overwrite, so it throws if the target already
                    // exists; the outer catch turns any such exception into the SC033 message.
                    File.Copy(save_localpath, newfile);

                    // The temp copy is added to SecondaryTempFiles; in this method only the
                    // save-as branch deletes it directly.
                    Globals.ThisAddIn.SecondaryTempFiles.Add(newfile);

                    urlPath = string.Empty;
                    file_path_upload = string.Empty;


                    //根据类型设置upload url
                    if (Globals.ThisAddIn.config.ownerType == OwnerType.branetec)
                    {
                        // Both owner types build the same remote key: ResourcePath, the first two
                        // id characters, then the id, with the extension added next. Example:
                        // ResourcePath "res", id "AB12…" and type "pptx" give "res/AB/AB12….pptx".
                        urlPath = Globals.ThisAddIn.config.ResourcePath + "/" + retFileID.Substring(0, 2) + "/" + retFileID;
                    }
                    else
                    {
                        urlPath = Globals.ThisAddIn.config.ResourcePath + "/" + retFileID.Substring(0, 2) + "/" + retFileID;
                    }

                    urlPath = urlPath + "." + file_type_char;
                    bool blnret;

                    // i counts the attempts within the current round of sendTime tries.
                    int i = 0;
                    //默认重传次数为3,重传间隔时间为1000
                    int sendTime = 3;

                    // prompt becomes false when the user declines to retry, which stops the
                    // overwrite branch from showing the SC028 box as well.
                    bool prompt = true;

                    blnret = false;


                    // The retry loop makes up to three attempts per round, waiting between
                    // failures. After a failed round the user is asked whether to keep trying, and
                    // a yes starts a new round with i set back to 0. The loop is left only through
                    // one of its break statements.
                    do
                    {
                        // i++ compares first and increments afterwards, so attempts run while i is
                        // 0, 1 and 2, and the fourth pass falls through to the result check.
                        if (i++ < sendTime)
                        {
                            if (!Globals.ThisAddIn.config.UseAliyunOss)
                            {
                                // BasicServer is switched to config.GlobalIp for this one request
                                // and set back to ThisAddIn.GlobalIP right after it, whatever the
                                // upload returned.
                                Globals.ThisAddIn.httpUploadClient.BasicServer = Globals.ThisAddIn.config.GlobalIp;
                                // Only a return of 1 from Upload_Request2 is success and maps to
                                // nRet 0.
                                if (Globals.ThisAddIn.httpUploadClient.Upload_Request2(this, newfile, urlPath) == 1)
                                {
                                    // nRet is a field of the form, not a local; later steps read
                                    // it to decide success.
                                    nRet = 0;
                                }
                                Globals.ThisAddIn.httpUploadClient.BasicServer = ThisAddIn.GlobalIP;
                                if (nRet == 0)
                                {
                                    break;
                                }
                            }
                            else if (Globals.ThisAddIn.config.OssClient.uploadFile(this, newfile, urlPath, ref file_path_upload))
                            {
                                // With OSS enabled, uploadFile returning true counts as success;
                                // it can also fill file_path_upload through its ref parameter.
                                nRet = 0;
                                break;
                            }
                            // WaitOne(1000) pauses up to one second before the next attempt and
                            // returns early if EventReuploadFile is signalled.
                            EventReuploadFile.WaitOne(1000);
                            continue;
                        }
                        // Reached once a round of three attempts has failed; nRet 0 here also
                        // leaves the loop.
                        if (nRet == 0)
                        {
                            break;
                        }
                        // Declining the retry sets prompt to false and leaves the loop with nRet
                        // unchanged, so the code below sees the upload as failed.
                        if (MessageBox.Show("错误代码SC027：上传失败，是否继续尝试上传？", "上传提示", MessageBoxButtons.YesNo) != DialogResult.Yes)
                        {
                            prompt = false;
                            break;
                        }
                        i = 0;

                    } while (!blnret);

                    // Overwrite branch: the existing record identified by ResourceId is pointed at
                    // the new file id. The save-as branch below creates a new record instead.
                    if (OverlapSourceFile)
                    {
                        //上传错误时提示
                        if (nRet != 0)
                        {
                            // SC028 is shown only if the user did not already decline a retry; the
                            // failure is logged in both cases.
                            if (prompt)
                            {
                                MessageBox.Show("错误代码SC028：上传文件到服务器出错，详细信息请参见日志！", "上传提示");
                            }
                            InfoLog.write("上传文件到服务器出错！");
                        }
                        else
                        {
                            // 取得文件名并去掉后缀
                            string file_name = ChangeFileName ? FileName : Globals.ThisAddIn._info.ResourceName;
                            // The extension is cut from the last ".doc" onward, which covers
                            // ".docx" too, unless the name starts with it. Example: "plan.docx"
                            // becomes "plan", while ".docx" alone is kept as it is. The ".pptx"
                            // check below works the same way.
                            if (file_name.IndexOf(".doc") != -1)
                            {
                                if (file_name.StartsWith(".doc") == false)
                                {
                                    file_name = file_name.Substring(0, file_name.LastIndexOf(".doc"));
                                }
                            }

                            if (file_name.IndexOf(".pptx") != -1)
                            {
                                if (file_name.StartsWith(".pptx") == false)
                                {
                                    file_name = file_name.Substring(0, file_name.LastIndexOf(".pptx"));
                                }
                            }

                            string str_param = string.Empty;
                            // The optional pair is added only when both IcometUrl and AddResCode
                            // are set. It starts with "&" because it is appended to an existing
                            // query, for example "&addResCode=X&icomet_url=Y".
                            if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                            {
                                str_param += string.Format("&addResCode={0}&icomet_url={1}", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);
                            }

                            //正常时上传文件到服务器,更新服务器端信息
                            if (Globals.ThisAddIn._info.ResourceType == "paper")
                            {
                                // 上传试卷
                                if (GetWebMessage.SecondaryUpdatePaper(Globals.ThisAddIn.config.GlobalIp, Globals.ThisAddIn.config.SecondaryUpdatePaperPath, Globals.ThisAddIn._info.ResourceId,
                                    retFileID, Globals.ThisAddIn._info.paper_id_char, file_type_char, file_name, ref errorMessage, str_param) != 0)
                                {
                                    // A paper record is updated through SecondaryUpdatePaperPath
                                    // using paper_id_char. Any nonzero result is a failure, and
                                    // errorMessage is filled through the ref parameter.
                                    MessageBox.Show("错误代码SC029：试卷文档保存失败: " + errorMessage + "！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    InfoLog.write("试卷保存失败: " + errorMessage);
                                }
                                else
                                {

                                    MessageBox.Show("试卷文档保存成功！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    InfoLog.write("试卷保存成功！");
                                }
                            }
                            else if (GetWebMessage.SecondaryUpdateBeikeEx(Globals.ThisAddIn.config.GlobalIp, Globals.ThisAddIn.config.SecondaryUpdatePath, Globals.ThisAddIn._info.ResourceId,
                                retFileID, file_type_char, file_name, ref errorMessage, str_param) != 0)
                            {
                                //如果是通过接口SecondaryUpdateBeike获取时的提示
                                if (Globals.ThisAddIn._info.ResourceType == "resource")
                                {
                                    // Every type other than paper goes through
                                    // SecondaryUpdateBeikeEx; "resource" gets resource wording and
                                    // any other type gets beike wording.
                                    MessageBox.Show("错误代码SC030：资源文档保存失败: " + errorMessage + "！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    InfoLog.write("资源保存失败: " + errorMessage);
                                }
                                else
                                {
                                    MessageBox.Show("错误代码SC031：备课文档保存失败: " + errorMessage + "！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                    InfoLog.write("备课保存失败: " + errorMessage);
                                }
                            }
                            else
                            {
                                //如果是通过接口SecondaryUpdateBeike获取时的提示
                                if (Globals.ThisAddIn._info.ResourceType == "resource")
                                {
                                    MessageBox.Show("资源文档保存成功！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    InfoLog.write("资源保存成功！");
                                }
                                else
                                {
                                    MessageBox.Show("备课文档保存成功！", "上传提示", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    InfoLog.write("备课保存成功！");
                                }
                            }

                            // 保存二次备课信息集合
                            string infoTemp = _secondaryInfo.Replace("welnezo://", "");
                            if (infoTemp.EndsWith("/"))
                                infoTemp = infoTemp.Substring(0, infoTemp.Length - 1);

                            // Linear search over LstEffectInfos: the first entry with a matching
                            // key gets the new ResourceName. If no entry matches, AddEffectiveInfo
                            // registers the current info.
                            int count = Globals.ThisAddIn.config.LstEffectInfos.Count;
                            bool isHave = false;
                            for (int x = 0; x < count; x++)
                            {
                                EffectiveInfo _info = Globals.ThisAddIn.config.LstEffectInfos[x];
                                if (infoTemp == _info.Info)
                                {
                                    // 资源另存取得名字
                                    _info.ObjInfo.ResourceName = file_name;
                                    isHave = true;
                                    break;
                                }
                            }
                            if (!isHave)
                            {
                                // Exceptions from AddEffectiveInfo are swallowed, so a failure
                                // here does not turn a finished save into the SC033 message.
                                try
                                {
                                    //添加有效信息
                                    Globals.ThisAddIn.AddEffectiveInfo(_secondaryInfo, Globals.ThisAddIn._info);
                                }
                                catch
                                { }
                            }

                        }
                    }
                    else
                    {
                        //增加信息获取接口url
                        string getInfosUrl = string.Empty;//结果查看页面 
                        string getInfosUrl_Share = string.Empty;
                        string getResultJson = string.Empty;
                        string cResultDesc = string.Empty;
                        string str_param = string.Empty;
                        string uploadResult = string.Empty;
                        string uploadDesc = string.Empty;
                        // param packs the person id, identity id, token and person name, separated
                        // by semicolons. It is sent with the metadata request and the save request
                        // below.
                        string param = string.Format("person_id={0};identity_id={1};token={2};person_name={3}",
                            Globals.ThisAddIn._info.PersonId, 
                            Globals.ThisAddIn._info.IdentityId, 
                            Globals.ThisAddIn._info.Token, Globals.ThisAddIn._info.PersonName);

                        // The base URL gets the protocol only when it is missing and a trailing
                        // slash when needed. That base is kept in getInfosUrl_Share for the save
                        // endpoints.
                        if (Globals.ThisAddIn.config.GlobalIp.StartsWith(RibbonMain.protocol))
                            getInfosUrl = Globals.ThisAddIn.config.GlobalIp;
                        else
                            getInfosUrl = RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp;
                        if (!Globals.ThisAddIn.config.GlobalIp.EndsWith("/"))
                        {
                            getInfosUrl += "/";
                        }
                        getInfosUrl_Share = getInfosUrl;
                        //获取试卷、备课、资源信息查看页面url
                        getInfosUrl += "evredor_yy/ypt/secondary/getUploadInfoByID?type=";
                        //当前上传信息操作类型
                        switch (Globals.ThisAddIn._info.ResourceType)
                        {
                            // The resource type maps to the query code paper 1, beike 2 and
                            // resource 3. Any other type leaves the query ending in "type=".
                            case "paper":
                                getInfosUrl += "1";
                                break;
                            case "beike":
                                getInfosUrl += "2";
                                break;
                            case "resource":
                                getInfosUrl += "3";
                                break;
                        }

                        getInfosUrl += "&obj_id_int=" + Globals.ThisAddIn._info.ResourceId;
                        
                        // Each failure in this chain, whether the request, the parse or the type
                        // check, sets nRet to 4, which leads to the SC032 message further down.
                        if(string.IsNullOrEmpty(getInfosUrl))
                        {
                            nRet = 4;
                        }
                        else if(GetWebMessage.WebMessageEx(getInfosUrl, param, ref getResultJson, ref cResultDesc, "GET", "", false, 10000, "utf-8", "param_json") != 0)
                        {
                            nRet = 4;
                        }
                        else
                        {

                            object oInfos = null;
                            // The trimmed JSON is turned into an UploadInfoEx through the ref
                            // parameter; a nonzero return means it could not be parsed.
                            if (SerializeUtils.Serialize(getResultJson.Trim(), typeof(UploadInfoEx), ref oInfos, ref cResultDesc) != 0)
                            {
                                nRet = 4;
                            }
                            else
                            {
                            UploadInfoEx uploadInfo = oInfos as UploadInfoEx;
                            if (null == uploadInfo)
                            {
                                nRet = 4;
                            }
                            else
                            {

                                // Here the optional pair ends with "&" instead of starting with
                                // it, because file_name is appended after it.
                                if (!string.IsNullOrEmpty(Globals.ThisAddIn._info.IcometUrl) && !string.IsNullOrEmpty(Globals.ThisAddIn._info.AddResCode))
                                {
                                    str_param += string.Format("addResCode={0}&icomet_url={1}&", Globals.ThisAddIn._info.AddResCode, Globals.ThisAddIn._info.IcometUrl);
                                }
                                //正常时上传文件到服务器,更新服务器端信息
                                switch (Globals.ThisAddIn._info.ResourceType)
                                {
                                    case "paper":
                                        // The paper save URL carries the new file id and the
                                        // metadata from uploadInfo, unescaped, on top of the
                                        // shared base.
                                        getInfosUrl = string.Format("{0}{1}?file_id={2}&random_num=568232&structure_ids={3}&scheme_id={4}&subject_id={5}" +
                                        "&paper_app_type={6}&paper_app_type_name={7}&share_type={8}&share_ids={9}&group_id={10}&paper_type={11}",
                                        getInfosUrl_Share, "evredor_yy/ypt/papers/saveUploadPaperData", retFileID,
                                        uploadInfo.StructureIds, uploadInfo.SchemeId, uploadInfo.SubjectId,
                                        uploadInfo.PaperAppType, uploadInfo.PaperAppTypeName, uploadInfo.ShareType, uploadInfo.ShareIds, uploadInfo.GroupId, uploadInfo.PaperType);
                                        // Example: FileName "plan" with type "docx" appends
                                        // "file_name=plan.docx".
                                        str_param += string.Format("file_name={0}.{1}", FileName, file_type_char);
                                        uploadUtil.SetUploadBehavior(new HttpUpload());
                                        // For paper, the save request is made only when Owner is
                                        // 0; it runs through PerformUpload with the active Word
                                        // document.
                                        if (Globals.ThisAddIn.Owner == 0)
                                        {
                                            nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument, getInfosUrl, ref uploadDesc,
                                       ref uploadResult, retFileID, false, str_param, true, param, false);

                                            try
                                            {
                                                // The temp copy is deleted after the save request;
                                                // if the delete fails, this is only logged.
                                                File.Delete(newfile);
                                            }
                                            catch (Exception ex)
                                            {
                                                InfoLog.write("删除临时文件出错：" + ex.Message);
                                            }
                                        }
                                        break;
                                    case "resource":
                                        getInfosUrl = string.Format("{0}{1}?file_id={2}&random_num=568232&media_type={3}&structure_ids={4}&scheme_id={5}" +
                                        "&subject_id={6}&share_type={7}&share_ids={8}&checkboxids={9}&res_type={10}&bk_type={11}&bk_type_name={12}&group_id={13}&obj_type={14}&pub_target={15}",
                                        getInfosUrl_Share, "evredor_yy/ypt/uploadres/oss_upload_resource", retFileID,
                                        uploadInfo.MediaType, uploadInfo.StructureIds, uploadInfo.SchemeId, uploadInfo.SubjectId,
                                        uploadInfo.ShareType, uploadInfo.ShareIds, uploadInfo.CheckboxIds, uploadInfo.ResType, uploadInfo.BkType, uploadInfo.BkTypeName, uploadInfo.GroupId, uploadInfo.ObjType, uploadInfo.PubTarget);
                                        // SetUploadBehavior puts an HttpUpload strategy into
                                        // uploadUtil before PerformUpload uses it.
                                        uploadUtil.SetUploadBehavior(new HttpUpload());
                                        if (Globals.ThisAddIn.Owner == 0)
                                        {
                                            str_param += string.Format("file_name={0}.{1}", FileName, file_type_char);

                                            nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument, getInfosUrl, ref uploadDesc,
                                       ref uploadResult, retFileID, false, str_param, true, param, false);

                                            try
                                            {
                                                File.Delete(newfile);
                                            }
                                            catch (Exception ex)
                                            {
                                                InfoLog.write("删除临时文件出错：" + ex.Message);
                                            }
                                        }
                                        else
                                        {
                                            str_param += string.Format("file_name={0}.{1}", FileName, file_type_char);
                                            // When Owner is not 0, upPPT makes the request and
                                            // leaves the response in _retResult. nRet is not
                                            // assigned on this path, so it keeps the value from
                                            // the file upload.
                                            upPPT(getInfosUrl, retFileID, str_param);
                                            uploadResult = _retResult;
                                            try
                                            {
                                                File.Delete(newfile);
                                            }
                                            catch (Exception ex)
                                            {
                                                InfoLog.write("删除临时文件出错：" + ex.Message);
                                            }                                            
                                        }
                                        break;
                                    case "beike":
                                        // The beike request uses the same endpoint as resource but
                                        // leaves out obj_type and pub_target.
                                        getInfosUrl = string.Format("{0}{1}?file_id={2}&random_num=568232&media_type={3}&structure_ids={4}&scheme_id={5}" +
                                         "&subject_id={6}&share_type={7}&share_ids={8}&checkboxids={9}&res_type={10}&bk_type={11}&bk_type_name={12}&group_id={13}",
                                         getInfosUrl_Share, "evredor_yy/ypt/uploadres/oss_upload_resource", retFileID,
                                         uploadInfo.MediaType, uploadInfo.StructureIds, uploadInfo.SchemeId, uploadInfo.SubjectId,
                                         uploadInfo.ShareType, uploadInfo.ShareIds, uploadInfo.CheckboxIds, uploadInfo.ResType, uploadInfo.BkType, uploadInfo.BkTypeName, uploadInfo.GroupId);
                                        uploadUtil.SetUploadBehavior(new HttpUpload());
                                        if (Globals.ThisAddIn.Owner == 0)
                                        {
                                            str_param += string.Format("file_name={0}.{1}", FileName, file_type_char);

                                            nRet = uploadUtil.PerformUpload(Globals.ThisAddIn.WordApplication.ActiveDocument, getInfosUrl, ref uploadDesc,
                                       ref uploadResult, retFileID, false, str_param, true, param,false);

                                            try
                                            {
                                                File.Delete(newfile);
                                            }
                                            catch (Exception ex)
                                            {
                                                InfoLog.write("删除临时文件出错：" + ex.Message);
                                            }
                                        }
                                        else
                                        {
                                            str_param += string.Format("file_name={0}.{1}", FileName, file_type_char);

                                            upPPT(getInfosUrl, retFileID, str_param);

                                            uploadResult = _retResult;
                                            try
                                            {
                                                File.Delete(newfile);
                                            }
                                            catch (Exception ex)
                                            {
                                                InfoLog.write("删除临时文件出错：" + ex.Message);
                                            }
                                        }
                                        break;
                                }

                                //若返回结果成功则更新当前文件信息
                                if (nRet == 0 && !string.IsNullOrEmpty(uploadResult))
                                {
                                    // Only a save with nRet 0 and a non-empty response reaches
                                    // this block, which parses the response and moves the current
                                    // info to the new record.
                                    SecondaryUpdateResInfo secondaryUpdateResInfo = null;
                                    PaperInfo paperInfo = null;
                                    object objtemp = null;
                                    if (Globals.ThisAddIn._info.ResourceType == "paper")
                                    {
                                        // A paper response must parse as PaperInfo. If it doesn't,
                                        // the JSON is logged, a message is shown and the throw
                                        // sends control to the outer catch, leaving _info
                                        // unchanged.
                                        if (SerializeUtils.Serialize(uploadResult, typeof(PaperInfo), ref objtemp, ref uploadDesc) != 0)
                                        {
                                            InfoLog.write("二次备课返回json如下： " + uploadResult);
                                            MessageBox.Show("错误代码SC031：服务器处理云保存试卷时失败，详细信息请参见日志！", "上传提示");
                                            throw new Exception("服务器处理二次备课时发生异常: " + uploadResult);
                                        }

                                        paperInfo = objtemp as PaperInfo;

                                    }
                                    else
                                    {
                                        // Any response for a type other than paper must parse as
                                        // SecondaryUpdateResInfo; a failure is handled the same
                                        // way, with a message worded for the type.
                                        if (SerializeUtils.Serialize(uploadResult, typeof(SecondaryUpdateResInfo), ref objtemp, ref uploadDesc) != 0)
                                        {
                                            InfoLog.write("二次备课返回json如下： " + uploadResult);
                                            if (Globals.ThisAddIn._info.ResourceType == "beike")
                                            {
                                                MessageBox.Show("错误代码SC032：服务器处理云保存备课时失败，详细信息请参见日志！", "上传提示");
                                            }
                                            else
                                            {
                                                MessageBox.Show("错误代码SC033：服务器处理云保存资源时失败，详细信息请参见日志！", "上传提示");
                                            }
                                            throw new Exception("服务器处理二次备课时发生异常: " + uploadResult);
                                        }
                                        secondaryUpdateResInfo = objtemp as SecondaryUpdateResInfo;
                                    }
                                    // Each Pre* field takes the old value before it is
                                    // overwritten, so the previous file id, owner and resource id
                                    // stay available. The owner becomes the current person.
                                    Globals.ThisAddIn._info.PreFileId = Globals.ThisAddIn._info.FileId;
                                    Globals.ThisAddIn._info.FileId = retFileID;

                                    Globals.ThisAddIn._info.PreOwnerId = Globals.ThisAddIn._info.OwnerId;
                                    Globals.ThisAddIn._info.OwnerId = Globals.ThisAddIn._info.PersonId;

                                    Globals.ThisAddIn._info.PreResourceId = Globals.ThisAddIn._info.ResourceId;
                                    if (Globals.ThisAddIn._info.ResourceType == "paper")
                                    {
                                        // A paper takes its new ResourceId from paper_base_id and
                                        // also updates paper_id_char; other types use
                                        // resource_id_int.
                                        Globals.ThisAddIn._info.ResourceId = paperInfo.paper_base_id;
                                        Globals.ThisAddIn._info.paper_id_char = paperInfo.paper_id_char;
                                    }
                                    else
                                    {
                                        Globals.ThisAddIn._info.ResourceId = secondaryUpdateResInfo.resource_id_int;
                                    }
                                    Globals.ThisAddIn._info.ResourceName = FileName;

                                    // 保存二次备课信息集合
                                    string infoTemp = _secondaryInfo.Replace("welnezo://", "");
                                    if (infoTemp.EndsWith("/"))
                                        infoTemp = infoTemp.Substring(0, infoTemp.Length - 1);

                                    int count = Globals.ThisAddIn.config.LstEffectInfos.Count;
                                    bool isHave = false;
                                    for (int x = 0; x < count; x++)
                                    {
                                        EffectiveInfo _info = Globals.ThisAddIn.config.LstEffectInfos[x];
                                        if (infoTemp == _info.Info)
                                        {
                                            isHave = true;
                                            // The matched entry's ObjInfo gets the current info's
                                            // fields copied into it through the ref parameter
                                            // (a new one is made when it is null).
                                            Globals.ThisAddIn.CloneToEffectiveInfo(ref _info.ObjInfo, Globals.ThisAddIn._info);
                                            break;
                                        }

                                    }
                                    if (!isHave)
                                    {
                                        try
                                        {
                                            //添加有效信息
                                            Globals.ThisAddIn.AddEffectiveInfo(_secondaryInfo, Globals.ThisAddIn._info);
                                        }
                                        catch
                                        { }
                                    }
                                    // SuccededUpload is set here, once the response has been
                                    // applied.
                                    SuccededUpload = true;
                                }
                            }
                            }
                        }                        
                        // Any nonzero nRet shows SC032 with the type name; an unknown type leaves
                        // the name empty.
                        if (nRet != 0)
                        {
                            //以备课上传方式失败的形式来提示失败原因
                            string resTypeName = string.Empty;
                            switch (Globals.ThisAddIn._info.ResourceType)
                            {
                                case "paper":
                                    resTypeName = "试卷";
                                    break;
                                case "beike":
                                    resTypeName = "备课";
                                    break;
                                case "resource":
                                    resTypeName = "资源";
                                    break;
                                default:
                                    break;
                            }
                            MessageBox.Show(string.Format("错误代码SC032：{0}文档云保存失败，详细信息请参见日志！", resTypeName), "上传提示");
                        }
                    }


                }
                catch (Exception ex)
                {
                    // Any exception in the try, including the parse-failure throws above, ends up
                    // in this SC033 message.
                    MessageBox.Show("错误代码SC033：云保存过程中发生异常: " + ex.Message, "上传提示");
                }
                // Inside the ChangeFileName branch the form is disposed and closed after the
                // attempt, whether it succeeded or not.
                base.Dispose();
                this.Close();
            }

            // These lines enable the same five controls that were disabled at the start of the
            // handler.
            this.btnUpload.Enabled = true;
            this.rdbBeiKe.Enabled = true;
            this.rdbResource.Enabled = true;
            this.rdbPaper.Enabled = true;
            this.rdbQuestion.Enabled = true;
        }

        /// <summary>
        /// Cancel clears ChangeFileName before closing; any exception from Close is swallowed.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            ChangeFileName = false;
            try
            {
                this.Close();
            }
            catch (Exception)
            {                
            }
        }

        /// <summary>
        /// On load, the name box is filled from FileName when one is set, and overwrite is
        /// selected. If that changes the Checked state, the overwrite handler disables the box.
        /// </summary>
        private void ConfirmRenameFileFormEx_Load(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(this.FileName))
            {
                this.tbNewFileName.Text = this.FileName;
            }

            rdbOverlapSource.Checked = true;
        }


        /// <summary>
        /// Disables the name box when this button's checked state changes, whether it became
        /// checked or unchecked.
        /// </summary>
        private void rdbOverlapSource_CheckedChanged(object sender, EventArgs e)
        {
            this.tbNewFileName.Enabled = false;
        }

        /// <summary>
        /// Enables the name box when this button's checked state changes, in either direction.
        /// </summary>
        private void rdbSaveNew_CheckedChanged(object sender, EventArgs e)
        {
            this.tbNewFileName.Enabled = true;
        }

        private void tbNewFileName_TextChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 检测树节点是否有选择节点
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        private bool GetNode(TreeNode node)
        {
            // A depth-first search. A leaf reports its own Checked value. A node with children
            // reports true once any child is checked or has a checked descendant; its own Checked
            // value is not read. Example: root, unchecked child A, checked leaf B under A gives
            // true through the recursion.
            bool retRes = false;

            if (node.Nodes.Count == 0)
            {
                if (node.Checked)
                {
                    return (retRes = true);
                }
            }
            else
            {
                foreach (TreeNode tnN in node.Nodes)
                {
                    if (tnN.Checked)
                    {
                        retRes = true;
                        break;
                    }

                    // The recursive result replaces retRes on each pass, so the loop stops at the
                    // first true and otherwise ends with false.
                    retRes = GetNode(tnN);

                    if (retRes == true)
                    {
                        break;
                    }
                }
            }

            return retRes;
        }

        /// <summary>
        /// 获取可共享部门
        /// </summary>
        /// <param name="serverIp">服务器地址</param>
        /// <param name="subjectId">学科ID</param>
        /// <param name="personId">用户ID</param>
        /// <param name="identityId">用户身份ID</param>
        /// <param name="lstshareRange">结果集合</param>
        public void AddShareRangeInfo(string serverIp, string subjectId, string personId, string identityId, ref List<SolroRa.Interfaces.UpLoadMessage> lstshareRange, ref string errMsg, string shareRangeUrl= "evredor_yy/ypt/multiCheck/canShare")
        {
            //共享人群分类请求地址
            string url = string.Empty;
            //共享人群分类返回值
            string msg = string.Empty;
            // errMsg is cleared first. Failed checks return early with errMsg set, while
            // exceptions are only logged.
            errMsg = string.Empty;
            //组
            ShareRange_List shareList = null;
            try
            {
                // The protocol is added only when missing, exactly one slash joins base and path,
                // and the three ids are appended unescaped. Example: "host" plus the default path
                // gives "<protocol>host/evredor_yy/ypt/multiCheck/canShare?subject_id=..".
                url = (serverIp.StartsWith(RibbonMain.protocol) ? serverIp : RibbonMain.protocol + serverIp);
                url += (url.EndsWith("/") ? "" : "/");
                url += (shareRangeUrl.StartsWith("/") ? shareRangeUrl.Substring(1) : shareRangeUrl);
                url += "?subject_id=" + subjectId;
                url += "&person_id=" + personId;
                url += "&identity_id=" + identityId;
                errMsg = string.Empty;

                // The URL is requested with WebMessage. The reply must parse as a CanShareInfo,
                // otherwise the throw sends control to the catch below.
                msg = GetWebMessage.WebMessage(url, ref errMsg);               
                object obj = null;
                CanShareInfo canShareInfo = null;
                if (SerializeUtils.Serialize(msg, typeof(CanShareInfo), ref obj, ref errMsg) != 0)
                {
                    throw new Exception("序列化可共享组信息出错");
                }

                canShareInfo = obj as CanShareInfo;

                // The share list is fetched only when both success and can_share are true;
                // otherwise lstshareRange is left as it was.
                if(canShareInfo.success==true && canShareInfo.can_share==true)
                {
                    if (shareList == null)
                        shareList = GetWebMessage.GetShareRange_List();

                    // success is compared with "false" ignoring case, so "False" and "FALSE" also
                    // stop here.
                    if (string.Compare(shareList.success, "false", true) == 0)
                    {
                        errMsg = "接口返回数据标识Success为false";
                        InfoLog.write("接口返回数据标识Success为false");
                        return;
                    }
                    if (shareList.org_List == null|| shareList.group_List == null)
                    {
                        errMsg = "接口返回数据为null";
                        InfoLog.write("接口返回数据null");
                        return;
                    }
                    
                    // The caller's list is cleared only after both checks pass, so an early return
                    // keeps its old contents. Organisations are added first with the flag true and
                    // groups after with false; entries with an empty id or name are skipped.
                    lstshareRange.Clear();
                    foreach (ShareRange_ShareOrg item in shareList.org_List)
                    {
                        if (!string.IsNullOrEmpty(item.org_id) && !string.IsNullOrEmpty(item.org_name))
                        {
                            lstshareRange.Add(new SolroRa.Interfaces.UpLoadMessage(item.org_id, item.org_name, true));
                            
                        }
                    }
                    foreach (ShareRange_ShareGroup item in shareList.group_List)
                    {
                        if (!string.IsNullOrEmpty(item.group_id) && !string.IsNullOrEmpty(item.group_name))
                        {
                            lstshareRange.Add(new SolroRa.Interfaces.UpLoadMessage(item.group_id, item.group_name, false));
                        }
                    }                   
                }                
            }
            catch (Exception)
            {
                // Any exception, including the deserialization throw above, is logged; errMsg may
                // still hold the serializer's message.
                InfoLog.write("共享组信息异常");
            }
        }

        /// <summary>
        /// 查找树的指定节点
        /// </summary>
        /// <param name="node"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        private TreeNode FindTreeNodeEx(TreeNode node, string id)
        {
            // A null node is logged and yields null.
            if (null == node)
            {
                InfoLog.write("查找树结点时出错,传入参数node为空！");
                return null;
            }
            TreeNode res = null;
            // Only the direct children of node are searched, not deeper levels. The first child
            // whose CalteDex.ID equals id is checked, stored in _lastCheckNode and returned; with
            // no match the result is null.
            foreach (TreeNode tn in node.Nodes)
            {
                // Every child's Tag must be a CalteDex, or the cast throws.
                CalteDex _tagEx = (CalteDex)tn.Tag;
                if (_tagEx.ID == id)
                {
                    tn.Checked = true;
                    _lastCheckNode = tn;
                    res = tn;
                    break;
                }
            }
            return res;
        }

        /// <summary>
        /// 获取树节点的父节名称
        /// </summary>
        /// <param name="_node"></param>
        /// <returns></returns>
        private string GetTreeParentNodeID(TreeNode _node)
        {
            // The Tag must be a CalteDex.
            return ((CalteDex)_node.Tag).ParentID;
        }
        #region 使用CalteDex来更新树节点数据
        /// <summary>
        /// 初始化树控件节点
        /// </summary>
        /// <param name="tv">当前树控件</param>
        /// <param name="nodes">填充节点集合</param>
        /// <param name="update">是否清除已有节点,默认为true，直接填充</param>
        /// <returns>true,成功非true失败</returns>
        private bool InitTreeView(TreeView tv, List<CalteDex> nodes, bool update = true)
        {
            // Null inputs or an empty list return false before the tree is touched.
            InfoLog.write("向TreeView中添加信息");
            bool retRes = false;
            if (null == nodes || null == tv || nodes.Count == 0)
            {
                return retRes;
            }
            // SuspendLayout is paired with the ResumeLayout at the end; the early return above
            // comes before it, so the two calls stay balanced.
            tv.SuspendLayout();
            //查找父节点
            TreeNode parentNode = null;
            // With update false no nodes are changed; only the layout is suspended and resumed.
            if (update)
            {
                //使用ParentID查找节点
                parentNode = FindParentTreeNode(tv, nodes[0].ParentID);
                if (parentNode != null)
                {
                    // When that node exists, its children are replaced by the new items, which
                    // loads one level under an existing node.
                    parentNode.Nodes.Clear();
                    foreach (CalteDex dnT in nodes)
                    {
                        //实力化子节点
                        TreeNode tnc = new TreeNode();
                        tnc.Text = dnT.Name;                       
                        tnc.Tag = dnT;
                        
                        // Only the exact string "true" counts as a parent. Such an item gets an
                        // empty placeholder child so the expand glyph shows; any other item gets
                        // image index 2 as a leaf.
                        if (dnT.IsParent == "true")
                        {
                            TreeNode tnh = new TreeNode();
                            tnc.Nodes.Add(tnh);
                        }
                        else
                        {
                            tnc.ImageIndex = 2;
                            tnc.SelectedImageIndex = 2;
                        }
                        parentNode.Nodes.Add(tnc);
                    }
                }
                else
                {
                    //移除所有已经存在的树节点
                    tv.Nodes.Clear();
                    // When no parent node is found, the whole tree is cleared and the items become
                    // root nodes, after which the first root is expanded.
                    foreach (CalteDex item in nodes)
                    {
                        //实力化子节点
                        TreeNode tnc = new TreeNode();
                        tnc.Text = item.Name;
                        tnc.Tag = item;                        
                        if(item.IsParent=="true")
                        {
                            TreeNode tnh = new TreeNode();
                            tnc.Nodes.Add(tnh);
                        }
                        else
                        {
                            tnc.ImageIndex = 2;
                            tnc.SelectedImageIndex = 2;
                        }
                        tv.Nodes.Add(tnc);
                    }
                    //树节点结果添加完成之后第一个节点展开
                    if (tv.Nodes.Count > 0)
                        tv.Nodes[0].Expand();
                }
            }
            //结束
            tv.ResumeLayout();
            // retRes is returned as it was set at the start of the method.
            return retRes;
        }
        #endregion           
    }
}
