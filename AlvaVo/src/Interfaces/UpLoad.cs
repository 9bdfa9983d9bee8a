/*
 * Sends question files from the add-in to a server. Upload_Request2 streams one zip as a multipart
 * POST, updating an optional progress bar, and reads a JSON verdict from the reply. PostSelectMsg
 * sends a GET that records the chosen structure node. Upload posts a form-urlencoded string.
 * UploadToServer walks the recognized questions' folders in two passes: for OSS uploads it first
 * collects signatures for the files, in batches or in one call, then it uploads each file through
 * the OSS client, the HTTP uploader or a thread-pool group. The HTTPS handling reads the shared
 * RibbonMain.protocol, and paths, bucket and signature settings come from Globals.ThisAddIn;
 * SortObject only pairs a sort item with a sort type string.
 */
using AlvaVo.Utillity;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using Amib.Threading;
using System.Net.Security;
using System.Text;
using System.Runtime.Serialization.Json;
using AlvaVo.Entities;
using AlvaVo.Interface;
using AlvaVo.Utils;

namespace AlvaVo.Interfaces
{
    /// <summary>
    /// 功能说明:上传类.
    /// </summary>
    class UpLoadFile
    {
       
        /// <summary>
        /// 功能说明:上传文件.
        /// 输入参数:address:地址 fileNamePath:文件路径名    saveName:文件名 progressBar:进度条
        /// 输出参数:无
        /// 返回值:1成功 0不成功
        /// </summary>
        public static int Upload_Request2(string address, string fileNamePath, string saveName, ProgressBar progressBar, ref string errMsg)
        {
            // Logs the target address, local path and saved name before anything is opened, so a
            // failed upload still leaves its inputs in the log.
            InfoLog.write(address + "\r\n" + fileNamePath + "\r\n" + saveName, true);
            // Stays 0 unless the server's JSON reports success; the rejection branch and the catch
            // both return 0.
            int ret_Success = 0;
            //改成以二进制流读取文件.
            FileStream fs = null;
            BinaryReader br = null;
            try {
                // Opening throws for a missing or locked file; the catch below turns that into 0
                // with the exception text in errMsg.
                fs = new FileStream(fileNamePath, FileMode.Open, FileAccess.Read);
                br = new BinaryReader(fs);

                //区域分割线(用ticks生成自增长随机码作为分割线)
                string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                //需要用到的字节
                byte[] boundarybytes = Encoding.ASCII.GetBytes("\r\n--" + boundary + "--\r\n");

                //文件信息
                const string contentType = "application/x-zip-compressed";
                // Builds the header of the single form part zip_file: the opening boundary, a
                // Content-Disposition that carries saveName as the file name, the Content-Type,
                // then an empty line that separates headers from the file bytes. The closing
                // boundary bytes are written after the file, so the body is header + file +
                // closing boundary.
                StringBuilder sb = new StringBuilder();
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
                sb.Append(contentType);
                sb.Append("\r\n");
                sb.Append("\r\n");
                string strPostHeader = sb.ToString();
                // Encoded as UTF-8 so a non-ASCII saveName survives; its byte length, not its
                // character count, goes into the content length.
                byte[] postHeaderBytes = Encoding.UTF8.GetBytes(strPostHeader);

                //预处理
                HttpWebRequest httpReq = (HttpWebRequest)WebRequest.Create(new Uri(address));
                //设置HttpWebRequest 对象连接方式为HTTPS请求
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // ServerCertificateValidationCallback is process-wide, so this assignment
                    // applies to every later request in the add-in, not only this one.
                    ServicePointManager.ServerCertificateValidationCallback = RibbonMain.CheckValidationResult;
                    // HTTPS requests go out as HTTP/1.0; plain HTTP keeps the default version.
                    httpReq.ProtocolVersion = HttpVersion.Version10;
                }
                //HttpWebRequest部分字段赋值
                // 设置请求方式为POST
                httpReq.Method = "POST";
                //AllowWriteStreamBuffering 属性，获取或设置一个值，该值指定是否缓冲发送到 Internet 资源的数据
                httpReq.AllowWriteStreamBuffering = false;
                // 300000 ms is five minutes; it bounds GetRequestStream and GetResponse, not each
                // individual write.
                httpReq.Timeout = 300000;
                // The boundary in this header must match the one written into the body, which is
                // why both come from the same string.
                httpReq.ContentType = "multipart/form-data; boundary=" + boundary;
                //设置上传服务的认证
                //IDE默认的cookie串
                httpReq.Headers.Add("Cookie", GetWebMessage.Cookiemsg);

                //数据体大小计算
                long dataLength = fs.Length + postHeaderBytes.Length + boundarybytes.Length;
                // Only the file length is the progress denominator, so the header and closing
                // boundary don't count toward the bar.
                long contentLength = fs.Length;
                // 设置请求数据体的大小
                httpReq.ContentLength = dataLength;

                //progressBar
                if (progressBar != null)
                {
                    // The bar is reset to a 0 to 100 scale; the loop below writes percentages into
                    // it.
                    progressBar.Maximum = 100;
                    progressBar.Minimum = 0;
                    progressBar.Value = 0;
                }

                //缓冲大小
                int bufferLength = 4096;
                //读缓冲区并赋值
                byte[] buffer = new byte[bufferLength];
                //循环计数器
                long effective = 0;
                DateTime oldDateTime = DateTime.Now;
                //从流中读取bytes
                int contentRead = br.Read(buffer, 0, bufferLength);
                //将bytes写入webrequest的streaming中
                Stream requestStream = httpReq.GetRequestStream();
                // The header goes first, before any file bytes. With write buffering off, bytes
                // leave as they are written, and the total must equal the ContentLength set above.
                requestStream.Write(postHeaderBytes, 0, postHeaderBytes.Length);
                InfoLog.write("开始发送zip文件", true);
                // Both branches run the same read-write loop; only this one updates the bar and
                // pumps window messages.
                if (progressBar != null)
                {
                    while (contentRead > 0)
                    {
                        requestStream.Write(buffer, 0, contentRead);
                        // Example: after two 4096-byte chunks of a 16384-byte file, effective is
                        // 8192 and the bar shows 50. A zero-byte file makes the first Read return
                        // 0, so this loop never runs and no division by zero happens.
                        effective += contentRead;
                        //显示进度条
                        progressBar.Value = (int)(((double)effective / (double)contentLength) * (double)progressBar.Maximum);
                        TimeSpan span = DateTime.Now - oldDateTime;
                        int seconds = (int)span.TotalSeconds;

                        // Processes pending window messages on the calling thread so the bar
                        // repaints between chunks.
                        Application.DoEvents();
                        contentRead = br.Read(buffer, 0, bufferLength);
                    }
                }
                else
                {
                    while (contentRead > 0)
                    {
                        requestStream.Write(buffer, 0, contentRead);
                        effective += contentRead;
                        contentRead = br.Read(buffer, 0, bufferLength);
                    }
                }
                // The closing boundary ends the multipart body. The stream is closed before
                // GetResponse so the request is complete when the reply is awaited.
                requestStream.Write(boundarybytes, 0, boundarybytes.Length);
                requestStream.Close();
                // A non-success HTTP status makes GetResponse throw a WebException, which the
                // catch turns into 0.
                WebResponse response = httpReq.GetResponse();
                Stream responseStream = response.GetResponseStream();
                StreamReader streamReader = new StreamReader(responseStream);
                // Only the first line of the body is read, and it is lowercased before parsing, so
                // the field names and any server message arrive in lower case. An empty body makes
                // ReadLine return null, and the ToLower call then throws into the catch, which
                // returns 0.
                string stringResult = streamReader.ReadLine().ToLower();
                responseStream.Close();
                streamReader.Close();
                // Logs the lowercased reply before parsing, so a malformed reply is still
                // recorded.
                InfoLog.write("上传试题:" + stringResult, true);

                /**
                 * 需要解析一下Json
                 */
                object infoObj = null;
                // SerializeUtils.Serialize is called with the reply text and typeof(SuccessInfo)
                // and fills infoObj. Any result other than Define.Success raises an exception that
                // carries both the raw reply and errMsg.
                if (SerializeUtils.Serialize(stringResult, typeof(SuccessInfo),ref infoObj, ref errMsg) != Define.Success)
                    throw new Exception("上传试题zip文件失败: " + stringResult+", 错误信息如下: "+ errMsg);
                SuccessInfo successInfo = infoObj as SuccessInfo;
                // Covers a call that reports success but yields no SuccessInfo instance.
                if(successInfo == null)
                    throw new Exception("上传试题zip文件失败,服务器返回串为空： " + stringResult);
                //{"success":false,file_id:null,err_msg:null}
                if (successInfo.Success)
                {
                    //服务器端已解压缩文件，成功
                    InfoLog.write("发送zip文件成功", true);
                    ret_Success = 1;
                }
                else
                {
                    //服务器返回上传错误信息.
                    errMsg = successInfo.Info;
                    // errMsg was just set to the server's Info text, so the caller can show why
                    // the server rejected the zip.
                    ret_Success = 0;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("上传失败: "+ex.Message, true);
                // Replaces any errMsg set earlier; a serializer message is still kept because it
                // is part of the exception text.
                errMsg = "上传试题zip文件失败，" + ex.Message;
                ret_Success = 0;
            }
            finally
            {
                // The file stream and reader are closed whether or not the upload worked.
                if (fs != null) fs.Close();
                if (br != null) br.Close();
            }
            return ret_Success;
        }

        /// <summary>
        /// 功能说明:上传完成建立结构树选择关系，这关系不在主web项目中
        /// 输入参数:_structure_id:目录ID _is_root:是否根目录
        /// 输出参数:无
        /// 返回值:1成功 0不成功
        /// </summary>
        public static int PostSelectMsg(string _structure_id, string _is_root)
        {
            // Each of the three names is UTF-8 encoded, Base64-encoded, then URL-escaped. Escaping
            // is needed because Base64 can contain '+', '/' and '=', which a query string would
            // misread; for example, 'ab+/=' becomes 'ab%2B%2F%3D'.
            byte[] b1 = System.Text.Encoding.UTF8.GetBytes(ThisAddIn._currentSemester.SemesterName);
            string stage_name = Uri.EscapeDataString(Convert.ToBase64String(b1));        //获取教材学段名称

            byte[] b2 = System.Text.Encoding.UTF8.GetBytes(ThisAddIn._currentSubject.SubjectName);
            string subject_name = Uri.EscapeDataString(Convert.ToBase64String(b2));       //获取教材学科名称

            byte[] b3 = System.Text.Encoding.UTF8.GetBytes(ThisAddIn._selectTreeNodePath);
            string ptree = Uri.EscapeDataString(Convert.ToBase64String(b3));              //获取上传的路径
            // Receives the error text from WebMessage, but it is not passed on; callers see only 1
            // or 0.
            string errMsg_F = "";

            string url = "";
            // 对全局变量赋值，全局变量是IP地址
            if (Globals.ThisAddIn.IsSecondaryForWebmessage)
            {
                // Both branches build the same query and differ only in the host: the add-in
                // config's GlobalIp when IsSecondaryForWebmessage is set, otherwise the static
                // ThisAddIn.GlobalIP. A change to the parameters has to be made in both.
                url = RibbonMain.protocol + (Globals.ThisAddIn.config.GlobalIp) + "/evredor_yy/ypt/resource/savePersonXdkm?random_num=3421312&stage_name=" + stage_name + "&subject_name=" + subject_name +
                        "&pid_str=" + ptree +                                                                                                  //上传文件夹路径（往目录中添加文件时要拼此字符串，否则不显示。）
                        "&stage_id=" + ThisAddIn._currentSemester.SemesterId + "&subject_id=" + ThisAddIn._currentSubject.SubjectId +          //教学结构 （学段key，学科key）
                        "&scheme_id=" + ThisAddIn._currentScheme.SchemeId + "&structure_id=" + _structure_id + "&is_root=" + _is_root;
            }
            else
            {
                url = RibbonMain.protocol + (ThisAddIn.GlobalIP) + "/evredor_yy/ypt/resource/savePersonXdkm?random_num=3421312&stage_name=" + stage_name + "&subject_name=" + subject_name +
                        "&pid_str=" + ptree +                                                                                                  //上传文件夹路径（往目录中添加文件时要拼此字符串，否则不显示。）
                        "&stage_id=" + ThisAddIn._currentSemester.SemesterId + "&subject_id=" + ThisAddIn._currentSubject.SubjectId +          //教学结构 （学段key，学科key）
                        "&scheme_id=" + ThisAddIn._currentScheme.SchemeId + "&structure_id=" + _structure_id + "&is_root=" + _is_root;
            }
            //返回结果中含有true就返回1.
            int first = GetWebMessage.WebMessage(url, ref errMsg_F, 10000).IndexOf("true");
            // The reply is searched case-sensitively for the literal text true; a hit at any index
            // above 0 yields 1, and a reply without it yields 0.
            if (first > 0)
                return 1;

            return 0;
        }
        #region 上传zip文件到内网

        /// <summary>
        /// 以表单方式POST数据到指定网址
        /// 输入参数1:网址
        /// 输入参数2:文件本地路径
        /// 输入参数3:错误信息
        /// 输入参数4:结果信息
        /// 返回值:0成功 其他失败
        /// </summary>
        public static int Upload(string url, string filePath, ref string errorMessage, ref string result, string extraInfos = "", bool useCookie = false, string cookie = "")
        {
            // extraInfos is the whole request body, so an empty one fails at once without any
            // network call. This method uses the opposite convention to Upload_Request2: 0 means
            // success and Define.Failed means failure.
            if (string.IsNullOrEmpty(extraInfos))
                return Define.Failed;

            // Stays 0 unless an exception other than a 304 reply occurs, so any completed exchange
            // counts as success whatever the body says.
            int ret_Success = 0;
            HttpWebResponse httpResponse = null;
            Stream postStream = null;
            Stream respStream = null;
            FileStream fs = null;
            try
            {
                #region model接口测试

                #region 最终版

                //首先用WebRequest建立一个连接
                HttpWebRequest postRequest = (HttpWebRequest)WebRequest.Create(url);
                //设置HttpWebRequest 对象连接方式为HTTPS请求
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    // Uses the same process-wide certificate callback and HTTP/1.0 choice as
                    // Upload_Request2.
                    ServicePointManager.ServerCertificateValidationCallback = RibbonMain.CheckValidationResult;
                    postRequest.ProtocolVersion = HttpVersion.Version10;
                }
                //有时需要强制设置代理
                postRequest.Proxy = null;
                postRequest.Method = "POST";
                // The body is written unchanged, so extraInfos has to be URL-encoded name=value
                // pairs already.
                postRequest.ContentType = string.Format("application/x-www-form-urlencoded; charset=UTF-8");
                // The Cookie header is added only when useCookie is true and a non-empty cookie is
                // given.
                if (useCookie && !string.IsNullOrEmpty(cookie))
                {
                    postRequest.Headers.Add("Cookie", cookie);
                }
                //写入postData数据流
                postStream = postRequest.GetRequestStream();
                // No ContentLength is set, so with the default write buffering the request stream
                // holds the body and its length is supplied when the request is sent.
                byte[] bytes = Encoding.UTF8.GetBytes(extraInfos);
                postStream.Write(bytes, 0, bytes.Length);
                //获取webrequest的响应内容
                httpResponse = (HttpWebResponse)postRequest.GetResponse();
                respStream = httpResponse.GetResponseStream();
                StreamReader reader = new StreamReader(respStream);
                // result is set only when the response was read; on an exception it keeps the
                // caller's value.
                result = reader.ReadToEnd();

                #endregion

                #endregion
            }
            catch (WebException webEx)
            {
                // A WebException whose message contains the localized 304 Not Modified text is
                // treated as success and leaves the return at 0. Any other WebException returns
                // Define.Failed. The match depends on the exact Chinese wording of the framework
                // message.
                if (webEx.Message.IndexOf("远程服务器返回错误: (304) 未修改", StringComparison.Ordinal) == -1)
                {
                    ret_Success = Define.Failed;
                }
            }
            catch (Exception)
            {
                ret_Success = Define.Failed;
            }
            finally
            {
                if (fs != null)
                    fs.Close();
                if (postStream != null)
                {
                    // The request stream is flushed and closed in finally, after the response has
                    // already been read.
                    postStream.Flush();
                    postStream.Close();
                }
                if (respStream != null)
                {
                    respStream.Close();
                }
                if (httpResponse != null)
                {
                    // Closing the response releases its connection.
                    httpResponse.Close();
                }
            }
            return ret_Success;
        }
        #endregion

        /// <summary>
        /// 上传识别结果中各试题的文件到阿里云或服务器
        /// 输入参数1:识别结果
        /// 输入参数2:进度条
        /// 输入参数3:是否使用阿里云上传
        /// 输入参数4:失败时是否询问继续上传
        /// 返回值:0成功 -1失败
        /// </summary>
        public static int UploadToServer(RegconizeResult regconizeResult, ProgressBar progressBar1, bool useAliyunUpload, bool resumeUploadWhenFailed,
            PelleRiaSDK ossClient, HttpUploadFile httpUpload, DelegateUtil.DeleUpdateProgressEx updateProgress, ref string errMsg,
            ref int uploadResult, ref bool loopOuter,IWorkItemsGroup group = null, WorkItemCallback cb=null)
        {
            // Shared by both passes below and reassigned for each question and file.
            string curQuestPath = string.Empty, curLocalPath = string.Empty, curRemotePath = string.Empty, curFileName = string.Empty;
            int curQuestCount = 0, curQuestUploadCount = 0;
            // Return value is 0 when the whole loop finishes, and -1 after a failed or cancelled
            // upload or any exception. uploadResult and loopOuter report the outcome to the caller
            // through ref.
            int regconizeTaskRet = 0;
            try
            {
                // Reset first so a caller reusing the flag sees true only when this run aborted.
                loopOuter = false;
                //获取批量签名大小
                long curSignatureCount = 0;
                // Sets the batch size for signature requests: PatchSignatureCount parsed as a
                // number, falling back to 100 when it doesn't parse or is below 1, so a batch
                // always holds at least one file.
                if (!long.TryParse(Globals.ThisAddIn.PatchSignatureCount, out curSignatureCount))
                {
                    curSignatureCount = 100;
                }
                if (curSignatureCount < 1) curSignatureCount = 100;
                //请求阿里云OSS签名之前的前置工作
                Dictionary<string, List<OssSignatureInfo>> signatureQuestionDic = new Dictionary<string, List<OssSignatureInfo>>();
                // Counts files appended to the current batch since the last signature request.
                int curSignatureCurCount = 0;
                // Set when a question or batch fails; it is checked after each signing phase,
                // which then aborts with an exception.
                bool inSignatureBufferFailed = false;
                List<OssSignatureInfo> curOsses = null;
                OssSignatureInfo curOssInfo = null;
                if (useAliyunUpload)
                {
                    // First pass, only for OSS uploads: for each question, every non-PDF file in
                    // its folder is listed with the OSS key it will be uploaded to, grouped by
                    // question id. This lets signatures be requested before any upload starts.
                    foreach (var curQuestion in regconizeResult.Questions)
                    {
                        // A question without an id stops the pass and leads to the exception
                        // below, since both the folder path and the dictionary key depend on it.
                        if (string.IsNullOrEmpty(curQuestion.QuestionId))
                        {
                            inSignatureBufferFailed = true;
                            break;
                        }
                        // A repeated question id reuses the existing list, so files from both
                        // entries end up under one key.
                        if (signatureQuestionDic.ContainsKey(curQuestion.QuestionId))
                        {
                            try
                            {
                                if (!signatureQuestionDic.TryGetValue(curQuestion.QuestionId, out curOsses))
                                {
                                    continue;
                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception during the lookup is also treated as a preparation
                                // failure.
                                inSignatureBufferFailed = true;
                                break;
                            }
                        }
                        else
                        {
                            curOsses = new List<OssSignatureInfo>();
                            signatureQuestionDic.Add(curQuestion.QuestionId, curOsses);
                        }
                        // The folder path is QuestionPath, then the id, then a backslash, with no
                        // separator inserted between the first two.
                        curQuestPath = curQuestion.QuestionPath + curQuestion.QuestionId + "\\";
                        // Directory.GetFiles throws if the folder is missing; the outer catch then
                        // returns -1.
                        var curFiles = Directory.GetFiles(curQuestPath);
                        foreach (var filePath in curFiles)
                        {
                            // The file name is everything after the last backslash.
                            curFileName = filePath.Substring(filePath.LastIndexOf("\\") + 1);
                            // PDF files are not signed here, and the upload pass skips them with
                            // the same check.
                            if (filePath.ToLower().EndsWith(Define.CONTENT_CONTROL_TYPE_PDF)) continue;
                            curOssInfo = new OssSignatureInfo() { FileName=curFileName };
                            // The remote folder is chosen by extension from the add-in's
                            // primitive, parsed and PNG paths.
                            if (filePath.ToLower().EndsWith(Define.CONTENT_CONTROL_TYPE_DOCX))
                            {
                                curRemotePath = Globals.ThisAddIn.QuesPrimitivePath;
                            }
                            if (filePath.ToLower().EndsWith(Define.CONTENT_CONTROL_TYPE_DOC))
                            {
                                curRemotePath = Globals.ThisAddIn.QuesParsedPath;
                            }
                            if (filePath.ToLower().EndsWith(Define.CONTENT_CONTROL_TYPE_PNG))
                            {
                                curRemotePath = Globals.ThisAddIn.QuestPngPath;
                            }
                            // Files are bucketed by the first two characters of their name. For
                            // example, 'ab12.png' under a PNG path of 'ques/png' gives
                            // 'ques/png/ab/ab12.png'. A name shorter than two characters makes
                            // Substring throw, which ends the method with -1.
                            curRemotePath = curRemotePath + "/" + curFileName.Substring(0, 2) + "/" + curFileName;
                            // The key is a newline character, then '/bucket/', then the remote
                            // path with one leading slash removed, such as a newline followed by
                            // '/mybucket/ques/png/ab/ab12.png'.
                            curOssInfo.OssKey = string.Format("\n/{0}/{1}", Globals.ThisAddIn.BucketName, curRemotePath.StartsWith("/") ? curRemotePath.Substring(1) : curRemotePath);
                            curOssInfo.QuestionId = curQuestion.QuestionId;
                            // Starts empty until the signature reply is merged into the
                            // dictionary.
                            curOssInfo.OssSignature = string.Empty;
                            curOsses.Add(curOssInfo);
                        }
                    }
                    if (inSignatureBufferFailed)
                    {
                        uploadResult = 0;
                        // Thrown into the outer catch, which puts this message in errMsg and
                        // returns -1.
                        throw new Exception("准备签名信息出错");
                    }

                    //组装签名字符串
                    String postJsonString = "{method:\"PUT\n\napplication/octet-stream\n\",signature_list:[";
                    // Keeps the JSON prefix so it can be restored after each batch is sent.
                    string tmpJsonForSignature = postJsonString;
                    // True while the current batch holds files that have not yet been sent for
                    // signing.
                    bool isForSignatureCountZero = false;
                    bool inSignatureFailed = false;
                    string okSignatureString = string.Empty;
                    SignatureReturn signatureReturn = null;
                    // With group signatures on, files are signed in batches of curSignatureCount;
                    // otherwise all files go in one request.
                    if (Globals.ThisAddIn.UseGroupSignature)
                    {
                        #region
                        foreach (var q in signatureQuestionDic.Keys)
                        {
                            signatureQuestionDic.TryGetValue(q, out curOsses);
                            foreach (var curOss in curOsses)
                            {
                                // Each file adds an object with file_name and key followed by a
                                // comma; the last comma is cut before the closing ']}' is
                                // appended.
                                postJsonString = postJsonString + "{" + string.Format("file_name:\"{0}\",key:\"{1}\",", curOss.FileName, curOss.OssKey) + "},";
                                // Sends when the batch is full. The counter is compared before it
                                // increments: with a size of 100, files 1 to 99 see 0 to 98 and
                                // continue, and file 100 sees 99 and triggers the request. With a
                                // size of 1, every file is sent alone.
                                if (curSignatureCurCount++ < (curSignatureCount - 1))
                                {
                                    if (!isForSignatureCountZero)
                                        isForSignatureCountZero = !isForSignatureCountZero;
                                    continue;
                                }
                                postJsonString = postJsonString.Substring(0, postJsonString.Length - 1);
                                postJsonString += "]}";
                                // The reply string goes into okSignatureString, and the gzip and
                                // Base64 options come from the add-in settings. A failure here
                                // only sets flags and breaks; the check after both loops raises
                                // the exception.
                                if (Globals.ThisAddIn.ossClient.get_assign(postJsonString, ref okSignatureString, ref errMsg, Globals.ThisAddIn.UseGzipSignature, Globals.ThisAddIn.UseBase64Signature) != Define.Success)
                                {
                                    inSignatureBufferFailed = true;
                                    inSignatureFailed = true;
                                    break;
                                }
                                // Parses the reply into a SignatureReturn, then merges it into
                                // signatureQuestionDic, which the upload pass reads by question
                                // id.
                                if (GetWebMessage.GetSignatureInfos(okSignatureString, ref signatureReturn) != Define.Success)
                                {
                                    errMsg = "由签名字符串序列化失败" + okSignatureString;
                                    uploadResult = 0;
                                    inSignatureBufferFailed = true;
                                    inSignatureFailed = true;
                                    break;
                                }
                                if (SignatureDictUtils.Update(signatureReturn, ref signatureQuestionDic, ref errMsg) != Define.Success)
                                {
                                    errMsg = "同步序列化签名信息到字典失败" + errMsg;
                                    uploadResult = 0;
                                    inSignatureBufferFailed = true;
                                    inSignatureFailed = true;
                                    break;
                                }
                                // Resets the counter, the JSON prefix and the pending flag for the
                                // next batch.
                                curSignatureCurCount = 0;
                                postJsonString = tmpJsonForSignature;
                                isForSignatureCountZero = false;
                            }
                            if (inSignatureFailed) break;
                        }
                        // Sends the last partial batch, if any; with 250 files and a size of 100
                        // this is the final 50.
                        if (isForSignatureCountZero && !inSignatureFailed)
                        {
                            postJsonString = postJsonString.Substring(0, postJsonString.Length - 1);
                            postJsonString += "]}";
                            if (Globals.ThisAddIn.ossClient.get_assign(postJsonString, ref okSignatureString, ref errMsg, Globals.ThisAddIn.UseGzipSignature, Globals.ThisAddIn.UseBase64Signature) != Define.Success)
                            {
                                uploadResult = 0;
                                throw new Exception("签名信息出错:" + postJsonString);
                            }
                            if (GetWebMessage.GetSignatureInfos(okSignatureString, ref signatureReturn) != Define.Success)
                            {
                                errMsg = "由签名字符串序列化失败" + okSignatureString;
                                uploadResult = 0;
                                throw new Exception("序列化签名信息出错:" + okSignatureString);
                            }
                            if (SignatureDictUtils.Update(signatureReturn, ref signatureQuestionDic, ref errMsg) != Define.Success)
                            {
                                errMsg = "同步序列化签名信息到字典失败" + errMsg;
                                uploadResult = 0;
                                throw new Exception("更新签名信息到字典信息出错:"+errMsg);
                            }
                        }
                        #endregion
                    }
                    else
                    {
                        #region
                        foreach (var q in signatureQuestionDic.Keys)
                        {
                            signatureQuestionDic.TryGetValue(q, out curOsses);
                            foreach (var curOss in curOsses)
                            {
                                postJsonString = postJsonString + "{" + string.Format("file_name:\"{0}\",key:\"{1}\",", curOss.FileName, curOss.OssKey) + "},";
                            }
                        }
                        // Strips the trailing comma of the last entry, then closes the array and
                        // the object.
                        postJsonString = postJsonString.Substring(0, postJsonString.Length - 1);
                        postJsonString += "]}";
                        if (Globals.ThisAddIn.ossClient.get_assign(postJsonString, ref okSignatureString, ref errMsg, Globals.ThisAddIn.UseGzipSignature, Globals.ThisAddIn.UseBase64Signature) != Define.Success)
                        {
                            uploadResult = 0;
                            throw new Exception("签名信息出错:" + postJsonString);
                        }
                        if (GetWebMessage.GetSignatureInfos(okSignatureString, ref signatureReturn) != Define.Success)
                        {
                            errMsg = "由签名字符串序列化失败" + okSignatureString;
                            uploadResult = 0;
                            throw new Exception("序列化签名信息出错:" + okSignatureString);
                        }
                        if (SignatureDictUtils.Update(signatureReturn, ref signatureQuestionDic, ref errMsg) != Define.Success)
                        {
                            errMsg = "同步序列化签名信息到字典失败" + errMsg;
                            uploadResult = 0;
                            throw new Exception("签名信息出错:" + errMsg);
                        }
                        #endregion
                    }
                    
                    // Catches failures from the batched branch, whose inner breaks only set flags.
                    if (inSignatureBufferFailed)
                    {
                        uploadResult = 0;
                        throw new Exception("签名信息出错:" + errMsg);
                    }
                    
                }
                
                // Second pass: uploads each question's files in order.
                string signaturePublic = string.Empty, signaturePublicTime=string.Empty;

                foreach (Question tr in regconizeResult.Questions)
                {
                    // When no thread-pool group and callback are given, the bar advances by 10 per
                    // question; for example, the fourth question starts at 30.
                    if(!(group!= null && cb!=null)) updateProgress(progressBar1, curQuestUploadCount * 10, 1);
                    curQuestCount = 0;
                    curQuestPath = tr.QuestionPath + tr.QuestionId + "\\";
                    var curFiles = Directory.GetFiles(curQuestPath);
                    var totalFileCount = curFiles.Length;
                    // curOsses is null for a question that isn't in the dictionary, for example
                    // when OSS is off; the signature lookup below then finds nothing.
                    signatureQuestionDic.TryGetValue(tr.QuestionId, out curOsses);
                    foreach (var filePath in curFiles)
                    {
                        // Cleared for each file so that a file without a matching entry is not
                        // sent with the previous file's signature.
                        signaturePublic = string.Empty;
                        
                        if (filePath.ToLower().EndsWith(Define.CONTENT_CONTROL_TYPE_PDF)) //防止pdf格式被上传上来
                        {
                            // A skipped PDF still increments the file counter, so the per-file
                            // fraction below counts it as done. Example: at the second file of the
                            // third question (index 2), which has 4 files, the bar shows 20 +
                            // (2/4)*10 = 25.
                            curQuestCount++;
                            continue;
                        }

                        //用户显示步骤条内部的进度条值
                        if (!(group != null && cb != null))
                            updateProgress(progressBar1, curQuestUploadCount * 10 + (int)(((float)(curQuestCount++ + 1) / (float)totalFileCount) * 10), 1);
                        curFileName = filePath.Substring(filePath.LastIndexOf("\\") + 1);
                        //文件的本地路径
                        curLocalPath = curQuestPath + curFileName;
                        //文件的远程抽象路径
                        if (filePath.ToLower().EndsWith(Define.CONTENT_CONTROL_TYPE_DOCX))
                        {
                            curRemotePath = Globals.ThisAddIn.QuesPrimitivePath;
                        }
                        if (filePath.ToLower().EndsWith(Define.CONTENT_CONTROL_TYPE_DOC))
                        {
                            curRemotePath = Globals.ThisAddIn.QuesParsedPath;
                        }
                        if (filePath.ToLower().EndsWith(Define.CONTENT_CONTROL_TYPE_PNG))
                        {
                            curRemotePath = Globals.ThisAddIn.QuestPngPath;
                        }

                        // In queued mode, the bar gets Maximum + 1 with mode 0 once for each
                        // non-PDF file instead of the percentage steps.
                        if (group != null && cb != null)
                        {
                            updateProgress(progressBar1, progressBar1.Maximum + 1, 0);
                        }
                        // Uses the same path rule as the signing pass, so the uploaded object
                        // matches the key that was signed; here the leading slash is kept.
                        curRemotePath = curRemotePath + "/" + curFileName.Substring(0, 2) + "/" + curFileName;

                        //阿里云签名填充
                        if (useAliyunUpload)
                        {
                            if (curOsses != null)
                            {
                                foreach (var curOss in curOsses)
                                {
                                    // File names are matched case-insensitively against the signed
                                    // entries of this question, and the first match wins.
                                    if (string.Compare(curFileName,curOss.FileName,true)==0)
                                    {
                                        signaturePublic = curOss.OssSignature;
                                        signaturePublicTime = curOss.SignatureTime;
                                        break;
                                    }
                                }
                            }
                        }

                        // Without resume, the first failure aborts the whole run; with it, the
                        // user is asked after each failure whether to retry.
                        if (!resumeUploadWhenFailed)
                        {
                            if (useAliyunUpload)
                            {
                                // With a group and a callback, each file becomes a work item on
                                // the thread pool and the method moves on without waiting. The UI
                                // packet carries the bar, the update delegate and the values
                                // Define.Secceed and 1 for the worker to report with.
                                if (group != null && cb != null)
                                {
                                    var curProgressBarAssemblyPacket = new UploadUiAsyncInfo()
                                    {
                                        Pb = progressBar1,
                                        UpdateProgress = updateProgress,
                                        Type = Define.Secceed,
                                        Value = 1
                                    };
                                    group.QueueWorkItem(cb, new UploadInfo()
                                    {
                                        SourceObject = curLocalPath,
                                        TargetObject = curRemotePath,
                                        Signature = signaturePublic,
                                        SignatureTime = signaturePublicTime,
                                        OssClient = ossClient,
                                        UiAsyncInfo = curProgressBarAssemblyPacket,
                                    });
                                }
                                else if (!ossClient.uploadFile(curLocalPath, curRemotePath, null, ref errMsg, signaturePublic, signaturePublicTime))
                                {
                                    // A failed direct OSS upload is logged and marks the run as
                                    // failed, and loopOuter is set so both loops stop.
                                    InfoLog.write("上传文件到阿里云出错, sourceObject: " + curLocalPath + "_targetObject: " + curRemotePath + "_errMsg: " + errMsg, true);
                                    uploadResult = 0;
                                    regconizeTaskRet = -1;
                                    loopOuter = true;
                                    break;
                                }
                            }
                            else
                            {
                                // The HTTP uploader gets the local and remote path; any result
                                // other than Define.Secceed stops the run in the same way as an
                                // OSS failure.
                                if (httpUpload.Upload_Request2(curLocalPath, curRemotePath, null) != Define.Secceed)
                                {
                                    InfoLog.write("上传文件到服务器出错, sourceObject: " + curLocalPath + "_targetObject: " + curRemotePath + "_errMsg: " + errMsg, true);
                                    uploadResult = 0;
                                    regconizeTaskRet = -1;
                                    loopOuter = true;
                                    break;
                                }
                            }
                        }
                        else
                        {
                            if (useAliyunUpload)
                            {
                                // Retries the same file until it succeeds or the user presses
                                // Cancel; OK retries at once with the same signature.
                                while (true)
                                {
                                    if (!ossClient.uploadFile(curLocalPath, curRemotePath, null, ref errMsg, signaturePublic, signaturePublicTime))
                                    {
                                        InfoLog.write("本次上传文件到阿里云出错, sourceObject: " + curLocalPath + "_targetObject: " + curRemotePath + "_errMsg: " + errMsg, true);
                                        if (MessageBox.Show("本次试题上传失败，点击\"确定\"进行继续上传，点击\"取消\"结束上传？", "试题上传提示", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                                        {
                                            InfoLog.write("取消上传文件到阿里云, sourceObject: " + curLocalPath + "_targetObject: " + curRemotePath + "_errMsg: " + errMsg, true);
                                            uploadResult = 0;
                                            loopOuter = true;
                                            regconizeTaskRet = -1;
                                            // This break leaves only the retry loop; loopOuter
                                            // then stops the file and question loops.
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                while (true)
                                {
                                    if (httpUpload.Upload_Request2(curLocalPath, curRemotePath, null) != Define.Secceed)
                                    {
                                        InfoLog.write("本次上传文件到服务器出错, sourceObject: " + curLocalPath + "_targetObject: " + curRemotePath + "_errMsg: " + errMsg, true);
                                        if (MessageBox.Show("本次试题上传失败,点击\"确定\"进行继续上传,点击\"取消\"结束上传?", "试题上传警示框", MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                                        {
                                            InfoLog.write("取消上传文件到服务器, sourceObject: " + curLocalPath + "_targetObject: " + curRemotePath + "_errMsg: " + errMsg, true);
                                            uploadResult = 0;
                                            loopOuter = true;
                                            regconizeTaskRet = -1;
                                            break;
                                        }
                                    }
                                    else break;
                                }
                            }
                        }

                        // Carries an abort out of the file loop; the next check ends the question
                        // loop as well.
                        if (loopOuter)
                            break;
                    }
                    if (loopOuter)
                        break;
                    // Counts completed questions, which sets the progress base for the next one.
                    curQuestUploadCount++;
                }
                // uploadResult becomes Define.Secceed only if no file aborted the run.
                if (!loopOuter)
                    uploadResult = Define.Secceed;
            }
            catch (Exception ex)
            {
                // Every exception ends here with its message in errMsg and a return of -1,
                // including those thrown on purpose in the signing phase.
                errMsg = ex.Message;
                regconizeTaskRet = -1;
            }
            return regconizeTaskRet;
        }
    }
    #region Class SortObject
    /// <summary>
    /// 自定义对象类，保存排序所用的数据列表结构和排序方式
    /// </summary>
    public  class SortObject
    {
        /// <summary>
        /// 构造对象
        /// </summary>
        public SortObject(Interface.Sort_Item m_sort, string type)
        {
            // Stores both arguments unchanged; null values are kept as given.
            this.sort = m_sort;
            this.sort_type = type;
        }
        /// <summary>
        /// 数据列表结构
        /// </summary>
        public Interface.Sort_Item sort { get; set; }
        /// <summary>
        /// 排序方式
        /// </summary>
        public string sort_type { get; set; }
    }
    #endregion
}
