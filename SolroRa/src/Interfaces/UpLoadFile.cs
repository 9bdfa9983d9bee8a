/*
 * Moves question material to a server and posts form data, reading addresses, cookies and settings
 * from static add-in state (ThisAddIn, Globals.ThisAddIn, RibbonMain, GetWebMessage).
 * Upload_Request2 streams one zip file as a multipart POST and reads a SuccessInfo reply.
 * PostSelectMsg sends the current stage, subject and tree selection as query parameters.
 * UploadToServer can first fetch upload signatures in batches, then sends each question's non-PDF
 * files through the object store client, a work-item group or HTTP, with optional retry prompts.
 * Upload posts a form body and returns the reply text. Result codes differ per method: 1/0, 0/-1
 * and 0/4.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using SolroRa.Entities;
using SolroRa.Utillity;
using SolroRa.Views;
using Amib.Threading;
using System.Net.Security;
using System.Net.Sockets;

using System.Security.Cryptography.X509Certificates;
using SolroRa.Interface;
using SolroRa.Utils;

namespace SolroRa.Interfaces
{
    /// <summary>
    /// Every member is static, so no state is kept between calls beyond what the static add-in
    /// objects hold.
    /// </summary>
    class UpLoadFile {

        /// <summary>
        /// 上传压缩包
        /// </summary>
        public static int Upload_Request2(string address, string fileNamePath, string saveName, ProgressBar progressBar, ref string errMsg)
        {
            // Returns 1 only when the server's reply parses to a SuccessInfo whose Success is
            // true; otherwise it returns 0 with errMsg set. All exceptions are caught inside, so
            // callers only see the code.
            InfoLog.write(address + "\r\n" + fileNamePath + "\r\n" + saveName, true);
            int retcode = 0;
            System.IO.FileStream fs = null;
            System.IO.BinaryReader r = null;
            try
            {
                //1、读取上传文件流
                fs = new System.IO.FileStream(fileNamePath, System.IO.FileMode.Open,
                    System.IO.FileAccess.Read);
                r = new System.IO.BinaryReader(fs);
                // The boundary is built from the current tick count in hex. The same string has to
                // appear in the ContentType header, the part header and the trailer, or the server
                // cannot split the body.
                string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                // This trailer ends with the closing "--" after the boundary. It is written once
                // after the file body and counted in ContentLength.
                byte[] boundarybytes = System.Text.Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

                //2、写上传文件头部信息
                StringBuilder sb = new StringBuilder();
                // Part header: the boundary line, a Content-Disposition naming the form field
                // zip_file with saveName as filename, the zip content type, then a blank line
                // after which the file bytes follow directly.
                sb.Append("--");
                sb.Append(boundary);
                sb.Append("\r\n");
                sb.Append("Content-Disposition: form-data; name=\"");
                sb.Append("zip_file");
                sb.Append("\"; filename=\"");
                sb.Append(saveName);
                sb.Append("\";");
                sb.Append("\r\n");
                sb.Append("Content-Type: ");
                sb.Append("application/x-zip-compressed");
                sb.Append("\r\n");
                sb.Append("\r\n");

                string strPostHeader = sb.ToString();
                // Encoded as UTF-8, so a non-ASCII saveName takes more bytes than characters; the
                // byte count is what goes into ContentLength.
                byte[] postHeaderBytes = System.Text.Encoding.UTF8.GetBytes(strPostHeader);

                //3、构造http 请求
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(new Uri(address));
                //HTTPS POST
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                }

                //SET Method
                httpWebRequest.Method = "POST";
                // With write buffering off, the body goes straight to the network. ContentLength
                // must therefore be set before GetRequestStream, which is why the length is
                // computed from the three pieces first.
                httpWebRequest.AllowWriteStreamBuffering = false;
                // Timeout is in milliseconds, so 300000 gives five minutes.
                httpWebRequest.Timeout = 300000;
                httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;

                //Write Cookie
                httpWebRequest.Headers.Add("Cookie", GetWebMessage.Cookiemsg);

                //4、计算表单上传文件流长度
                long length = fs.Length + postHeaderBytes.Length + boundarybytes.Length;
                long fileLength = fs.Length;
                httpWebRequest.ContentLength = length;

                //5、上传请求
                if (progressBar != null)
                {
                    // A 0..100 range makes the bar value a percentage of file bytes sent.
                    progressBar.Maximum = 100;
                    progressBar.Minimum = 0;
                    progressBar.Value = 0;
                }

                //5.1、上传文件信息
                int bufferLength = 4096;//每次上传4k
                byte[] buffer = new byte[bufferLength];
                long totalRead = 0;

                DateTime dtStart = DateTime.Now;
                // The first chunk is read before the request stream opens, and each loop writes
                // and then reads the next chunk. A zero-byte file skips both loops, so only the
                // header and trailer are sent.
                int readTimes = r.Read(buffer, 0, bufferLength);
                //5.2、写上传请求流
                Stream stream = httpWebRequest.GetRequestStream();
                //5.3、写上传Post头信息
                stream.Write(postHeaderBytes, 0, postHeaderBytes.Length);

                InfoLog.write("开始发送zip文件", true);

                if (progressBar != null)
                {
                    while (readTimes > 0)
                    {
                        stream.Write(buffer, 0, readTimes);
                        totalRead += readTimes;
                        // Example: 8,192 of 20,000 bytes gives 0.4096 × 100, truncated to 40.
                        // fileLength cannot be zero here because an empty file never enters the
                        // loop.
                        int value = (int)(((double)totalRead / (double)fileLength) * progressBar.Maximum);
                        progressBar.Value = value;
                        TimeSpan span = DateTime.Now - dtStart;
                        double sec = span.TotalSeconds;

                        // Processes pending window messages so the bar repaints and the window
                        // stays responsive while this loop blocks.
                        Application.DoEvents();
                        readTimes = r.Read(buffer, 0, bufferLength);
                    }
                }
                else
                {
                    // Same transfer without touching any UI.
                    while (readTimes > 0)
                    {
                        stream.Write(buffer, 0, readTimes);
                        totalRead += readTimes;
                        readTimes = r.Read(buffer, 0, bufferLength);
                    }
                }

                //5.4、写上传Post尾信息
                stream.Write(boundarybytes, 0, boundarybytes.Length);
                // Closing the request stream ends the body; GetResponse is called only after that.
                stream.Close();

                // 验证服务器返回的响应信息文本
                WebResponse httpWebResponse = httpWebRequest.GetResponse();
                Stream responseStream = httpWebResponse.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                // Only the first line is read, and it is lowercased before parsing. An empty reply
                // makes ReadLine return null and the ToLower call throw, which ends in the catch
                // with 0.
                string res = readStream.ReadLine().ToLower();
                responseStream.Close();
                readStream.Close();
                InfoLog.write("上传试题:" + res, true);
                object responseEntity = null;
                // A nonzero result from the conversion into SuccessInfo is turned into an
                // exception, so the catch below builds the final errMsg.
                if (SerializeUtils.Serialize(res, typeof(SuccessInfo), ref responseEntity, ref errMsg) != 0)
                {
                    throw new Exception("上传试题zip文件失败: " + res + ", 错误信息如下: " + errMsg);
                }

                SuccessInfo retInfo = responseEntity as SuccessInfo;
                if (retInfo == null)
                {
                    throw new Exception("上传试题zip文件失败,服务器返回串为空： " + res);
                }

                // On failure the server's Info text becomes errMsg.
                if (retInfo.Success)
                {
                    InfoLog.write("发送zip文件成功", true);
                    retcode = 1;//返回真，上传成功
                }
                else
                {
                    errMsg = retInfo.Info;
                    retcode = 0;
                }
            }
            catch (Exception e)
            {
                // Every failure ends here. errMsg is replaced with a prefixed message, which still
                // carries any earlier errMsg through e.Message, and the code is 0.
                InfoLog.write("上传失败: " + e.Message, true);
                errMsg = "上传试题zip文件失败，" + e.Message;
                retcode = 0;
            }
            finally
            {
                // The file stream is closed before the reader that wraps it; closing an already
                // closed stream has no further effect.
                if (fs != null)
                {
                    fs.Close();
                }
                if (r != null)
                {
                    r.Close();
                }
            }
            return retcode;
        }

        /// <summary>
        /// Records the current stage, subject, scheme and selected tree node on the server, adding
        /// the caller's structure_id and is_root. Returns 1 or 0.
        /// </summary>
        public static int PostSelectMsg(string _structure_id, string _is_root)
        {
            //使用base64编码发送
            byte[] bytes = Encoding.UTF8.GetBytes(ThisAddIn._currentSemester.SemesterName);
            // Each name is UTF-8 encoded, base64 encoded, then URL-escaped, because base64 can
            // contain +, / and =, which carry meaning in a query string. Example: "ab" becomes
            // "YWI=" and then "YWI%3D".
            string stage_name = Uri.EscapeDataString(System.Convert.ToBase64String(bytes));

            byte[] bytess = Encoding.UTF8.GetBytes(ThisAddIn._currentSubject.SubjectName);
            string subject_name = Uri.EscapeDataString(System.Convert.ToBase64String(bytess));

            byte[] bytesss = Encoding.UTF8.GetBytes(ThisAddIn._selectTreeNodePath);
            // The selected tree node path travels the same way, as pid_str.
            string pid_str = Uri.EscapeDataString(System.Convert.ToBase64String(bytesss));

            string webmessage = "";
            string PostUrl = string.Empty;
            // The host comes from config.GlobalIp when IsSecondaryForWebmessage is set, otherwise
            // from ThisAddIn.GlobalIP; the rest of the URL is identical in both branches.
            if (Globals.ThisAddIn.IsSecondaryForWebmessage)
            {
                // random_num is a fixed literal. The ids and the two arguments are appended
                // without escaping.
                PostUrl = RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/resource/savePersonXdkm?random_num=3421312&stage_name=" + stage_name + "&subject_name=" + subject_name + "&pid_str=" + pid_str + "&stage_id=" + ThisAddIn._currentSemester.SemesterId + "&subject_id=" + ThisAddIn._currentSubject.SubjectId + "&scheme_id=" + ThisAddIn._currentScheme.SchemeId + "&structure_id=" + _structure_id + "&is_root=" + _is_root;
            }
            else
            {
                PostUrl = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/savePersonXdkm?random_num=3421312&stage_name=" + stage_name + "&subject_name=" + subject_name + "&pid_str=" + pid_str + "&stage_id=" + ThisAddIn._currentSemester.SemesterId + "&subject_id=" + ThisAddIn._currentSubject.SubjectId + "&scheme_id=" + ThisAddIn._currentScheme.SchemeId + "&structure_id=" + _structure_id + "&is_root=" + _is_root;
            }
            
            // Only the returned string is checked; the text filled into webmessage is not used.
            // 10000 is passed as the last argument.
            string Code = GetWebMessage.WebMessage(PostUrl, ref webmessage, 10000);
            // Returns 1 when "true" occurs in the returned text at an index greater than zero. A
            // match at index 0 or no match gives 0.
            if (Code.IndexOf("true") > 0)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// Works in two phases. First, if useAliyunUpload is set, it collects every non-PDF file
        /// per question and gets upload signatures through Globals.ThisAddIn.ossClient. Second, it
        /// uploads those files with the ossClient parameter or httpUpload. Returns 0 when the loop
        /// runs through and -1 on any failure. uploadResult is set to 1 only when no file failed or
        /// was cancelled, and loopOuter reports an early stop. When group and cb are both given,
        /// files are only queued, so 0 means queued, not confirmed uploaded.
        /// </summary>
        public static int UploadToServer(RegconizeResult regconizeResult, ProgressBar progressBar1, bool useAliyunUpload,
                                         bool resumeUploadWhenFailed, PelleRiaSDK ossClient, HttpUploadFile httpUpload,
                                         DelegateUtil.DeleUpdateProgressEx updateProgress, ref string errMsg,
                                         ref int uploadResult, ref bool loopOuter, IWorkItemsGroup group = null,
                                         WorkItemCallback cb = null)
        {
            string questionDir = string.Empty;
            string sourcePath = string.Empty;
            string targetPath = string.Empty;
            string fileName = string.Empty;
            int questionIndex = 0;
            int fileIndex = 0;
            int fileCount = 0;
            bool continueUpload = true;
            int retcode = 0;
            try
            {
                // Reset so a value from an earlier call does not end this run early.
                loopOuter = false;
                long batchSize = 0;
                // Example: "25" gives batches of 25, while "abc" or "0" falls back to 100.
                if (!long.TryParse(Globals.ThisAddIn.PatchSignatureCount, out batchSize))
                {
                    batchSize = 100L;
                }
                if (batchSize < 1)
                {
                    batchSize = 100L;
                }
                // Maps each QuestionId to one entry per non-PDF file. Entries are created here
                // with empty signatures, filled by SignatureDictUtils.Update, and read during the
                // upload phase.
                Dictionary<string, List<OssSignatureInfo>> signatureDict =
                    new Dictionary<string, List<OssSignatureInfo>>();
                int batchCount = 0;
                bool hasError = false;
                List<OssSignatureInfo> signatureList = null;
                if (useAliyunUpload)
                {
                    foreach (Question question in regconizeResult.Questions)
                    {
                        // A question without an id stops collection, and the hasError check after
                        // this loop throws with uploadResult 0.
                        if (string.IsNullOrEmpty(question.QuestionId))
                        {
                            hasError = true;
                            break;
                        }
                        // A repeated question id reuses the list already stored, so that
                        // directory's files are added to it a second time.
                        if (signatureDict.ContainsKey(question.QuestionId))
                        {
                            try
                            {
                                if (!signatureDict.TryGetValue(question.QuestionId, out signatureList))
                                {
                                    continue;
                                }
                            }
                            catch (Exception)
                            {
                                hasError = true;
                                break;
                            }
                        }
                        else
                        {
                            signatureList = new List<OssSignatureInfo>();
                            signatureDict.Add(question.QuestionId, signatureList);
                        }
                        // The directory is QuestionPath + QuestionId + "\", so QuestionPath must
                        // end with a separator; for example "C:\q\" and "123" give "C:\q\123\". A
                        // missing directory makes GetFiles throw, which returns -1.
                        questionDir = question.QuestionPath + question.QuestionId + "\\";
                        foreach (string file in Directory.GetFiles(questionDir))
                        {
                            fileName = Path.GetFileName(file);
                            // PDF files are never signed or uploaded.
                            if (!file.ToLower().EndsWith(".pdf"))
                            {
                                OssSignatureInfo signatureInfo = new OssSignatureInfo();
                                signatureInfo.FileName = fileName;
                                // The base folder is chosen by extension. ".docx" does not end
                                // with ".doc", so at most one of the first two checks matches a
                                // file.
                                if (file.ToLower().EndsWith(".docx"))
                                {
                                    targetPath = Globals.ThisAddIn.QuesPrimitivePath;
                                }
                                if (file.ToLower().EndsWith(".doc"))
                                {
                                    targetPath = Globals.ThisAddIn.QuesParsedPath;
                                }
                                if (file.ToLower().EndsWith(".png"))
                                {
                                    targetPath = Globals.ThisAddIn.QuestPngPath;
                                }
                                // The first two characters of the name form a subfolder:
                                // "ab12.png" becomes QuestPngPath + "/ab/ab12.png". A name shorter
                                // than two characters makes Substring throw.
                                targetPath = targetPath + "/" + fileName.Substring(0, 2) + "/" + fileName;
                                // Key example: bucket "bk" and targetPath "/img/ab/ab12.png" give
                                // "\n/bk/img/ab/ab12.png". The leading slash of the path is
                                // dropped so it does not double after the bucket, and the format
                                // keeps its leading newline.
                                signatureInfo.OssKey = string.Format("\n/{0}/{1}", Globals.ThisAddIn.BucketName,
                                    targetPath.StartsWith("/") ? targetPath.Substring(1) : targetPath);
                                signatureInfo.QuestionId = question.QuestionId;
                                // Left empty until a signing reply is merged in by
                                // SignatureDictUtils.Update.
                                signatureInfo.OssSignature = string.Empty;
                                signatureList.Add(signatureInfo);
                            }
                        }
                    }
                    if (hasError)
                    {
                        uploadResult = 0;
                        throw new Exception("准备签名信息出错");
                    }
                    // Each file adds an entry ending in a comma. Before sending, the last comma is
                    // cut and "]}" closes the list and the object.
                    string requestHead = "{method:\"PUT\n\napplication/octet-stream\n\",signature_list:[";
                    string requestJson = requestHead;
                    bool hasPending = false;
                    bool stopSigning = false;
                    string resStr = string.Empty;
                    SignatureReturn signature = null;
                    // In group mode, requests carry at most batchSize entries each; otherwise all
                    // entries go in one request.
                    if (Globals.ThisAddIn.UseGroupSignature)
                    {
                        foreach (string key in signatureDict.Keys)
                        {
                            signatureDict.TryGetValue(key, out signatureList);
                            foreach (OssSignatureInfo signatureInfo in signatureList)
                            {
                                requestJson = requestJson + "{" + string.Format("file_name:\"{0}\",key:\"{1}\",", signatureInfo.FileName, signatureInfo.OssKey) + "},";
                                // Post-increment: with batchSize 100, entries seen at batchCount 0
                                // to 98 only accumulate, and the 100th sends the batch. With
                                // batchSize 1, every entry is sent on its own.
                                if (batchCount++ < batchSize - 1)
                                {
                                    if (!hasPending)
                                    {
                                        // Marks an unsent partial batch for the send after the
                                        // loops.
                                        hasPending = !hasPending;
                                    }
                                }
                                else
                                {
                                    requestJson = requestJson.Substring(0, requestJson.Length - 1);
                                    requestJson += "]}";
                                    // The two flags select gzip and base64 handling of the signing
                                    // request. On failure, get_assign's errMsg is reported by the
                                    // hasError check after both loops.
                                    if (Globals.ThisAddIn.ossClient.get_assign(requestJson, ref resStr, ref errMsg, Globals.ThisAddIn.UseGzipSignature, Globals.ThisAddIn.UseBase64Signature) != 0)
                                    {
                                        stopSigning = true;
                                        hasError = true;
                                        break;
                                    }
                                    if (GetWebMessage.GetSignatureInfos(resStr, ref signature) != 0)
                                    {
                                        // A parse or dictionary-update failure in a batch stops
                                        // signing and is reported through the exception that
                                        // follows once hasError is set.
                                        errMsg = "由签名字符串序列化失败" + resStr;
                                        uploadResult = 0;
                                        stopSigning = true;
                                        hasError = true;
                                        break;
                                    }
                                    if (SignatureDictUtils.Update(signature, ref signatureDict, ref errMsg) != 0)
                                    {
                                        errMsg = "同步序列化签名信息到字典失败" + errMsg;
                                        uploadResult = 0;
                                        stopSigning = true;
                                        hasError = true;
                                        break;
                                    }
                                    // Start a fresh request for the next batch.
                                    batchCount = 0;
                                    requestJson = requestHead;
                                    hasPending = false;
                                }
                            }
                            // Also leave the loop over question ids once a batch has failed.
                            if (stopSigning)
                            {
                                break;
                            }
                        }
                        // Sends the leftover partial batch. Failures here throw at once instead of
                        // setting flags.
                        if (hasPending && !stopSigning)
                        {
                            requestJson = requestJson.Substring(0, requestJson.Length - 1);
                            requestJson += "]}";
                            if (Globals.ThisAddIn.ossClient.get_assign(requestJson, ref resStr, ref errMsg, Globals.ThisAddIn.UseGzipSignature, Globals.ThisAddIn.UseBase64Signature) != 0)
                            {
                                uploadResult = 0;
                                throw new Exception("签名信息出错:" + requestJson);
                            }
                            if (GetWebMessage.GetSignatureInfos(resStr, ref signature) != 0)
                            {
                                errMsg = "由签名字符串序列化失败" + resStr;
                                uploadResult = 0;
                                throw new Exception("序列化签名信息出错:" + resStr);
                            }
                            if (SignatureDictUtils.Update(signature, ref signatureDict, ref errMsg) != 0)
                            {
                                errMsg = "同步序列化签名信息到字典失败" + errMsg;
                                uploadResult = 0;
                                throw new Exception("更新签名信息到字典信息出错:" + errMsg);
                            }
                        }
                    }
                    else
                    {
                        // Without group signing, every entry of every question goes into a single
                        // request.
                        foreach (string key in signatureDict.Keys)
                        {
                            signatureDict.TryGetValue(key, out signatureList);
                            foreach (OssSignatureInfo signatureInfo in signatureList)
                            {
                                requestJson = requestJson + "{" + string.Format("file_name:\"{0}\",key:\"{1}\",", signatureInfo.FileName, signatureInfo.OssKey) + "},";
                            }
                        }
                        requestJson = requestJson.Substring(0, requestJson.Length - 1);
                        requestJson += "]}";
                        if (Globals.ThisAddIn.ossClient.get_assign(requestJson, ref resStr, ref errMsg, Globals.ThisAddIn.UseGzipSignature, Globals.ThisAddIn.UseBase64Signature) != 0)
                        {
                            uploadResult = 0;
                            throw new Exception("签名信息出错:" + requestJson);
                        }
                        if (GetWebMessage.GetSignatureInfos(resStr, ref signature) != 0)
                        {
                            errMsg = "由签名字符串序列化失败" + resStr;
                            uploadResult = 0;
                            throw new Exception("序列化签名信息出错:" + resStr);
                        }
                        if (SignatureDictUtils.Update(signature, ref signatureDict, ref errMsg) != 0)
                        {
                            errMsg = "同步序列化签名信息到字典失败" + errMsg;
                            uploadResult = 0;
                            throw new Exception("签名信息出错:" + errMsg);
                        }
                    }
                    // Surfaces a failure raised inside the batch loop, carrying get_assign's or
                    // the update's errMsg.
                    if (hasError)
                    {
                        uploadResult = 0;
                        throw new Exception("签名信息出错:" + errMsg);
                    }
                }
                // The upload phase runs whether or not signing ran. Without useAliyunUpload the
                // dictionary stays empty, so signatureList is null for every question.
                string ossSignature = string.Empty;
                string signatureTime = string.Empty;
                foreach (Question question in regconizeResult.Questions)
                {
                    // Direct progress updates happen only when not queuing. Each question takes a
                    // band of 10, so question index 3 starts at 30.
                    if (group == null || cb == null)
                    {
                        updateProgress(progressBar1, questionIndex * 10, 1);
                    }
                    fileIndex = 0;
                    questionDir = question.QuestionPath + question.QuestionId + "\\";
                    // Files are listed again from the directory. A file added after signing has no
                    // matching entry and goes out with an empty signature.
                    string[] files = Directory.GetFiles(questionDir);
                    fileCount = files.Length;
                    // TryGetValue leaves signatureList null when the id has no entry.
                    signatureDict.TryGetValue(question.QuestionId, out signatureList);
                    foreach (string file in files)
                    {
                        ossSignature = string.Empty;
                        if (file.ToLower().EndsWith(".pdf"))
                        {
                            // PDFs still advance fileIndex, so progress counts them although they
                            // are skipped.
                            fileIndex++;
                        }
                        else
                        {
                            if (group == null || cb == null)
                            {
                                // Example: question index 2, fileIndex 1 and four files give 20 +
                                // (2 / 4 × 10) = 25; fileIndex is incremented after use.
                                updateProgress(progressBar1, questionIndex * 10 + (int)((float)(fileIndex++ + 1) / (float)fileCount * 10f), 1);
                            }
                            fileName = Path.GetFileName(file);
                            sourcePath = questionDir + fileName;
                            if (file.ToLower().EndsWith(".docx"))
                            {
                                targetPath = Globals.ThisAddIn.QuesPrimitivePath;
                            }
                            if (file.ToLower().EndsWith(".doc"))
                            {
                                targetPath = Globals.ThisAddIn.QuesParsedPath;
                            }
                            if (file.ToLower().EndsWith(".png"))
                            {
                                targetPath = Globals.ThisAddIn.QuestPngPath;
                            }
                            if (cb != null && group != null)
                            {
                                // In queued mode the call passes progressBar1.Maximum + 1 with 0
                                // as the last argument.
                                updateProgress(progressBar1, progressBar1.Maximum + 1, 0);
                            }
                            targetPath = targetPath + "/" + fileName.Substring(0, 2) + "/" + fileName;
                            if (useAliyunUpload && signatureList != null)
                            {
                                foreach (OssSignatureInfo signatureInfo in signatureList)
                                {
                                    // File names are matched case-insensitively against the signed
                                    // entries of this question.
                                    if (string.Compare(fileName, signatureInfo.FileName, true) == 0)
                                    {
                                        ossSignature = signatureInfo.OssSignature;
                                        signatureTime = signatureInfo.SignatureTime;
                                        break;
                                    }
                                }
                            }
                            // Without resume, each file gets a single attempt, and a failure stops
                            // the whole run.
                            if (!resumeUploadWhenFailed)
                            {
                                if (useAliyunUpload)
                                {
                                    // Queued mode hands source, target, signature and UI callback
                                    // info to cb through the work-item group and moves on. The
                                    // outcome is not checked here.
                                    if (group != null && cb != null)
                                    {
                                        UploadUiAsyncInfo uploadUiAsyncInfo = new UploadUiAsyncInfo();
                                        uploadUiAsyncInfo.Pb = progressBar1;
                                        uploadUiAsyncInfo.Type = 1;
                                        uploadUiAsyncInfo.UpdateProgress = updateProgress;
                                        uploadUiAsyncInfo.Value = 1;
                                        group.QueueWorkItem(cb, new UploadInfo()
                                        {
                                            SourceObject = sourcePath,
                                            TargetObject = targetPath,
                                            Signature = ossSignature,
                                            SignatureTime = signatureTime,
                                            OssClient = ossClient,
                                            UiAsyncInfo = uploadUiAsyncInfo
                                        });
                                        continue;
                                    }
                                    if (ossClient.uploadFile(sourcePath, targetPath, (CloudUpLoad)null, ref errMsg, ossSignature, signatureTime))
                                    {
                                        continue;
                                    }
                                    InfoLog.write("上传文件到阿里云出错, sourceObject: " + sourcePath + "_targetObject: " + targetPath
                                                  + "_errMsg: " + errMsg, true);
                                    // A failure sets the result flags. break leaves the file loop,
                                    // and loopOuter then leaves the question loop.
                                    uploadResult = 0;
                                    retcode = -1;
                                    loopOuter = true;
                                    break;
                                }

                                // This calls the HttpUploadFile instance's Upload_Request2, not
                                // the static method above, and treats 1 as success.
                                if (httpUpload.Upload_Request2(sourcePath, targetPath, (CloudUpLoad)null) == 1)
                                {
                                    continue;
                                }
                                InfoLog.write(
                                    "上传文件到服务器出错, sourceObject: " + sourcePath + "_targetObject: " + targetPath + "_errMsg: " +
                                    errMsg, true);
                                uploadResult = 0;
                                retcode = -1;
                                loopOuter = true;
                                break;
                            }
                            // Resume mode retries the same file until it succeeds or the user
                            // cancels.
                            if (useAliyunUpload)
                            {
                                while (continueUpload)
                                {
                                    if (ossClient.uploadFile(sourcePath, targetPath, (CloudUpLoad)null, ref errMsg, ossSignature,
                                        signatureTime))
                                    {
                                        break;
                                    }
                                    InfoLog.write("本次上传文件到阿里云出错, sourceObject: " + sourcePath + "_targetObject: " +
                                                  targetPath + "_errMsg: " + errMsg, true);
                                    // OK retries the same file. Cancel sets the failure flags and
                                    // clears continueUpload, which ends the retry loop.
                                    if (DialogResult.Cancel ==
                                        MessageBox.Show("本次试题上传失败，点击\"确定\"进行继续上传，点击\"取消\"结束上传？", "试题上传提示",
                                            MessageBoxButtons.OKCancel))
                                    {
                                        InfoLog.write("取消上传文件到阿里云, sourceObject: " + sourcePath + "_targetObject: " +
                                                      targetPath + "_errMsg: " + errMsg, true);
                                        uploadResult = 0;
                                        loopOuter = true;
                                        continueUpload = false;
                                        retcode = -1;
                                    }
                                }
                            }
                            else
                            {
                                // Same retry and cancel handling for the HTTP path.
                                while (continueUpload)
                                {
                                    if (httpUpload.Upload_Request2(sourcePath, targetPath, (CloudUpLoad)null) == 1)
                                    {
                                        break;
                                    }
                                    InfoLog.write(
                                        "本次上传文件到服务器出错, sourceObject: " + sourcePath + "_targetObject: " + targetPath + "_errMsg: " +
                                        errMsg, true);
                                    if (DialogResult.Cancel ==
                                        MessageBox.Show("本次试题上传失败,点击\"确定\"进行继续上传,点击\"取消\"结束上传?", "试题上传警示框",
                                            MessageBoxButtons.OKCancel))
                                    {
                                        InfoLog.write("取消上传文件到服务器, sourceObject: " + sourcePath + "_targetObject: " + targetPath +
                                                      "_errMsg: " + errMsg, true);
                                        uploadResult = 0;
                                        loopOuter = true;
                                        continueUpload = false;
                                        retcode = -1;
                                    }
                                }
                            }
                            // After a cancel, stop uploading the remaining files of this question.
                            if (!continueUpload)
                            {
                                break;
                            }
                        }
                    }
                    // Stop processing further questions once a file failed or was cancelled.
                    if (loopOuter)
                    {
                        break;
                    }
                    questionIndex++;
                }
                // Reached only when every question finished without a break.
                if (!loopOuter)
                {
                    uploadResult = 1;
                }
            }
            catch (Exception ex)
            {
                // Any exception, including ones from the signing phase, returns -1 with its
                // message as errMsg.
                errMsg = ex.Message;
                retcode = -1;
            }
            return retcode;
        }

        /// <summary>
        /// Posts extraInfos as a UTF-8 form body to url and returns the whole reply in result.
        /// Returns 0 on success and 4 on failure. An empty extraInfos returns 4 before any request
        /// is made.
        /// </summary>
        public static int Upload(string url, string filePath, ref string errorMessage, ref string result, string extraInfos = "", bool useCookie = false, string cookie = "")
        {
            if(string.IsNullOrEmpty(extraInfos))
            {
                return 4;
            }
            int retcode = 0;
            FileStream fs = null;
            HttpWebResponse webResponse = null;
            Stream requestStream = null;
            Stream responseStream = null;

            try
            {
                // 2 构造http 请求
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    httpWebRequest.ProtocolVersion = HttpVersion.Version10;
                }
                // A null proxy makes the request connect directly instead of through the system
                // proxy.
                httpWebRequest.Proxy = null;

                //SET Method
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentType = string.Format("application/x-www-form-urlencoded; charset=UTF-8");

                //Write Cookie
                if (useCookie && !string.IsNullOrEmpty(cookie))
                {
                    // The cookie is added only when useCookie is set and cookie is non-empty.
                    httpWebRequest.Headers.Add("Cookie", cookie);
                }

                //3 发送请求
                //3.1、写上传请求流
                requestStream = httpWebRequest.GetRequestStream();

                // The body is sent as given, so the caller has to supply it already form-encoded
                // to match the ContentType.
                byte[] request = Encoding.UTF8.GetBytes(extraInfos);
                requestStream.Write(request, 0, request.Length);

                // 4 接收返回信息
                webResponse = (HttpWebResponse)httpWebRequest.GetResponse();

                responseStream = webResponse.GetResponseStream();
                StreamReader readStream = new StreamReader(responseStream);
                // The whole reply body is read into result.
                result = readStream.ReadToEnd();
            }
            //当远程服务器返回错误时，以下会有异常，但是不影响接受数据
            catch (WebException exp)
            {
                // A WebException whose message contains this Chinese 304 text keeps retcode 0, but
                // result is left as it was. Every other WebException gives 4. The match depends on
                // the framework reporting errors in that wording.
                if (exp.Message.IndexOf("远程服务器返回错误: (304) 未修改", StringComparison.Ordinal) == -1)
                {
                    retcode = 4;//返回假，上传失败
                }
            }
            catch (Exception)
            {
                retcode = 4;//返回假，上传失败
            }
            finally
            {
                if (fs != null)
                {
                    fs.Close();
                }

                // Each stream and the response are closed only if they were created before a
                // failure.
                if(requestStream != null)
                {
                    requestStream.Flush();
                    requestStream.Close();
                }

                if (responseStream != null)
                {
                    responseStream.Close();
                }
                if (webResponse != null)
                {
                    webResponse.Close();
                }
            }
            return retcode;
        }


    }
}
