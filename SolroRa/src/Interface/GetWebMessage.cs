/*
 * Handles the add-in's HTTP traffic with its server. Each fetcher builds a query URL from
 * RibbonMain.protocol and a host: ThisAddIn.GlobalIP, or Globals.ThisAddIn.config.GlobalIp when
 * IsSecondaryForWebmessage is set. It sends the request through WebMessage (a GET carrying the
 * shared cookie) or WebMessageEx (any method, optional form body), then turns the JSON reply into
 * a model object with DataContractJsonSerializer in a matching Manage helper. The login calls fill
 * the static Cookiemsg through ManageCookieMsg, and every WebMessage request sends it, so login
 * (or the add-in's info cookie) must come first. Failures are logged through InfoLog and become
 * null, an empty string, a code (1 missing arguments, 4 failure) or a numbered message box.
 */
namespace SolroRa.Interface
{
    using SolroRa;
    using SolroRa.AlnoTro;
    using SolroRa.Interfaces;
    using SolroRa.Model;
    using SolroRa.BraneTec.Entities;
    using SolroRa.Utillity;
    using SolroRa.Utils;
    using SolroRa.Views;
    using Newtonsoft.Json;
    using System;
    using System.Drawing;
    using System.IO;
    using System.IO.Compression;
    using System.Net;
    using System.Runtime.Serialization.Json;
    using System.Text;
    using System.Web;
    using System.Windows.Forms;

    public class GetWebMessage
    {
        /// <summary>
        /// Cookie header value shared by every request in this class. Null means no cookie has been
        /// built yet. ManageCookieMsg sets it after a login reply, WebMessage builds it lazily from
        /// the add-in's info cookie, and CleanCookie resets it to null.
        /// </summary>
        public static string Cookiemsg;

        /// <summary>
        /// Drops the cached cookie so the next WebMessage call rebuilds it from
        /// Globals.ThisAddIn.info, or the next login replaces it. It always returns true.
        /// </summary>
        public static bool CleanCookie()
        {
            Cookiemsg = null;
            InfoLog.write("获取服务器信息==>Cookie清空", true);
            return true;
        }

        /// <summary>
        /// Fetches and parses a login-style reply from a URL the caller builds in full. It returns
        /// the CookieMsg, or null when the body is empty or the request throws. In the second case,
        /// error receives the exception text. Parsing goes through ManageCookieMsg, so a good reply
        /// also updates Cookiemsg and the ThisAddIn ids.
        /// </summary>
        public static CookieMsg GetCookieMessageForAddinUtil(string url, ref string error)
        {
            string s = "";
            CookieMsg data = null;
            try
            {
                HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
                // The HTTPS check uses RibbonMain.protocol, not the scheme of the url argument.
                // The certificate callback is assigned to the process-wide ServicePointManager, so
                // it stays in force for every later request in the process. ProtocolVersion 1.0 is
                // set only on this request.
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                InfoLog.write("获取服务器信息==>创建Cookie的HttpWebRequest返回信息正确", true);
                request.Method = "GET";
                request.ContentType = "text/html;charset=UTF-8";
                // GetResponse throws WebException for a non-success HTTP status or a timeout, so
                // those cases land in the catch below with data still null.
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                InfoLog.write("获取服务器信息==>Cookie成功获取Internet的返回结果", true);
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                s = reader.ReadToEnd();
                // An empty body skips parsing entirely, leaving data null and error unchanged, so
                // the caller cannot tell this case from a reply that failed to parse.
                if (s != "")
                {
                    data = ManageCookieMsg(s);
                    // Thanks to short-circuit evaluation, the modal box appears only when parsing
                    // produced an object whose Success is the string "false". It shows the
                    // server's info text and blocks until dismissed. The object is still returned,
                    // so callers must check Success themselves.
                    if (((data != null) && (data.Success == "false")) && (MessageBox.Show(data.info, "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand) == DialogResult.OK))
                    {
                        data.Success = "false";
                    }
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
                // Only the exception text reaches the caller. The same text also goes to the log
                // above.
                error = exception.Message;
            }
            return data;
        }

        /// <summary>
        /// Sends the login request for name, password and mac as a GET on doLogin. It shares its
        /// reply handling with GetCookieMessageForAddinUtil: the returned CookieMsg is null on an
        /// empty body or an exception. A parsed reply updates Cookiemsg and ThisAddIn.person_id and
        /// identity as side effects.
        /// </summary>
        public static CookieMsg GetCookieMessage(string name, string password, string mac, ref string error)
        {
            string s = "";
            CookieMsg data = null;
            try
            {
                // The credentials and MAC travel in the query string of a GET, appended exactly as
                // passed, together with the fixed random_num and sys_type values.
                HttpWebRequest request = (HttpWebRequest) WebRequest.Create(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/login/doLogin?random_num=292181&user=" + name + "&pwd=" + password + "&sys_type=2&user_mac=" + mac);
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                InfoLog.write("获取服务器信息==>创建Cookie的HttpWebRequest返回信息正确", true);
                request.Method = "GET";
                request.ContentType = "text/html;charset=UTF-8";
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                InfoLog.write("获取服务器信息==>Cookie成功获取Internet的返回结果", true);
                Stream responseStream = response.GetResponseStream();
                StreamReader reader = new StreamReader(responseStream, Encoding.GetEncoding("utf-8"));
                s = reader.ReadToEnd();
                if (s != "")
                {
                    // ManageCookieMsg both parses and stores: on success Cookiemsg is rebuilt
                    // before this method has even inspected Success.
                    data = ManageCookieMsg(s);
                    if (((data != null) && (data.Success == "false")) && (MessageBox.Show(data.info, "提示", MessageBoxButtons.OK, MessageBoxIcon.Hand) == DialogResult.OK))
                    {
                        data.Success = "false";
                    }
                    if (reader != null)
                    {
                        reader.Close();
                    }
                    if (responseStream != null)
                    {
                        responseStream.Close();
                    }
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
                error = exception.Message;
            }
            return data;
        }

        /// <summary>
        /// Deserializes a login reply into CookieMsg and, when it names a person, rebuilds the
        /// shared Cookiemsg header from its fields. Then it copies Person_id and Identity into
        /// ThisAddIn. It is public, so other code can refresh the cookie from JSON it already
        /// holds.
        /// </summary>
        public static CookieMsg ManageCookieMsg(string json)
        {
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(CookieMsg));
            // The JSON is first written into a MemoryStream because
            // DataContractJsonSerializer.ReadObject reads from a stream. StreamWriter's default
            // encoding is UTF-8, which the serializer accepts.
            StreamWriter writer = new StreamWriter(stream);
            CookieMsg msg = null;
            try
            {
                writer.Write(json);
                // Flush pushes the buffered characters into the MemoryStream, and the rewind lets
                // ReadObject start at the first byte. Without the rewind it would start at the
                // end, where writing left the position, and find no data.
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                msg = (CookieMsg) obj2;
                InfoLog.write("获取服务器信息==>将Cookie信息封装成功", true);
                StringBuilder builder = new StringBuilder();
                // A reply without Person_name leaves Cookiemsg untouched, so the previous cookie
                // (if any) stays in use. The ThisAddIn ids below are still overwritten.
                if (!string.IsNullOrEmpty(msg.Person_name))
                {
                    // Percent-encodes every UTF-8 byte of the name with lowercase hex. For
                    // example, "Li" gives the bytes 0x4C 0x69 and becomes "%4c%69". Bytes are
                    // appended one by one, so a multi-byte character yields one escape per byte.
                    byte[] bytes = Encoding.UTF8.GetBytes(msg.Person_name);
                    for (int i = 0; i < bytes.Length; i++)
                    {
                        builder.Append("%" + Convert.ToString(bytes[i], 0x10));
                    }
                    // A missing or blank platform name is replaced by the fixed value "PCH" before
                    // it is written into the cookie.
                    if ((msg.Plat_name == null) || msg.Plat_name.Trim().Equals(""))
                    {
                        msg.Plat_name = "PCH";
                    }
                    // The header uses semicolon-separated name=value pairs. For example, ids 1 and
                    // 2, token t, person "Li" and q token q give
                    // "person_id=1;identity_id=2;token=t;person_name=%4c%69;q_access_token=q;plat_name=PCH".
                    Cookiemsg = "person_id=" + msg.Person_id + ";identity_id=" + msg.Identity + ";token=" + msg.Token + ";person_name=" + builder.ToString() + ";q_access_token=" + msg.Q_access_token + ";plat_name=" + msg.Plat_name;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
                // On any exception, the return skips the ThisAddIn updates below. The result is
                // null if ReadObject or the cast failed, or the parsed object if a later step
                // threw.
                return msg;
            }
            // These add-in wide ids are written on every successful parse, whether or not the
            // cookie was rebuilt.
            ThisAddIn.person_id = msg.Person_id;
            ThisAddIn.identity = msg.Identity;
            return msg;
        }

        /// <summary>
        /// Performs a GET with the shared cookie and returns the decoded body. On any exception it
        /// returns "" and puts the exception text into msg; on success msg is left as passed in.
        /// The timeout is in milliseconds; the default 0x2710 is 10000, ten seconds, and every
        /// fetcher below passes that same value.
        /// </summary>
        public static string WebMessage(string url, ref string msg, int outtimer = 0x2710)
        {
            // Lazy cookie: if no login has filled Cookiemsg yet, the add-in's info cookie is used.
            // This fallback holds only person_id, identity_id, token and person_name, without the
            // q_access_token and plat_name pairs that ManageCookieMsg adds.
            if ((Cookiemsg == null) && (Globals.ThisAddIn.info != null))
            {
                SolroRa.BraneTec.Entities.Cookie cookie = Globals.ThisAddIn.info.cookie;
                Cookiemsg = "person_id=" + cookie.person_id + ";identity_id=" + cookie.identity_id + ";token=" + cookie.token + ";person_name=" + cookie.person_name;
            }
            string s = "";
            try
            {
                HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                request.Method = "GET";
                request.Accept = "application/json, text/javascript, */*; q=0.01";
                request.ContentType = "application/json;charset=utf-8";
                // A null Proxy makes HttpWebRequest connect directly instead of going through the
                // system proxy settings.
                request.Proxy = null;
                // Compressed replies are requested here; the check after GetResponse unwraps them.
                request.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate,sdch");
                // HttpWebRequest.Timeout bounds the wait for GetResponse; reading the body
                // afterwards is governed by ReadWriteTimeout, which is not changed here.
                request.Timeout = outtimer;
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
                request.KeepAlive = true;
                request.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
                request.Headers.Add("Cookie", Cookiemsg);
                byte[] buffer;
                StringBuilder builder = new StringBuilder();
                // The builder is never filled, so the buffer is empty and ContentLength is set to
                // 0; this GET never writes a body.
                buffer = Encoding.UTF8.GetBytes(builder.ToString());
                request.ContentLength = buffer.Length;
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                InfoLog.write("获取服务器信息==>成功获取Internet的返回结果", true);
                Stream stream = response.GetResponseStream();
                // Only a Content-Encoding containing "gzip" is unwrapped with GZipStream. Any
                // other reply is read from the raw response stream as UTF-8.
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }
                StreamReader reader = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                s = reader.ReadToEnd();
                InfoLog.write("获取服务器信息==>读取服务器返回信息成功", true);
                reader.Close();
                stream.Close();
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + url + exception.Message, true);
                msg = "获取服务器信息错误：" + exception.Message;
                // The body is forced back to "" on failure, so callers can treat an empty result
                // as the failure signal and read the reason from msg.
                s = "";
            }
            return s;
        }

        /// <summary>
        /// General request helper: any method, an explicit cookie string, an optional body and a
        /// choice of encoding. It returns 0 on success with the body in retJson, or 4 on any
        /// exception with retJson emptied and errMsg set. Unlike WebMessage, it does not build
        /// Cookiemsg lazily: callers pass the cookie themselves, and a null or empty one simply
        /// omits the header.
        /// </summary>
        public static int WebMessageEx(string url, string cookieInfo, ref string retJson, ref string errMsg, string method = "GET", string content = "", bool gzipCompress = false, int nTimeOut = 0x2710, string encoding = "utf-8", string paramName = "param_json")
        {
            int num = 0;
            try
            {
                HttpWebRequest request = (HttpWebRequest) WebRequest.Create(url);
                if (RibbonMain.protocol.ToLower().StartsWith("https", StringComparison.OrdinalIgnoreCase))
                {
                    ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(RibbonMain.CheckValidationResult);
                    request.ProtocolVersion = HttpVersion.Version10;
                }
                request.Method = method;
                request.Accept = "application/json, text/javascript, */*; q=0.01";
                request.ContentType = "application/x-www-form-urlencoded; ";
                // The encoding name is uppercased and appended directly to the fixed media type.
                // The default "utf-8" yields "application/x-www-form-urlencoded; UTF-8".
                if (!string.IsNullOrEmpty(encoding))
                {
                    request.ContentType = request.ContentType + encoding.ToUpper();
                }
                request.Proxy = null;
                // With gzipCompress, the request announces a gzip Content-Encoding. The body built
                // below is gzip-compressed through ZipUtils to match.
                if (gzipCompress)
                {
                    request.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }
                request.Timeout = nTimeOut;
                request.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
                request.KeepAlive = true;
                request.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
                if (!string.IsNullOrEmpty(cookieInfo))
                {
                    request.Headers.Add("Cookie", cookieInfo);
                }
                InfoLog.write("WebMessageEx=>获取服务器信息==>Http头拼装成功", true);
                byte[] bytes = null;
                new StringBuilder();
                // A body is written only when content is non-empty, so a GET with empty content,
                // as GetPersonXDKM sends, has no body. The content is sent exactly as given, so
                // form text must arrive already encoded.
                if (!string.IsNullOrEmpty(content))
                {
                    if (gzipCompress)
                    {
                        // A non-empty paramName wraps the content as one form field: paramName
                        // "param_json" and content {"a":1} send param_json={"a":1}. Every caller
                        // in this class passes "", so the content itself is the whole form body.
                        if (string.IsNullOrEmpty(paramName))
                        {
                            bytes = ZipUtils.GZipCompressString2(content);
                        }
                        else
                        {
                            bytes = ZipUtils.GZipCompressString2(paramName + "=" + content);
                        }
                    }
                    else if (string.IsNullOrEmpty(paramName))
                    {
                        bytes = Encoding.UTF8.GetBytes(content);
                    }
                    else
                    {
                        bytes = Encoding.UTF8.GetBytes(paramName + "=" + content);
                    }
                    // HttpWebRequest requires ContentLength to be set before GetRequestStream is
                    // called and the bytes are written.
                    request.ContentLength = bytes.Length;
                    Stream requestStream = request.GetRequestStream();
                    requestStream.Write(bytes, 0, bytes.Length);
                }
                HttpWebResponse response = (HttpWebResponse) request.GetResponse();
                InfoLog.write("获取服务器信息==>成功获取Internet的返回结果", true);
                Stream stream = response.GetResponseStream();
                if (response.ContentEncoding.ToLower().Contains("gzip"))
                {
                    InfoLog.write("获取服务器信息==>信息为gzip压缩格式", true);
                    stream = new GZipStream(stream, CompressionMode.Decompress);
                }
                if (stream == null)
                {
                    throw new Exception("读取流失败！" + url);
                }
                // The reply is decoded with the same encoding name that was appended to the
                // Content-Type header.
                StreamReader reader = new StreamReader(stream, Encoding.GetEncoding(encoding));
                InfoLog.write("获取服务器信息==>设置StreamReader编码格式为utf-8", true);
                retJson = reader.ReadToEnd();
                InfoLog.write("获取服务器信息==>读取StreamReader信息结束", true);
                reader.Close();
                stream.Close();
            }
            catch (Exception exception)
            {
                // 4 is this class's general failure code. SecondaryUpdate* and GetSignatureInfos
                // return the same value for their failures.
                num = 4;
                retJson = string.Empty;
                errMsg = exception.Message;
                InfoLog.write(url, true);
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return num;
        }

        /// <summary>
        /// Loads the current user's avatar. It asks getAvatar for the file id, then reuses a cached
        /// copy under ThisAddIn.SaveFilePath if one exists and is at least 80 pixels wide.
        /// Otherwise it downloads a thumbnail into the cache and reads it. It returns null when no
        /// avatar is set, the id is unusable, the download does not report success or anything
        /// throws.
        /// </summary>
        public static Image UserImage()
        {
            UserImageModel model;
            Image image = null;
            string msg = "";
            try
            {
                // The request is keyed on the person and identity ids from CloudLoginForm.cookie,
                // so a login must have happened before this is called.
                string s = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/space/common/getAvatar?person_id=" + CloudLoginForm.cookie.Person_id + "&identity_id=" + CloudLoginForm.cookie.Identity, ref msg, 0x2710);
                if (!string.IsNullOrEmpty(s))
                {
                    InfoLog.write("获取服务器信息,获取getAvatar接口成功" + s, true);
                    model = MappingUserImage(s);
                    Stream stream;
                    // A false Success leaves image null and falls through to the final return
                    // without any message box.
                    if (model.Success)
                    {
                        InfoLog.write("头像获取数据接口getAvatar返回成功标识为TRUE", true);
                        if (model.Avatar_file_id.Trim().Equals(""))
                        {
                            InfoLog.write("没有设置头像，接口没有返回Avatar_file_id的信息。", true);
                            return null;
                        }
                        // The id is later joined to SaveFilePath as a file name. Rejecting invalid
                        // file-name characters and the names "." and ".." keeps that path naming a
                        // file directly inside the cache folder.
                        if (!IsPlainFileName(model.Avatar_file_id))
                        {
                            InfoLog.write("头像Avatar_file_id不是有效的文件名：" + model.Avatar_file_id, true);
                            return null;
                        }
                        string str3 = model.Avatar_file_id.Substring(0, 2);
                        string str4 = model.Avatar_file_id.Split(new char[] { '.' })[1].ToString();
                        string strUrl = "";
                        // The thumbnail host depends on the isCloudUpload setting, compared
                        // case-insensitively with "true": a material path from DSUtillity, or the
                        // add-in server's thumb/Material folder.
                        if (ThisAddIn.isCloudUpload.ToLower().Equals("true"))
                        {
                            strUrl = DSUtillity.GetServiceMaterialPath() + str3 + "/" + model.Avatar_file_id + "@85w_85h_100Q_1x." + str4;
                            InfoLog.write("云版下载头像路径： " + strUrl, true);
                        }
                        else
                        {
                            strUrl = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/html/thumb/Material/" + str3 + "/" + model.Avatar_file_id + "@85w_85h_100Q_1x." + str4;
                            InfoLog.write("局域版下载头像路径： " + strUrl, true);
                        }
                        // A cached image narrower than 80 pixels is marked for download again. If
                        // the cached file cannot be opened as an image, the empty catch leaves the
                        // flag false and the cached file is still chosen below.
                        bool flag = false;
                        if (File.Exists(ThisAddIn.SaveFilePath + @"\" + model.Avatar_file_id))
                        {
                            try
                            {
                                using (Image image2 = Image.FromFile(ThisAddIn.SaveFilePath + @"\" + model.Avatar_file_id))
                                {
                                    if (image2.Width < 80)
                                    {
                                        flag = true;
                                    }
                                }
                            }
                            catch
                            {
                            }
                        }
                        if (File.Exists(ThisAddIn.SaveFilePath + @"\" + model.Avatar_file_id) && !flag)
                        {
                            InfoLog.write("缓存当中有此头像文件，直接使用。", true);
                            // The cached file is opened with FileShare.ReadWrite, so other
                            // processes holding it for reading or writing do not block this read.
                            stream = new FileStream(ThisAddIn.SaveFilePath + @"\" + model.Avatar_file_id, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            image = new Bitmap(stream);
                            stream.Close();
                            stream.Dispose();
                            return image;
                        }
                        // ElmeRia.DownloadFile writes to the same cache path, replacing a small
                        // cached copy. Its string result is checked for "true" in any letter case.
                        string str5 = ElmeRia.DownloadFile(strUrl, ThisAddIn.SaveFilePath + @"\" + model.Avatar_file_id);
                        if (str5.ToLower().Equals("true"))
                        {
                            try
                            {
                                // A second copy named after the login name is written with
                                // overwrite enabled. A copy failure is only logged and does not
                                // stop the avatar from being returned.
                                File.Copy(ThisAddIn.SaveFilePath + @"\" + model.Avatar_file_id, ThisAddIn.SaveFilePath + @"\" + CloudLoginForm.s_login_name + ".jpg", true);
                            }
                            catch (Exception exception)
                            {
                                InfoLog.write("拷贝头像异常:" + exception.Message, true);
                            }
                            InfoLog.write("下载头像成功，使用IMAGE对象读取头像。", true);
                            stream = new FileStream(ThisAddIn.SaveFilePath + @"\" + model.Avatar_file_id, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                            image = new Bitmap(stream);
                            stream.Close();
                            stream.Dispose();
                            InfoLog.write("IMAGE对象读取文件成功，准备返回。", true);
                            return image;
                        }
                    }
                }
                else
                {
                    InfoLog.write("获取服务器信息==>获取学段信息为空", true);
                }
            }
            catch (Exception exception2)
            {
                InfoLog.write("getAvatar接口异常：" + exception2.Message, true);
            }
            // Reached when Success is false, the body is empty, the download did not report "true"
            // or an exception was caught. In all these cases image is still null.
            return image;
        }

        /// <summary>
        /// True only for a non-empty name with no character from Path.GetInvalidFileNameChars and
        /// that is not "." or "..". Path separators are among the invalid characters, so "a\b.jpg"
        /// is rejected.
        /// </summary>
        private static bool IsPlainFileName(string name)
        {
            return !string.IsNullOrEmpty(name) && (name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0) && (name != ".") && (name != "..");
        }

        /// <summary>
        /// Parses the getAvatar reply into UserImageModel. It returns null for empty input or when
        /// deserialization throws, which is logged.
        /// </summary>
        private static UserImageModel MappingUserImage(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(UserImageModel));
            StreamWriter writer = new StreamWriter(stream);
            UserImageModel model = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装学段科目", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                model = (UserImageModel) obj2;
                InfoLog.write("获取服务器信息==>学段科目封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return model;
        }

        /// <summary>
        /// Calls getStageSubject on the main host. It returns null when the reply is empty,
        /// otherwise whatever ManageXD produces, which is null if the JSON does not fit XDKM_list.
        /// </summary>
        public static XDKM_list XD()
        {
            XDKM_list list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getStageSubject?random_num=302723", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取学段信息成功", true);
                list = ManageXD(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>获取学段信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes a getStageSubject reply using the write-flush-rewind pattern of
        /// ManageCookieMsg. Empty input and parse errors both give null; parse errors are logged.
        /// Members absent from the JSON keep their default values.
        /// </summary>
        private static XDKM_list ManageXD(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(XDKM_list));
            StreamWriter writer = new StreamWriter(stream);
            XDKM_list list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装学段科目", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (XDKM_list) obj2;
                InfoLog.write("获取服务器信息==>学段科目封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls getPersonXdkm, or the caller's full url when one is given. Without a url, the host
        /// is config.GlobalIp when IsSecondaryForWebmessage is set and ThisAddIn.GlobalIP
        /// otherwise; with a url, that flag has no effect. The result is the parsed list, or null
        /// for an empty reply or an exception.
        /// </summary>
        public static LastLogin_list LL(string url = "")
        {
            LastLogin_list list = null;
            string msg = "";
            string json = string.Empty;
            if (Globals.ThisAddIn.IsSecondaryForWebmessage)
            {
                if (!string.IsNullOrEmpty(url))
                {
                    json = WebMessage(url, ref msg, 0x2710);
                }
                else
                {
                    json = WebMessage(RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/resource/getPersonXdkm?random_num=292181", ref msg, 0x2710);
                }
            }
            else if (!string.IsNullOrEmpty(url))
            {
                json = WebMessage(url, ref msg, 0x2710);
            }
            else
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getPersonXdkm?random_num=292181", ref msg, 0x2710);
            }
            try
            {
                // The parsed list is returned even when its success field is "false", and success
                // is compared as exact strings. Callers must check success themselves; a value
                // other than "true" or "false" is not logged.
                if (!string.IsNullOrEmpty(json))
                {
                    list = ManageLL(json);
                    if (list != null)
                    {
                        if (list.success == "true")
                        {
                            InfoLog.write("获取服务器信息==>获取上次登录信息成功", true);
                        }
                        else if (list.success == "false")
                        {
                            InfoLog.write("获取服务器信息==>获取上次登录信息失败", true);
                        }
                    }
                    return list;
                }
                InfoLog.write("获取服务器信息==>**获取上次登录信息为空", true);
                return null;
            }
            catch (Exception exception)
            {
                InfoLog.write(exception.Message, true);
                return null;
            }
        }

        /// <summary>
        /// Deserializes a getPersonXdkm reply into LastLogin_list. It returns null for empty input
        /// or a parse error, which is logged.
        /// </summary>
        private static LastLogin_list ManageLL(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(LastLogin_list));
            StreamWriter writer = new StreamWriter(stream);
            LastLogin_list list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装上次登录信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (LastLogin_list) obj2;
                InfoLog.write("获取服务器信息==>上次登录信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls getQuestionType for one stage and subject, passing both ids as given. It returns
        /// null when the reply is empty.
        /// </summary>
        public static QusetionType_list QT(string stage_id, string subject_id)
        {
            QusetionType_list list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/question/getQuestionType?random_num=" + "302723" + "&stage_id=" + stage_id + "&subject_id=" + subject_id, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取题型信息成功", true);
                list = ManageQT(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取题型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes a getQuestionType reply into QusetionType_list. Empty input and parse
        /// failures give null.
        /// </summary>
        private static QusetionType_list ManageQT(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(QusetionType_list));
            StreamWriter writer = new StreamWriter(stream);
            QusetionType_list list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装题型信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (QusetionType_list) obj2;
                InfoLog.write("获取服务器信息==>题型信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls resupload/getResShareRange on the main host and parses the reply into Share_list.
        /// ShareRange below calls a different path, uploadres, and returns a different type.
        /// </summary>
        public static Share_list Share()
        {
            Share_list list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resupload/getResShareRange?random_num=1232412", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取可共享范围信息成功", true);
                list = ManageShare(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取可共享范围信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes the resupload share-range reply into Share_list. It returns null for empty
        /// input or a parse error.
        /// </summary>
        private static Share_list ManageShare(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Share_list));
            StreamWriter writer = new StreamWriter(stream);
            Share_list list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装可共享范围信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Share_list) obj2;
                InfoLog.write("获取服务器信息==>可共享范围信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Fetches the share range from uploadres/getResShareRange into ResShareRange. It accepts a
        /// GlobalIP that already carries the protocol or a trailing slash. Every failure yields
        /// null: an empty reply simply skips parsing, and an exception is logged.
        /// </summary>
        public static ResShareRange ShareRange()
        {
            ResShareRange range = null;
            string json = string.Empty;
            string msg = string.Empty;
            try
            {
                // URL assembly example: GlobalIP "srv" gives protocol + "srv" + "/" +
                // "evredor_yy/...". GlobalIP protocol + "srv/" is used unchanged, with no second
                // protocol and no doubled slash.
                json = WebMessage((ThisAddIn.GlobalIP.StartsWith(RibbonMain.protocol) ? ThisAddIn.GlobalIP : RibbonMain.protocol + ThisAddIn.GlobalIP) + (ThisAddIn.GlobalIP.EndsWith("/") ? "" : "/") + "evredor_yy/ypt/uploadres/getResShareRange?random_num=1232412", ref msg, 0x2710);
                if (!string.IsNullOrEmpty(json))
                {
                    range = ManageShareRange(json);
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("可共享范围获取出错, 错误信息如下: " + exception.Message, true);
            }
            return range;
        }

        /// <summary>
        /// The same deserialization as the other Manage helpers. Here the writer and stream are
        /// closed in finally, on both the success and the failure path.
        /// </summary>
        private static ResShareRange ManageShareRange(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = null;
            DataContractJsonSerializer serializer = null;
            StreamWriter writer = null;
            ResShareRange range = null;
            try
            {
                stream = new MemoryStream();
                serializer = new DataContractJsonSerializer(typeof(ResShareRange));
                writer = new StreamWriter(stream);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                range = (ResShareRange) obj2;
            }
            catch (Exception exception)
            {
                InfoLog.write("序列化可共享范围对象出错, 信息如下: " + exception.Message, true);
            }
            finally
            {
                if (writer != null)
                {
                    writer.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
            }
            return range;
        }

        /// <summary>
        /// Calls getAllScheme with plat_id=5, version_id=1 and zj_zs=3 fixed in the URL, always on
        /// the main host. It returns null when the reply is empty and otherwise defers to ManageBB.
        /// </summary>
        public static BB_List KMTang(string subject_id, string type_id, string zj_zs)
        {
            BB_List list = null;
            InfoLog.write("获取服务器信息==>开始获取科目ID为“" + subject_id + "”版本ID为“题库”，版本信息为“章节目录”的学科版本信息", true);
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getAllScheme?subject_id=" + subject_id + "&type_id=" + type_id + "&plat_id=5&version_id=1&zj_zs=3", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取科目ID为“" + subject_id + "的版本信息成功", true);
                list = ManageBB(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>获取科目ID为“" + subject_id + "的版本信息为空", true);
            return null;
        }

        /// <summary>
        /// Calls the same getAllScheme endpoint as KMTang but with plat_id=1. It switches to
        /// config.GlobalIp when IsSecondaryForWebmessage is set.
        /// </summary>
        public static BB_List KM(string subject_id, string type_id, string zj_zs)
        {
            BB_List list = null;
            InfoLog.write("获取服务器信息==>开始获取科目ID为“" + subject_id + "”版本ID为“题库”，版本信息为“章节目录”的学科版本信息", true);
            string msg = "";
            string json = string.Empty;
            if (Globals.ThisAddIn.IsSecondaryForWebmessage)
            {
                json = WebMessage(RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/resource/getAllScheme?subject_id=" + subject_id + "&type_id=" + type_id + "&plat_id=1&version_id=1&zj_zs=3", ref msg, 0x2710);
            }
            else
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getAllScheme?subject_id=" + subject_id + "&type_id=" + type_id + "&plat_id=1&version_id=1&zj_zs=3", ref msg, 0x2710);
            }
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取科目ID为“" + subject_id + "的版本信息成功", true);
                list = ManageBB(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>获取科目ID为“" + subject_id + "的版本信息为空", true);
            return null;
        }

        /// <summary>
        /// Shared by KMTang and KM to deserialize getAllScheme replies into BB_List. It returns
        /// null for empty input or a parse failure.
        /// </summary>
        private static BB_List ManageBB(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(BB_List));
            StreamWriter writer = new StreamWriter(stream);
            BB_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装学科版本信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (BB_List) obj2;
                InfoLog.write("获取服务器信息==>学科版本封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Fetches one level of the structure tree for a scheme. The host follows
        /// IsSecondaryForWebmessage, and the optional id selects a child node. The reply is wrapped
        /// into an object with a tree_list member before parsing, because Tree_List expects that
        /// shape.
        /// </summary>
        public static Tree_List TreeMsg(string scheme_id, string id = null)
        {
            Tree_List list = null;
            string json = string.Empty;
            string msg = "";
            if (Globals.ThisAddIn.IsSecondaryForWebmessage)
            {
                if (string.IsNullOrEmpty(id))
                {
                    json = WebMessage(RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/resource/getStructureAsyncInfo?random_num=1524432&scheme_id=" + scheme_id, ref msg, 0x2710);
                }
                else
                {
                    json = WebMessage(RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/resource/getStructureAsyncInfo?random_num=1524432&id=" + id + "&scheme_id=" + scheme_id, ref msg, 0x2710);
                }
            }
            else if (string.IsNullOrEmpty(id))
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getStructureAsyncInfo?random_num=1524432&scheme_id=" + scheme_id, ref msg, 0x2710);
            }
            else
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getStructureAsyncInfo?random_num=1524432&id=" + id + "&scheme_id=" + scheme_id, ref msg, 0x2710);
            }
            // Only null skips the wrapping, and WebMessage returns "" rather than null on failure.
            // A failed request therefore becomes "{\"tree_list\":[]}" and is parsed rather than
            // returning null.
            if (json != null)
            {
                // Any '[' in the reply makes it count as an array. [{"id":1}] becomes
                // {"tree_list":[{"id":1}]}, while a single object {"id":1} is put inside brackets
                // first and gives the same result.
                if (json.IndexOf("[") >= 0)
                {
                    json = "{\"tree_list\":" + json + "}";
                }
                else
                {
                    json = "{\"tree_list\":[" + json + "]}";
                }
                InfoLog.write("获取服务器信息==>获取版本ID为" + scheme_id + "的树信息成功", true);
                list = ManageTree(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取版本ID为" + scheme_id + "的树信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes the wrapped tree JSON into Tree_List for TreeMsg and Tool_TreeMsg. It
        /// returns null for empty input or a parse failure.
        /// </summary>
        private static Tree_List ManageTree(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tree_List));
            StreamWriter writer = new StreamWriter(stream);
            Tree_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装树信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Tree_List) obj2;
                InfoLog.write("获取服务器信息==>树信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls getMediaType on the main host without parameters. It returns null when the reply
        /// is empty.
        /// </summary>
        public static MTLX_List MTLX()
        {
            MTLX_List list = null;
            InfoLog.write("获取服务器信息==>开始获取媒体类型信息", true);
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/media/getMediaType", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取媒体类型信息成功", true);
                list = ManageMTLX(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>获取媒体类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes media-type JSON into MTLX_List. Both MTLX and Tool_MTLX use it. It returns
        /// null for empty input or a parse failure.
        /// </summary>
        private static MTLX_List ManageMTLX(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(MTLX_List));
            StreamWriter writer = new StreamWriter(stream);
            MTLX_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装媒体类型信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (MTLX_List) obj2;
                InfoLog.write("获取服务器信息==>完成封装媒体类型信息", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls getPersonXdkm through WebMessageEx as a GET with the shared cookie, appending the
        /// caller's query text. It returns two trimmed list entries joined together, or "" when the
        /// request, the parse or the Success check fails. errorMsg carries the reason from
        /// WebMessageEx or SerializeUtils.
        /// </summary>
        public static string GetPersonXDKM(string content, ref string errorMsg)
        {
            string strXdkm = "";
            InfoLog.write("获取服务器信息==>CRM获取所有科目的配置信息,获取学科id集合" + content + "的配置信息", true);
            string retJson = "";
            PersonXdkmList list = null;
            object obj2 = null;
            string url = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getPersonXdkm?random_num=1277035";
            try
            {
                if (!string.IsNullOrEmpty(content))
                {
                    // The extra query text is joined with "&" unless it already starts with one.
                    // "a=1" and "&a=1" both end up as "...random_num=1277035&a=1".
                    url = url + (content.StartsWith("&") ? "" : "&") + content;
                }
                // Both helpers report success as 0. Short-circuiting skips deserialization when
                // the request failed, so errorMsg then holds the request error.
                if ((WebMessageEx(url, Cookiemsg, ref retJson, ref errorMsg, "GET", "", false, 0x2710, "utf-8", "") == 0) && (SerializeUtils.Serialize(retJson, typeof(PersonXdkmList), ref obj2, ref errorMsg) == 0))
                {
                    list = (PersonXdkmList) obj2;
                    if (((list != null) && list.Success) && (list.Xdkm_list.Count > 0))
                    {
                        // The result joins the trimmed text of the entries at index 2 and 3. If
                        // anything here throws, the catch below logs it and "" is returned.
                        strXdkm = list.Xdkm_list[2].ToString().Trim() + list.Xdkm_list[3].ToString().Trim();
                    }
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>CRM获取所有科目的配置信息异常" + exception.Message, true);
            }
            return strXdkm;
        }

        /// <summary>
        /// POSTs the caller's form text plus platform_id=5 to getOfficeProductSchemeInfo and
        /// deserializes the reply into XKConfigInfoList. It returns null on any failure, with
        /// errorMsg set by whichever helper failed.
        /// </summary>
        public static XKConfigInfoList CrmXKConfigInfor(string content, ref string errorMsg)
        {
            XKConfigInfoList list = null;
            InfoLog.write("获取服务器信息==>CRM获取所有科目的配置信息,获取学科id集合" + content + "的配置信息", true);
            // The suffix is appended without checking the caller's text: "ids=1,2" becomes
            // "ids=1,2&platform_id=5". An empty content gives "&platform_id=5".
            content = content + "&platform_id=5";
            string retJson = "";
            object obj2 = null;
            string url = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/office/getOfficeProductSchemeInfo";
            try
            {
                // Cookiemsg is passed as it stands, without WebMessage's lazy fallback. When it is
                // still null, WebMessageEx sends no Cookie header.
                if ((WebMessageEx(url, Cookiemsg, ref retJson, ref errorMsg, "POST", content, false, 0x2710, "utf-8", "") == 0) && (SerializeUtils.Serialize(retJson, typeof(XKConfigInfoList), ref obj2, ref errorMsg) == 0))
                {
                    list = (XKConfigInfoList) obj2;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>CRM获取所有科目的配置信息异常" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls get_apptype for one scheme. The host follows IsSecondaryForWebmessage, and an
        /// empty reply gives null.
        /// </summary>
        public static UsingType_List UsType(string scheme_id)
        {
            UsingType_List list = null;
            InfoLog.write("获取服务器信息==>开始获取版本ID为" + scheme_id + "的应用类型信息", true);
            string msg = "";
            string json = string.Empty;
            if (Globals.ThisAddIn.IsSecondaryForWebmessage)
            {
                json = WebMessage(RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/apptype/get_apptype?scheme_id=" + scheme_id, ref msg, 0x2710);
            }
            else
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/apptype/get_apptype?scheme_id=" + scheme_id, ref msg, 0x2710);
            }
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取版本ID为" + scheme_id + "的媒体类型信息成功", true);
                list = ManageUsType(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>获取版本ID为" + scheme_id + "的媒体类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes get_apptype JSON into UsingType_List. It returns null for empty input or a
        /// parse failure.
        /// </summary>
        private static UsingType_List ManageUsType(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(UsingType_List));
            StreamWriter writer = new StreamWriter(stream);
            UsingType_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装媒体类型信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (UsingType_List) obj2;
                InfoLog.write("获取服务器信息==>完成封装媒体类型信息", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls getGroupList on the main host with no parameters. It returns null when the reply
        /// is empty.
        /// </summary>
        public static Group_list Group()
        {
            Group_list list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getGroupList?random_num=527109", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取组信息成功", true);
                list = ManageGroup(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>获取组信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes getGroupList JSON into Group_list. Parse errors are logged and give null.
        /// </summary>
        private static Group_list ManageGroup(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Group_list));
            StreamWriter writer = new StreamWriter(stream);
            Group_list list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装组信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Group_list) obj2;
                InfoLog.write("获取服务器信息==>封装组信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls teacher/classList for the given person id. It returns null when the reply is
        /// empty, otherwise the result of ManageTeachClass.
        /// </summary>
        public static TestClass_List TeachClass(string currentPersonID)
        {
            TestClass_List list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/teacher/classList?random_num=1232412&currentPersonID=" + currentPersonID, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获当前教师的任课计划班级信息成功", true);
                list = ManageTeachClass(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>获当前教师的任课计划班级信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes classList JSON into TestClass_List. It returns null for empty input or a
        /// parse failure.
        /// </summary>
        private static TestClass_List ManageTeachClass(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(TestClass_List));
            StreamWriter writer = new StreamWriter(stream);
            TestClass_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装组信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (TestClass_List) obj2;
                InfoLog.write("获取服务器信息==>封装组信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls getALLTopicListByTeacherID for the given person id. An empty reply gives null.
        /// </summary>
        public static Topic_List TeachTopic(string currentPersonID)
        {
            Topic_List list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/topic/getALLTopicListByTeacherID?currentPersonID=" + currentPersonID + "&random_num=421546", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取获取当前教师的主题列表信息成功", true);
                list = ManageTeachTopic(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>获取获取当前教师的主题列表信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes the topic list into Topic_List. Empty input or a parse failure gives null.
        /// </summary>
        private static Topic_List ManageTeachTopic(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Topic_List));
            StreamWriter writer = new StreamWriter(stream);
            Topic_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装获取当前教师的主题列表信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Topic_List) obj2;
                InfoLog.write("获取服务器信息错误==>封装获取当前教师的主题列表信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Pages through getResourceList on the main host, with every filter passed as a raw query
        /// value. Unlike the fetchers above, an empty reply shows message box GWM002 with
        /// WebMessage's error text before returning null. A non-empty msg shows GWM001.
        /// </summary>
        public static ZY_List ZYlist(string res_type, string view, string rtype, string keyword, string nid, string is_root, string cnode, string sort_type, string sort_num, string pagesize, string pagenumber, string scheme_id, string app_type_id)
        {
            ZY_List list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getResourceList?res_type=" + res_type + "&view=" + view + "&rtype=" + rtype + "&keyword=" + keyword + "&nid=" + nid + "&is_root=" + is_root + "&cnode=" + cnode + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&pageSize=" + pagesize + "&pageNumber=" + pagenumber + "&scheme_id=" + scheme_id + "&app_type_id=" + app_type_id, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                // WebMessage writes msg only when it also returns "", so callers that start with
                // an empty msg see a non-empty msg here only if it was non-empty before the call.
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM001:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取资源信息成功", true);
                list = ManageZY(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show("错误代码GWM002:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes getResourceList JSON into ZY_List. It returns null for empty input or a
        /// parse failure.
        /// </summary>
        private static ZY_List ManageZY(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ZY_List));
            StreamWriter writer = new StreamWriter(stream);
            ZY_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (ZY_List) obj2;
                InfoLog.write("获取服务器信息==>封装资源信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Pages through personal/getResourceMyList. The keyword parameter is left out of the URL
        /// only when it equals "". A null keyword takes the first branch and is concatenated as an
        /// empty value, giving "&amp;keyword=&amp;". Error codes GWM003 and GWM004 follow the same
        /// pattern as ZYlist.
        /// </summary>
        public static MyZY_List MyZYlist(string res_type, string bType, string rtype, string keyword, string nid, string is_root, string cnode, string sort_type, string sort_num, string pagesize, string pagenumber, string scheme_id, string app_type_id)
        {
            MyZY_List list = null;
            string json = null;
            string msg = "";
            if (keyword != "")
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/personal/getResourceMyList?res_type=" + res_type + "&bType=" + bType + "&rtype=" + rtype + "&keyword=" + keyword + "&nid=" + nid + "&is_root=" + is_root + "&cnode=" + cnode + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&pageSize=" + pagesize + "&pageNumber=" + pagenumber + "&random_num=770272&scheme_id=" + scheme_id + "&app_type_id=" + app_type_id, ref msg, 0x2710);
            }
            else
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/personal/getResourceMyList?res_type=" + res_type + "&bType=" + bType + "&rtype=" + rtype + "&nid=" + nid + "&is_root=" + is_root + "&cnode=" + cnode + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&pageSize=" + pagesize + "&pageNumber=" + pagenumber + "&random_num=770272&scheme_id=" + scheme_id + "&app_type_id=" + app_type_id, ref msg, 0x2710);
            }
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取我的资源信息失败", true);
                    MessageBox.Show("错误代码GWM003:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取我的资源信息成功", true);
                list = ManageMyZY(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取我的资源信息为空", true);
            MessageBox.Show("错误代码GWM004:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes getResourceMyList JSON into MyZY_List. Parse errors are logged and give
        /// null.
        /// </summary>
        private static MyZY_List ManageMyZY(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(MyZY_List));
            StreamWriter writer = new StreamWriter(stream);
            MyZY_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装我的资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (MyZY_List) obj2;
                InfoLog.write("获取服务器信息==>封装我的资源信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Pages through question/getQuestionList, with the keyword passed as given and not
        /// Base64-encoded. An empty reply shows GWM006 and returns null.
        /// </summary>
        public static Qstn_List Qstnlist(string view, string qtype, string keyword, string nd_id, string nid, string is_root, string cnode, string pagesize, string pagenumber, string scheme_id)
        {
            Qstn_List list = null;
            string json = string.Empty;
            string msg = "";
            json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/question/getQuestionList?view=" + view + "&qtype=" + qtype + "&nd_id=" + nd_id + "&nid=" + nid + "&is_root=" + is_root + "&cnode=" + cnode + "&pageSize=" + pagesize + "&pageNumber=" + pagenumber + "&keyword=" + keyword + "&scheme_id=" + scheme_id + "&random_num=979510", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM005:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取云试题信息成功", true);
                list = ManageQstn(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取云试题信息为空", true);
            MessageBox.Show("错误代码GWM006:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes getQuestionList JSON into Qstn_List. A parse failure returns null without
        /// any log entry.
        /// </summary>
        private static Qstn_List ManageQstn(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Qstn_List));
            StreamWriter writer = new StreamWriter(stream);
            Qstn_List list = null;
            try
            {
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Qstn_List) obj2;
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// Pages through question/getQuestionMyList with the same parameters as Qstnlist but bType
        /// instead of view. Errors show GWM007 or GWM008.
        /// </summary>
        public static MyQstn_List MyQstnlist(string bType, string qtype, string nd_id, string nid, string is_root, string cnode, string pagesize, string pagenumber, string keyword, string scheme_id)
        {
            MyQstn_List list = null;
            string json = string.Empty;
            string msg = "";
            json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/question/getQuestionMyList?bType=" + bType + "&qtype=" + qtype + "&nd_id=" + nd_id + "&nid=" + nid + "&is_root=" + is_root + "&cnode=" + cnode + "&pageSize=" + pagesize + "&pageNumber=" + pagenumber + "&keyword=" + keyword + "&scheme_id=" + scheme_id + "&random_num=979510", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM007:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取我的试题信息成功", true);
                list = ManageMyQstn(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取我的试题信息为空", true);
            MessageBox.Show("错误代码GWM008:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes getQuestionMyList JSON into MyQstn_List. Parse failures are swallowed
        /// without logging and give null.
        /// </summary>
        private static MyQstn_List ManageMyQstn(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(MyQstn_List));
            StreamWriter writer = new StreamWriter(stream);
            MyQstn_List list = null;
            try
            {
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (MyQstn_List) obj2;
            }
            catch (Exception)
            {
            }
            return list;
        }

        /// <summary>
        /// Looks up stage and subject ids by product name. With RibbonMain.isCacheFlag it searches
        /// ThisAddIn.XmlIdMsg by exact name; otherwise it searches RibbonMain.personList with both
        /// sides trimmed and copies the match into a new XmlMsg. The first match wins, and no match
        /// gives null.
        /// </summary>
        public static XmlMsg FindCurrentID(string name)
        {
            XmlMsg msg = null;
            if (RibbonMain.isCacheFlag)
            {
                foreach (XmlMsg msg2 in ThisAddIn.XmlIdMsg)
                {
                    if (msg2.Name == name)
                    {
                        msg = msg2;
                        break;
                    }
                }
            }
            else
            {
                foreach (CloudConfigInforLibrary.Model.ProductBean bean in RibbonMain.personList)
                {
                    if (bean.ProductName.Trim().Equals(name.Trim()))
                    {
                        msg = new XmlMsg();
                        msg.Name = bean.ProductName;
                        msg.XdID = bean.XdId;
                        msg.XkID = bean.XkId;
                        break;
                    }
                }
            }
            if (msg != null)
            {
                InfoLog.write("获取名称为：" + name + "的学段ID为：" + msg.XdID + "，学科ID为：" + msg.XkID, true);
                return msg;
            }
            InfoLog.write("获取名称为：" + name + "的信息为空", true);
            return null;
        }

        /// <summary>
        /// Pages through personal/getResourceMyList for lesson-preparation items, with pageSize
        /// fixed at 20 and app_type_id at 0. Errors show GWM009 when msg is set and GWM010 for an
        /// empty reply; parsing is done by ManageCloudPrepare.
        /// </summary>
        public static Prepare_List CloudPrepareClass(string view, string bType, string rtype, string res_type, string nid, string is_root, string cnode, string pageNumber, string keyword, string scheme_id, string sort_type, string sort_num, string beike_type)
        {
            Prepare_List list = null;
            // The keyword is sent as Base64 of its UTF-8 bytes. A '+' would read as a space after
            // query decoding, so it is written as "%2B": Base64 text "ab+c" goes out as "ab%2Bc".
            // '/' and '=' are left as they are.
            if (!string.IsNullOrEmpty(keyword))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(keyword);
                keyword = Convert.ToBase64String(bytes);
                if (keyword.IndexOf("+") != -1)
                {
                    keyword = keyword.Replace("+", "%2B");
                }
            }
            else
            {
                keyword = "";
            }
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/personal/getResourceMyList?view=" + view + "&bType=" + bType + "&rtype=" + rtype + "&res_type=" + res_type + "&nid=" + nid + "&is_root=" + is_root + "&cnode=" + cnode + "&pageSize=20&pageNumber=" + pageNumber + "&keyword=" + keyword + "&scheme_id=" + scheme_id + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&beike_type=" + beike_type + "&app_type_id=0&random_num=770272", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM009:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取我的备课信息成功", true);
                list = ManageCloudPrepare(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取我的备课信息为空", true);
            MessageBox.Show("错误代码GWM010:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes the prepare-list reply into Prepare_List. Empty input or a parse failure
        /// gives null.
        /// </summary>
        private static Prepare_List ManageCloudPrepare(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Prepare_List));
            StreamWriter writer = new StreamWriter(stream);
            Prepare_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Prepare_List) obj2;
                InfoLog.write("获取服务器信息==>封装资源信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Pages through the shared getResourceList rather than the personal list. rtype, res_type
        /// and pageSize default to "0", "2" and "20", and the keyword uses the same Base64 and
        /// "%2B" encoding as CloudPrepareClass. Errors show GWM011 or GWM012.
        /// </summary>
        public static Prepare_List PrepareClass(string view, string nid, string is_root, string pageNumber, string keyword, string scheme_id, string sort_type, string sort_num, string beike_type, string cnode, string rtype = "0", string res_type = "2", string pageSize = "20")
        {
            Prepare_List list = null;
            if (!string.IsNullOrEmpty(keyword))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(keyword);
                keyword = Convert.ToBase64String(bytes);
                if (keyword.IndexOf("+") != -1)
                {
                    keyword = keyword.Replace("+", "%2B");
                }
            }
            else
            {
                keyword = "";
            }
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getResourceList?view=" + view + "&rtype=" + rtype + "&res_type=" + res_type + "&nid=" + nid + "&is_root=" + is_root + "&cnode=" + cnode + "&pageSize=" + pageSize + "&pageNumber=" + pageNumber + "&keyword=" + keyword + "&scheme_id=" + scheme_id + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&beike_type=" + beike_type + "&app_type_id=0&random_num=5944418", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM011:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取云备课列表信息成功", true);
                list = ManagePrepareClass(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取云备课列表信息为空", true);
            MessageBox.Show("错误代码GWM012:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes the shared prepare list into Prepare_List. It returns null on empty input
        /// or a parse failure.
        /// </summary>
        private static Prepare_List ManagePrepareClass(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Prepare_List));
            StreamWriter writer = new StreamWriter(stream);
            Prepare_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装获取备课列表信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Prepare_List) obj2;
                InfoLog.write("获取服务器信息错误==>封装获取备课列表信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Fetches one resource package by bag_id and logs the raw reply before checking it. Errors
        /// show GWM013 or GWM014; parsing goes through the Bag_List method below.
        /// </summary>
        public static Bag_List BagClass(string bag_id)
        {
            Bag_List list = null;
            InfoLog.write("获取服务器信息==>开始获取资源包信息", true);
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getPackageById?bag_id=" + bag_id, ref msg, 0x2710);
            InfoLog.write("服务器返回资源包Json为==>" + json, true);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM013:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取资源包信息成功", true);
                list = Bag_List(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show("错误代码GWM014:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// The method has the same name as its return type. Inside typeof and the cast, C# resolves
        /// Bag_List to the type, so the method name does not interfere.
        /// </summary>
        private static Bag_List Bag_List(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Bag_List));
            StreamWriter writer = new StreamWriter(stream);
            Bag_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装资源包信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Bag_List) obj2;
                InfoLog.write("获取服务器信息错误==>封装获取资源包信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Pages through papers/getPaperList. A non-empty keyword is Base64-encoded with '+'
        /// written as "%2B"; otherwise the URL carries "keyword=" empty. cnode and pageSize default
        /// to "1" and "20". Errors show GWM015 or GWM016.
        /// </summary>
        public static CloudPapers_List CloudPapersClass(string view, string ptype, string nid, string scheme_id, string is_root, string sort_num, string paper_app_type, string sort_type, string keyword, string pageNumber, string cnode = "1", string pageSize = "20")
        {
            CloudPapers_List list = null;
            string json = "";
            string msg = "";
            if (!string.IsNullOrEmpty(keyword))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(keyword);
                string str3 = Convert.ToBase64String(bytes);
                if (str3.IndexOf("+") != -1)
                {
                    str3 = str3.Replace("+", "%2B");
                }
                // Only this keyword branch ends the URL with a trailing "&" after random_num; the
                // empty-keyword branch does not.
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/papers/getPaperList?view=" + view + "&ptype=" + ptype + "&nid=" + nid + "&scheme_id=" + scheme_id + "&is_root=" + is_root + "&cnode=" + cnode + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&paper_app_type=" + paper_app_type + "&keyword=" + str3 + "&pageSize=" + pageSize + "&pageNumber=" + pageNumber + "&random_num=1042508&", ref msg, 0x2710);
            }
            else
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/papers/getPaperList?view=" + view + "&ptype=" + ptype + "&nid=" + nid + "&scheme_id=" + scheme_id + "&is_root=" + is_root + "&cnode=" + cnode + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&paper_app_type=" + paper_app_type + "&keyword=&pageSize=" + pageSize + "&pageNumber=" + pageNumber + "&random_num=1042508", ref msg, 0x2710);
            }
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM015:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取云试卷列表信息成功", true);
                list = ManageCloudPaperslist(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取云试卷列表信息失败", true);
            MessageBox.Show("错误代码GWM016:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes getPaperList JSON into CloudPapers_List. Parse errors are logged and give
        /// null.
        /// </summary>
        private static CloudPapers_List ManageCloudPaperslist(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(CloudPapers_List));
            StreamWriter writer = new StreamWriter(stream);
            CloudPapers_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装获取云试卷列表信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (CloudPapers_List) obj2;
                InfoLog.write("获取服务器信息错误==>封装获取云试卷列表信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Pages through papers/getPaperMyList. view defaults to the literal text "undefined". A
        /// null or empty keyword is left unchanged and appended as an empty value, while any other
        /// keyword gets the Base64 and "%2B" treatment. Errors show GWM017 or GWM018.
        /// </summary>
        public static MyCloudPapers_List MyCloudPapersClass(string btype, string ptype, string nid, string scheme_id, string is_root, string sort_num, string paper_app_type, string sort_type, string keyword, string pageNumber, string cnode = "1", string pageSize = "20", string view = "undefined")
        {
            MyCloudPapers_List list = null;
            if (!string.IsNullOrEmpty(keyword))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(keyword);
                keyword = Convert.ToBase64String(bytes);
                if (keyword.IndexOf("+") != -1)
                {
                    keyword = keyword.Replace("+", "%2B");
                }
            }
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/papers/getPaperMyList?btype=" + btype + "&view=" + view + "&ptype=" + ptype + "&nid=" + nid + "&scheme_id=" + scheme_id + "&is_root=" + is_root + "&cnode=" + cnode + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&paper_app_type=" + paper_app_type + "&keyword=" + keyword + "&pageSize=" + pageSize + "&pageNumber=" + pageNumber + "&random_num=1042508", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM017:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取云试卷列表信息成功", true);
                list = ManageMyCloudPaperslist(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取云试卷列表信息为空", true);
            MessageBox.Show("错误代码GWM018:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes getPaperMyList JSON into MyCloudPapers_List. It returns null on empty input
        /// or a parse failure.
        /// </summary>
        private static MyCloudPapers_List ManageMyCloudPaperslist(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(MyCloudPapers_List));
            StreamWriter writer = new StreamWriter(stream);
            MyCloudPapers_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装获取云试卷列表信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (MyCloudPapers_List) obj2;
                InfoLog.write("获取服务器信息错误==>封装获取云试卷列表信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Asks downloadPaper for a formatted paper and returns a new FormatMsg whose two URL
        /// fields are decoded from Base64 to UTF-8 text. For example, "YWJj" decodes to "abc". Both
        /// the empty-reply and unparsable-reply cases show the same GWM019 box and return null.
        /// </summary>
        public static FormatMsg FormatMsgClass(string paper_id, string version, string paper_type, string juan_type)
        {
            FormatMsg msg = null;
            string msgError = "";
            string url = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/papers/downloadPaper?paper_id=" + paper_id + "&version=" + version + "&paper_type=" + paper_type + "&juan_type=" + juan_type + "&random_num=604361";
            string json = WebMessage(url, ref msgError, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取格式化试卷下载返回信息成功", true);
                msg = ManageFormatMsg(json);
                if (msg == null)
                {
                    InfoLog.write("获取服务器信息==>**格式化试卷下载返回信息解析失败", true);
                    MessageBox.Show("错误代码GWM019：下载格式化试卷失败，详细信息请参见日志！", "提示");
                    return null;
                }
                // Convert.FromBase64String throws FormatException for text that is not valid
                // Base64, or ArgumentNullException when a field is missing. This method does not
                // catch either, so the exception reaches the caller.
                byte[] bytes = Convert.FromBase64String(msg.forIsoUrl);
                string str2 = Encoding.UTF8.GetString(bytes);
                byte[] buffer2 = Convert.FromBase64String(msg.forUrlencoderUrl);
                string str3 = Encoding.UTF8.GetString(buffer2);
                return new FormatMsg { 
                    success = msg.success,
                    forIsoUrl = str2,
                    forUrlencoderUrl = str3
                };
            }
            InfoLog.write("获取服务器信息==>**获取格式化试卷下载返回信息为空", true);
            MessageBox.Show("错误代码GWM019：下载格式化试卷失败，详细信息请参见日志！", "提示");
            return null;
        }

        /// <summary>
        /// Deserializes the downloadPaper reply into FormatMsg with the URL fields still
        /// Base64-encoded. It is public, so other code can parse the reply without the decoding
        /// FormatMsgClass adds.
        /// </summary>
        public static FormatMsg ManageFormatMsg(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(FormatMsg));
            StreamWriter writer = new StreamWriter(stream);
            FormatMsg msg = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装格式化试卷下载返回信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                msg = (FormatMsg) obj2;
                InfoLog.write("获取服务器信息错误==>封装获取格式化试卷下载返回信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return msg;
        }

        /// <summary>
        /// Serializes a FileMessage to UTF-8 JSON text. It returns "" if serialization throws.
        /// </summary>
        public string CreateJson(FileMessage fileMessage)
        {
            string str = "";
            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(FileMessage));
                MemoryStream stream = new MemoryStream();
                serializer.WriteObject(stream, fileMessage);
                str = Encoding.UTF8.GetString(stream.ToArray());
                str = str.Replace(@"\u", "u");
                stream.Close();
            }
            catch (Exception exception)
            {
                InfoLog.write("转换Json出错：" + exception.Message, true);
            }
            return str;
        }

        /// <summary>
        /// Serializes a FileMessageEx to JSON text, returning "" if serialization throws.
        /// </summary>
        public string CreateJsonEx(FileMessageEx fileMessage)
        {
            string str = "";
            try
            {
                DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(FileMessageEx));
                MemoryStream stream = new MemoryStream();
                serializer.WriteObject(stream, fileMessage);
                str = Encoding.UTF8.GetString(stream.ToArray());
                // Every backslash is removed. The serializer writes '/' as "\/", so "a\/b" comes
                // out as "a/b"; any other escape loses its backslash too.
                str = str.Replace(@"\", "");
                stream.Close();
            }
            catch (Exception exception)
            {
                InfoLog.write("转换Json出错：" + exception.Message, true);
            }
            return str;
        }

        /// <summary>
        /// POSTs scheme_id_char to getOfficeStructureByScheme and deserializes the reply into
        /// StructureInfos. It returns null for an empty reply, for the server's fixed no-structure
        /// text, for a failed deserialization (the "as" cast yields null) or on an exception.
        /// </summary>
        public static StructureInfos getOfficeStructureBySchemeServer(string scheme)
        {
            StructureInfos infos = null;
            object obj2 = null;
            string retJson = string.Empty;
            string msg = "";
            string url = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/structure/getOfficeStructureByScheme";
            string content = string.Empty;
            content = "scheme_id_char=" + scheme;
            try
            {
                // The return code is not checked here; an empty retJson, which WebMessageEx sets
                // on failure, is the failure test instead.
                WebMessageEx(url, Cookiemsg, ref retJson, ref msg, "POST", content, false, 0x2710, "utf-8", "");
                if (string.IsNullOrEmpty(retJson))
                {
                    msg = "服务器返回信息为空";
                    InfoLog.write("服务器返回信息为空，" + url, true);
                    return null;
                }
                msg = retJson;
                // The reply is checked for a fixed no-structure text before deserializing. A body
                // containing it is treated as "no structure" rather than as JSON.
                if (!msg.Contains("该office下没有结构"))
                {
                    SerializeUtils.Serialize(msg, typeof(StructureInfos), ref obj2, ref msg);
                    infos = obj2 as StructureInfos;
                }
                else
                {
                    InfoLog.write("返回jason数据,没有结构数据" + msg, true);
                    infos = null;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write("服务器接口异常，" + url, true);
                InfoLog.write("服务器接口异常信息：，" + exception.Message, true);
                infos = null;
            }
            return infos;
        }

        /// <summary>
        /// Fetches tree children by node id alone, with no scheme_id, and wraps the reply the same
        /// way as TreeMsg. Unlike TreeMsg, an empty reply returns null instead of an empty
        /// tree_list.
        /// </summary>
        public static Tree_List Tool_TreeMsg(string id)
        {
            Tree_List list = null;
            string json = string.Empty;
            string msg = "";
            json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getStructureAsyncInfo?random_num=1524432&id=" + id, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (json.IndexOf("[") >= 0)
                {
                    json = "{\"tree_list\":" + json + "}";
                }
                else
                {
                    json = "{\"tree_list\":[" + json + "]}";
                }
                InfoLog.write("获取服务器信息==>获取节点ID为" + id + "的树信息成功", true);
                list = ManageTree(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>获取节点ID为" + id + "的树信息为空", true);
            return null;
        }

        /// <summary>
        /// Calls getMediaTypeByXdkm for one subject and logs the raw reply. It parses with
        /// ManageCDLX's sibling ManageMTLX, and an empty reply returns null without a message box.
        /// </summary>
        public static MTLX_List Tool_MTLX(string subject_id)
        {
            MTLX_List list = null;
            InfoLog.write("获取服务器信息==>开始获取学科ID为" + subject_id + "的媒体类型信息", true);
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getMediaTypeByXdkm?&subject_id=" + subject_id + "&random_num=253895", ref msg, 0x2710);
            InfoLog.write("服务器返回媒体类型Json为==>" + json, true);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取媒体类型信息成功", true);
                list = ManageMTLX(json);
                return list;
            }
            return null;
        }

        private static MTLX_List Tool_ManageMTLX(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(MTLX_List));
            StreamWriter writer = new StreamWriter(stream);
            MTLX_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装媒体类型信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (MTLX_List) obj2;
                InfoLog.write("获取服务器信息==>完成封装媒体类型信息", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls getCaseTool for one case id. Errors show GWM020 or GWM021.
        /// </summary>
        public static Toolres_List ToolRes_List(string case_id)
        {
            Toolres_List list = null;
            InfoLog.write("获取服务器信息==>开始获取ID为" + case_id + "的工具资源信息", true);
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getCaseTool?case_id=" + case_id, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM020:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取工具资源信息成功", true);
                list = Manage_ToolRes_List(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show("错误代码GWM021:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes getCaseTool JSON into Toolres_List. It returns null on empty input or a
        /// parse failure.
        /// </summary>
        private static Toolres_List Manage_ToolRes_List(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Toolres_List));
            StreamWriter writer = new StreamWriter(stream);
            Toolres_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装工具资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Toolres_List) obj2;
                InfoLog.write("获取服务器信息==>完成封装工具资源信息", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Pages through getResourceList with the tool filters fixed in the URL: view=1,
        /// res_type=1, cnode=1, pageSize=20, empty keyword and sort 1/1. Only nid, is_root,
        /// pageNumber and scheme_id vary. Errors show GWM022 or GWM023.
        /// </summary>
        public static ZY_List Tool_PrepareClass(string nid, string pageNumber, string is_root, string scheme_id)
        {
            ZY_List list = null;
            InfoLog.write("获取服务器信息==>开始获取学科工具信息", true);
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getResourceList?view=1&rtype=0&res_type=1&nid=" + nid + "&is_root=" + is_root + "&cnode=1&pageSize=20&pageNumber=" + pageNumber + "&keyword=&scheme_id=" + scheme_id + "&sort_type=1&sort_num=1&random_num=5944418&app_type_id=0", ref msg, 0x2710);
            InfoLog.write("服务器返回学科工具Json为==>" + json, true);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM022:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取学科工具信息成功", true);
                list = Tool_ManagePrepareClass(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show("错误代码GWM023:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes the tool list into the same ZY_List type that ZYlist returns. Parse
        /// failures give null.
        /// </summary>
        private static ZY_List Tool_ManagePrepareClass(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ZY_List));
            StreamWriter writer = new StreamWriter(stream);
            ZY_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装获学科工具信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (ZY_List) obj2;
                InfoLog.write("获取服务器信息错误==>封装获取学科工具信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls getGenerationType for one id and returns only the generation_type text. It returns
        /// null for an empty reply or an unparsable one.
        /// </summary>
        public static string Get_ToolType(string id)
        {
            Tool_Ttpe type = null;
            InfoLog.write("获取服务器信息==>开始获取工具资源类型信息", true);
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/getGenerationType?id=" + id, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取工具资源类型信息成功", true);
                type = Manage_Get_ToolType(json);
                return (type == null) ? null : type.generation_type;
            }
            return null;
        }

        /// <summary>
        /// Deserializes getGenerationType JSON into Tool_Ttpe. It returns null on empty input or a
        /// parse failure.
        /// </summary>
        private static Tool_Ttpe Manage_Get_ToolType(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Tool_Ttpe));
            StreamWriter writer = new StreamWriter(stream);
            Tool_Ttpe type = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装学科工具资源类型信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                type = (Tool_Ttpe) obj2;
                InfoLog.write("获取服务器信息错误==>封装获取工具资源类型信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return type;
        }

        /// <summary>
        /// Searches structure nodes for one subject by keyword through queryStrucByKey. An empty
        /// reply gives null; otherwise the result is parsed by Magage_Get_KnowledgeByKeyword.
        /// </summary>
        public static Keyword_Knowledge_List Get_KnowledgeByKeyword(string subject_id, string keyword)
        {
            Keyword_Knowledge_List list = null;
            // HttpUtility.UrlPathEncode percent-encodes spaces as %20 and non-ASCII characters as
            // UTF-8 escapes before the keyword goes into query_key.
            string content = HttpUtility.UrlPathEncode(keyword);
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/resource/queryStrucByKey?subject_id=" + subject_id + "&query_key=" + content, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>根据学科ID为" + subject_id + "关键字为" + keyword + "获取知识点信息成功", true);
                list = Magage_Get_KnowledgeByKeyword(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>根据学科ID为" + subject_id + "关键字为" + keyword + "获取知识点信息为空", true);
            return null;
        }

        /// <summary>
        /// Public deserializer for queryStrucByKey JSON into Keyword_Knowledge_List. It returns
        /// null for empty input or a parse failure.
        /// </summary>
        public static Keyword_Knowledge_List Magage_Get_KnowledgeByKeyword(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Keyword_Knowledge_List));
            StreamWriter writer = new StreamWriter(stream);
            Keyword_Knowledge_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装根据关键字获取知识点信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Keyword_Knowledge_List) obj2;
                InfoLog.write("获取服务器信息==>开始封装根据关键字获取知识点信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Parses question-type JSON supplied by the caller, without a request of its own. It
        /// returns null unless both BasicQuestionTypes and ComplexQuestionTypes are present and
        /// non-empty. Null input makes the writer throw, which is also caught and gives null.
        /// </summary>
        public static QuestionTypeInfos GetQuestionTypeInfo(string json)
        {
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(QuestionTypeInfos));
            StreamWriter writer = new StreamWriter(stream);
            QuestionTypeInfos infos = null;
            try
            {
                InfoLog.write("获取服务器信息==>获取试题题型信息开始", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                infos = (QuestionTypeInfos) obj2;
                // Missing or empty lists are raised as an exception on purpose, so the shared
                // catch can null the result and log the same way as a parse failure.
                if (((infos.BasicQuestionTypes == null) || (infos.ComplexQuestionTypes == null)) || ((infos.BasicQuestionTypes.Count == 0) || (infos.ComplexQuestionTypes.Count == 0)))
                {
                    throw new Exception("试题信息为空");
                }
                InfoLog.write("获取服务器信息==>获取试题题型信息成功", true);
            }
            catch (Exception exception)
            {
                infos = null;
                InfoLog.write("获取服务器信息==>" + exception.Message, true);
            }
            return infos;
        }

        /// <summary>
        /// Parses signature JSON supplied by the caller into signReturn. It returns 1 for empty
        /// input without touching signReturn, 4 with signReturn set to null on a parse failure, and
        /// 0 on success.
        /// </summary>
        public static int GetSignatureInfos(string json, ref SignatureReturn signReturn)
        {
            if (string.IsNullOrEmpty(json))
            {
                return 1;
            }
            int num = 0;
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(SignatureReturn));
            StreamWriter writer = new StreamWriter(stream);
            try
            {
                InfoLog.write("获取服务器信息==>获取签名信息开始", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                signReturn = (SignatureReturn) obj2;
                InfoLog.write("获取服务器信息==>获取签名信息成功", true);
            }
            catch (Exception exception)
            {
                signReturn = null;
                InfoLog.write("获取服务器信息：签名信息==>" + exception.Message, true);
                num = 4;
            }
            return num;
        }

        /// <summary>
        /// Calls workroom/getWorkroomByPersonId. On failure it shows WebMessage's error text in a
        /// plain box without an error code.
        /// </summary>
        public static CurrentWorkroom_List CurrentWorkroom(string person_id)
        {
            CurrentWorkroom_List list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/workroom/getWorkroomByPersonId?person_id=" + person_id, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show(msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取资源信息成功", true);
                list = ManageCurrentWorkroom(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show(msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes the workroom list into CurrentWorkroom_List. It returns null on empty input
        /// or a parse failure.
        /// </summary>
        private static CurrentWorkroom_List ManageCurrentWorkroom(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(CurrentWorkroom_List));
            StreamWriter writer = new StreamWriter(stream);
            CurrentWorkroom_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (CurrentWorkroom_List) obj2;
                InfoLog.write("获取服务器信息==>封装资源信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls getWorkroomDetailByWorkroomId, whose path has no "ypt" segment. Failures show msg
        /// in an untitled message box and return null.
        /// </summary>
        public static WorkroomDetail_List WorkroomDetail(string workroom_id, string person_id)
        {
            WorkroomDetail_List list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/workroom/getWorkroomDetailByWorkroomId?workroom_id=" + workroom_id + "&person_id=" + person_id, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
                    MessageBox.Show(msg);
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取资源信息成功", true);
                list = ManageWorkroomDetail(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show(msg);
            return null;
        }

        /// <summary>
        /// Deserializes workroom detail JSON into WorkroomDetail_List. Parse errors give null.
        /// </summary>
        private static WorkroomDetail_List ManageWorkroomDetail(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(WorkroomDetail_List));
            StreamWriter writer = new StreamWriter(stream);
            WorkroomDetail_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (WorkroomDetail_List) obj2;
                InfoLog.write("获取服务器信息==>封装资源信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Lists the teachers of a workroom for a stage and subject. pageSize defaults to "10000"
        /// and pageNumber to "1". Failures show msg in an untitled box.
        /// </summary>
        public static TeachersByWSS_List TeachersByWSS(string workroom_id, string stage_id, string subject_id, string pageSize = "10000", string pageNumber = "1")
        {
            TeachersByWSS_List list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/workroom/getTeachersByWSS?workroom_id=" + workroom_id + "&stage_id=" + stage_id + "&subject_id=" + subject_id + "&pageSize=" + pageSize + "&pageNumber=" + pageNumber, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
                    MessageBox.Show(msg);
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取资源信息成功", true);
                list = ManageTeachersByWSS(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show(msg);
            return null;
        }

        /// <summary>
        /// Deserializes getTeachersByWSS JSON into TeachersByWSS_List. It returns null on empty
        /// input or a parse failure.
        /// </summary>
        private static TeachersByWSS_List ManageTeachersByWSS(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(TeachersByWSS_List));
            StreamWriter writer = new StreamWriter(stream);
            TeachersByWSS_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (TeachersByWSS_List) obj2;
                InfoLog.write("获取服务器信息==>封装资源信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls workroom/getTeacherById for one teacher, as seen by person_id. Failures show msg
        /// in an untitled box and return null.
        /// </summary>
        public static TeacherById_List TeacherById(string teacher_id, string person_id)
        {
            TeacherById_List list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/workroom/getTeacherById?teacher_id=" + teacher_id + "&person_id=" + person_id, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
                    MessageBox.Show(msg);
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取资源信息成功", true);
                list = ManageTeacherById(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show(msg);
            return null;
        }

        /// <summary>
        /// Deserializes getTeacherById JSON into TeacherById_List. Parse failures give null.
        /// </summary>
        private static TeacherById_List ManageTeacherById(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(TeacherById_List));
            StreamWriter writer = new StreamWriter(stream);
            TeacherById_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (TeacherById_List) obj2;
                InfoLog.write("获取服务器信息==>封装资源信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Pages through getWorkRoomResList for a teacher and club, with pageSize defaulting to
        /// "20". Every argument is passed as a raw query value.
        /// </summary>
        public static GetWorkRoomRes_List WorkRoomRes(string res_cascade_type, string type_id, string res_type, string teacher_id, string pageNumber, string club_id, string pageSize = "20")
        {
            GetWorkRoomRes_List list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/workroom/getWorkRoomResList?res_cascade_type=" + res_cascade_type + "&type_id=" + type_id + "&res_type=" + res_type + "&teacher_id=" + teacher_id + "&pageSize=" + pageSize + "&pageNumber=" + pageNumber + "&club_id=" + club_id, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
                    MessageBox.Show(msg);
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取资源信息成功", true);
                list = ManageWorkRoomRes(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show(msg);
            return null;
        }

        /// <summary>
        /// Deserializes getWorkRoomResList JSON into GetWorkRoomRes_List. It returns null on empty
        /// input or a parse failure.
        /// </summary>
        private static GetWorkRoomRes_List ManageWorkRoomRes(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(GetWorkRoomRes_List));
            StreamWriter writer = new StreamWriter(stream);
            GetWorkRoomRes_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (GetWorkRoomRes_List) obj2;
                InfoLog.write("获取服务器信息==>封装资源信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Notifies a server of an updated resource with a GET built from server, path and three
        /// query values. It returns 1 with errMsg "NullParameters！" if any argument is null or
        /// empty, and 4 if the reply is empty or an exception occurs. Any non-empty reply counts as
        /// success, 0, whatever its content.
        /// </summary>
        public static int SecondaryUpdateBeike(string server, string path, string resourceId, string file_id, string extention, ref string errMsg)
        {
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(resourceId) || string.IsNullOrEmpty(file_id) || string.IsNullOrEmpty(extention))
            {
                errMsg = "NullParameters！";
                return 1;
            }
            int num = 0;
            string msg = string.Empty;
            try
            {
                // The protocol is added only when missing, and a slash is placed between server
                // and path. Server "srv" with path "/x/y" gives protocol + "srv/x/y/", then
                // "?resource_id_int=7&file_id=f&extension=doc".
                msg = msg + (server.StartsWith(RibbonMain.protocol) ? server : (RibbonMain.protocol + server)) + (server.EndsWith("/") ? "" : "/");
                msg = msg + (path.StartsWith("/") ? path.Substring(1) : path) + (path.EndsWith("/") ? "" : "/");
                msg = msg + "?resource_id_int=" + resourceId;
                msg = msg + "&file_id=" + file_id;
                msg = msg + "&extension=" + extention;
                string str2 = WebMessage(msg, ref errMsg, 0x2710);
                if (string.IsNullOrEmpty(str2))
                {
                    num = 4;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write(exception.Message, true);
                num = 4;
            }
            return num;
        }

        /// <summary>
        /// POSTs the update notice as a form body rather than in the query, adding resource_title
        /// and optional extra fields. It returns 1 for a missing argument, and 4 when the request
        /// fails, deserialization fails or the server's SecondaryModel reports Success "false"
        /// (errMsg then takes its Info). Otherwise it returns 0.
        /// </summary>
        public static int SecondaryUpdateBeikeEx(string server, string path, string resourceId, string file_id, string extention, string resourceTitle, ref string errMsg, string extraInfos = "")
        {
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(resourceId) || string.IsNullOrEmpty(file_id) || string.IsNullOrEmpty(extention) || string.IsNullOrEmpty(resourceTitle))
            {
                errMsg = "NullParameters！";
                return 1;
            }
            int num = 0;
            string str = string.Empty;
            string content = string.Empty;
            string retJson = string.Empty;
            try
            {
                str = str + (server.StartsWith(RibbonMain.protocol) ? server : (RibbonMain.protocol + server)) + (server.EndsWith("/") ? "" : "/");
                str = str + (path.StartsWith("/") ? path.Substring(1) : path) + (path.EndsWith("/") ? "" : "/");
                content = content + "resource_id_int=" + resourceId;
                content = content + "&file_id=" + file_id;
                content = content + "&extension=" + extention;
                content = content + "&resource_title=" + resourceTitle;
                // Extra fields are joined with exactly one '&'. With extraInfos "a=1", the body
                // ends "...&resource_title=T&a=1"; "&a=1" is appended as is. If the body already
                // ends with '&', a leading '&' in extraInfos is dropped.
                if (!string.IsNullOrEmpty(extraInfos))
                {
                    if (extraInfos.StartsWith("&"))
                    {
                        if (content.EndsWith("&"))
                        {
                            content += extraInfos.Substring(1);
                        }
                        else
                        {
                            content += extraInfos;
                        }
                    }
                    else if (content.EndsWith("&"))
                    {
                        content += extraInfos;
                    }
                    else
                    {
                        content = content + "&" + extraInfos;
                    }
                }
                // A non-zero WebMessageEx code is turned into an exception, so the catch logs it
                // and returns 4. errMsg keeps the request error text.
                if (WebMessageEx(str, Cookiemsg, ref retJson, ref errMsg, "POST", content, false, 0x2710, "utf-8", "") != 0)
                {
                    throw new Exception("更新备课或资源出错: " + errMsg);
                }
                string msg = string.Empty;
                object obj2 = null;
                if (SerializeUtils.Serialize(retJson, typeof(SecondaryModel), ref obj2, ref msg) != 0)
                {
                    InfoLog.write("序列化校端校验结果出错: " + msg + "提示", true);
                }
                SecondaryModel model = obj2 as SecondaryModel;
                // Success is compared case-insensitively, so "False" also yields 4. Only this
                // value is treated as a server-side rejection.
                if (model.Success.ToLower().Equals("false"))
                {
                    num = 4;
                    errMsg = model.Info;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write(exception.Message, true);
                num = 4;
            }
            return num;
        }

        /// <summary>
        /// POSTs a paper update with five required fields plus optional extras to server and path.
        /// The return codes follow SecondaryUpdateBeikeEx: 1 for a missing argument, 4 for request,
        /// parse or server failure, and 0 otherwise.
        /// </summary>
        public static int SecondaryUpdatePaper(string server, string path, string paper_id_int, string file_id, string paper_id_char, string extention, string paper_name, ref string errMsg, string extraInfos = "")
        {
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(paper_id_int) || string.IsNullOrEmpty(file_id) || string.IsNullOrEmpty(paper_id_char) || string.IsNullOrEmpty(extention) || string.IsNullOrEmpty(paper_name))
            {
                errMsg = "NullParameters！";
                return 1;
            }
            int num = 0;
            string msg = string.Empty;
            string content = string.Empty;
            string retJson = string.Empty;
            try
            {
                msg = msg + (server.StartsWith(RibbonMain.protocol) ? server : (RibbonMain.protocol + server)) + (server.EndsWith("/") ? "" : "/");
                msg = msg + (path.StartsWith("/") ? path.Substring(1) : path);
                // Unlike the resource variants, the URL keeps no trailing slash: server "srv" with
                // path "/x/y/" gives protocol + "srv/x/y".
                if (msg.EndsWith("/"))
                {
                    msg = msg.Substring(0, msg.Length - 1);
                }
                content = content + "paper_id_int=" + paper_id_int;
                content = content + "&file_id=" + file_id;
                content = content + "&paper_id_char=" + paper_id_char;
                content = content + "&extension=" + extention;
                content = content + "&paper_name=" + paper_name;
                if (!string.IsNullOrEmpty(extraInfos))
                {
                    if (extraInfos.StartsWith("&"))
                    {
                        if (content.EndsWith("&"))
                        {
                            content += extraInfos.Substring(1);
                        }
                        else
                        {
                            content += extraInfos;
                        }
                    }
                    else if (content.EndsWith("&"))
                    {
                        content += extraInfos;
                    }
                    else
                    {
                        content = content + "&" + extraInfos;
                    }
                }
                if (WebMessageEx(msg, Cookiemsg, ref retJson, ref errMsg, "POST", content, false, 0x2710, "utf-8", "") != 0)
                {
                    throw new Exception("更新试卷出错: " + errMsg);
                }
                string str3 = string.Empty;
                object obj2 = null;
                // Deserialization errors are logged with their own message variable, so errMsg
                // still holds only request or server text.
                if (SerializeUtils.Serialize(retJson, typeof(SecondaryModel), ref obj2, ref str3) != 0)
                {
                    InfoLog.write("序列化校端校验结果出错: " + str3 + "提示", true);
                }
                SecondaryModel model = obj2 as SecondaryModel;
                if (model.Success.ToLower().Equals("false"))
                {
                    num = 4;
                    errMsg = model.Info;
                }
            }
            catch (Exception exception)
            {
                InfoLog.write(exception.Message, true);
                num = 4;
            }
            return num;
        }

        /// <summary>
        /// Calls res/getResourceByChar for one character id. Errors show GWM024 when msg is set and
        /// GWM025 for an empty reply.
        /// </summary>
        public static ResourceByChar_List GetResourceByChar(string resource_id_char)
        {
            ResourceByChar_List list = null;
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/res/getResourceByChar?resource_id_char=" + resource_id_char, ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    InfoLog.write("获取服务器信息==>**获取资源信息错误", true);
                    MessageBox.Show("错误代码GWM024:" + msg, "提示");
                    return null;
                }
                InfoLog.write("获取服务器信息==>获取资源信息成功", true);
                list = ManageGetResourceByChar(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取资源信息为空", true);
            MessageBox.Show("错误代码GWM025:" + msg, "提示");
            return null;
        }

        /// <summary>
        /// Deserializes getResourceByChar JSON into ResourceByChar_List. It returns null on empty
        /// input or a parse failure.
        /// </summary>
        private static ResourceByChar_List ManageGetResourceByChar(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResourceByChar_List));
            StreamWriter writer = new StreamWriter(stream);
            ResourceByChar_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装资源信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (ResourceByChar_List) obj2;
                InfoLog.write("获取服务器信息==>封装资源信息成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls type/getTypeList with system_id=4 fixed and the given type_id. The host follows
        /// IsSecondaryForWebmessage, and an empty reply gives null without a message box.
        /// </summary>
        public static BeiKeMsg_List Get_BeiKeMsg(string type_id)
        {
            BeiKeMsg_List list = null;
            string msg = "";
            string json = string.Empty;
            if (Globals.ThisAddIn.IsSecondaryForWebmessage)
            {
                json = WebMessage(RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/type/getTypeList?system_id=4&type_id=" + type_id, ref msg, 0x2710);
            }
            else
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/type/getTypeList?system_id=4&type_id=" + type_id, ref msg, 0x2710);
            }
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取备课类型信息成功", true);
                list = Manage_BeiKeMsg(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取备课类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes the system_id=4 type list into BeiKeMsg_List. Parse errors give null.
        /// </summary>
        private static BeiKeMsg_List Manage_BeiKeMsg(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(BeiKeMsg_List));
            StreamWriter writer = new StreamWriter(stream);
            BeiKeMsg_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装备课类型信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (BeiKeMsg_List) obj2;
                InfoLog.write("获取服务器信息==>备课类型信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls the same getTypeList endpoint as Get_BeiKeMsg but with system_id=3. The host
        /// follows IsSecondaryForWebmessage.
        /// </summary>
        public static ShiJuanType_List Get_ShuJuanType(string type_id)
        {
            ShiJuanType_List list = null;
            string msg = "";
            string json = string.Empty;
            if (Globals.ThisAddIn.IsSecondaryForWebmessage)
            {
                json = WebMessage(RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/type/getTypeList?system_id=3&type_id=" + type_id, ref msg, 0x2710);
            }
            else
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/type/getTypeList?system_id=3&type_id=" + type_id, ref msg, 0x2710);
            }
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取试卷类型信息成功", true);
                list = Manage_ShuJuanType(json);
                return list;
            }
            InfoLog.write("获取服务器信息==>**获取试卷类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes the system_id=3 type list into ShiJuanType_List. It returns null on empty
        /// input or a parse failure.
        /// </summary>
        private static ShiJuanType_List Manage_ShuJuanType(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ShiJuanType_List));
            StreamWriter writer = new StreamWriter(stream);
            ShiJuanType_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装试卷类型范围信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (ShiJuanType_List) obj2;
                InfoLog.write("获取服务器信息==>试卷类型信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls config/getSortFieldConfig on the main host without parameters. An empty reply
        /// gives null.
        /// </summary>
        public static Sort_List GetSort_List()
        {
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/config/getSortFieldConfig", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取试卷类型信息成功", true);
                Sort_List item = Manage_Sort_List(json);
                return item;
            }
            InfoLog.write("获取服务器信息==>**获取试卷类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes the sort-field configuration into Sort_List. Parse failures give null.
        /// </summary>
        private static Sort_List Manage_Sort_List(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Sort_List));
            StreamWriter writer = new StreamWriter(stream);
            Sort_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装试卷类型范围信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Sort_List) obj2;
                InfoLog.write("获取服务器信息==>试卷类型信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls question/getQuesDifficultMeta on the main host. An empty reply gives null.
        /// </summary>
        public static Difficulity_List GetDifficulity_List()
        {
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/question/getQuesDifficultMeta", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取试卷类型信息成功", true);
                Difficulity_List item = Manage_GetDifficulity_List(json);
                return item;
            }
            InfoLog.write("获取服务器信息==>**获取试卷类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes the difficulty metadata into Difficulity_List. It returns null on empty
        /// input or a parse failure.
        /// </summary>
        private static Difficulity_List Manage_GetDifficulity_List(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(Difficulity_List));
            StreamWriter writer = new StreamWriter(stream);
            Difficulity_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装试卷类型范围信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (Difficulity_List) obj2;
                InfoLog.write("获取服务器信息==>试卷类型信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls config/getMyInfoType on the main host and parses the reply into
        /// ResourceTypes_List. An empty reply gives null.
        /// </summary>
        public static ResourceTypes_List GetResourceType_List()
        {
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/config/getMyInfoType", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取试卷类型信息成功", true);
                ResourceTypes_List item = Manage_GetResourceType_List(json);
                return item;
            }
            InfoLog.write("获取服务器信息==>**获取试卷类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes getMyInfoType JSON into ResourceTypes_List. Parse failures give null.
        /// </summary>
        private static ResourceTypes_List Manage_GetResourceType_List(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ResourceTypes_List));
            StreamWriter writer = new StreamWriter(stream);
            ResourceTypes_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装试卷类型范围信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (ResourceTypes_List) obj2;
                InfoLog.write("获取服务器信息==>试卷类型信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls config/getPaperType on the main host. An empty reply gives null.
        /// </summary>
        public static PaperTypes_List GetPaperTypes_List()
        {
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/config/getPaperType", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取试卷类型信息成功", true);
                PaperTypes_List item = Manage_GetPaperTypes_List(json);
                return item;
            }
            InfoLog.write("获取服务器信息==>**获取试卷类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes getPaperType JSON into PaperTypes_List. It returns null on empty input or a
        /// parse failure.
        /// </summary>
        private static PaperTypes_List Manage_GetPaperTypes_List(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(PaperTypes_List));
            StreamWriter writer = new StreamWriter(stream);
            PaperTypes_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装试卷类型范围信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (PaperTypes_List) obj2;
                InfoLog.write("获取服务器信息==>试卷类型信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls config/getShareRange. This is the only config call here that switches to
        /// config.GlobalIp when IsSecondaryForWebmessage is set.
        /// </summary>
        public static ShareRange_List GetShareRange_List()
        {
            string msg = "";
            string json = string.Empty;
            if (Globals.ThisAddIn.IsSecondaryForWebmessage)
            {
                json = WebMessage(RibbonMain.protocol + Globals.ThisAddIn.config.GlobalIp + "/evredor_yy/ypt/config/getShareRange", ref msg, 0x2710);
            }
            else
            {
                json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/config/getShareRange", ref msg, 0x2710);
            }
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取试卷类型信息成功", true);
                ShareRange_List item = Manage_GetShareRange_List(json);
                return item;
            }
            InfoLog.write("获取服务器信息==>**获取试卷类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes getShareRange JSON into ShareRange_List. Parse errors give null.
        /// </summary>
        private static ShareRange_List Manage_GetShareRange_List(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(ShareRange_List));
            StreamWriter writer = new StreamWriter(stream);
            ShareRange_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装试卷类型范围信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (ShareRange_List) obj2;
                InfoLog.write("获取服务器信息==>试卷类型信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }

        /// <summary>
        /// Calls config/getQueryRange on the main host. An empty reply gives null.
        /// </summary>
        public static QueryRange_List GetQueryRange_List()
        {
            string msg = "";
            string json = WebMessage(RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/ypt/config/getQueryRange", ref msg, 0x2710);
            if (!string.IsNullOrEmpty(json))
            {
                InfoLog.write("获取服务器信息==>获取试卷类型信息成功", true);
                QueryRange_List item = Manage_GetQueryRange_List(json);
                return item;
            }
            InfoLog.write("获取服务器信息==>**获取试卷类型信息为空", true);
            return null;
        }

        /// <summary>
        /// Deserializes getQueryRange JSON into QueryRange_List, returning null on empty input or a
        /// parse failure.
        /// </summary>
        private static QueryRange_List Manage_GetQueryRange_List(string json)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            MemoryStream stream = new MemoryStream();
            DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(QueryRange_List));
            StreamWriter writer = new StreamWriter(stream);
            QueryRange_List list = null;
            try
            {
                InfoLog.write("获取服务器信息==>开始封装试卷类型范围信息", true);
                writer.Write(json);
                writer.Flush();
                stream.Position = 0L;
                object obj2 = serializer.ReadObject(stream);
                list = (QueryRange_List) obj2;
                InfoLog.write("获取服务器信息==>试卷类型信息封装成功", true);
            }
            catch (Exception exception)
            {
                InfoLog.write("获取服务器信息错误==>" + exception.Message, true);
            }
            return list;
        }
    }
}
