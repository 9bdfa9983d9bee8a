/*
 * Wraps HTTP calls to the server named by Globals.ThisAddIn.GlobalIp and turns the JSON replies
 * into entity objects with DataContractJsonSerializer. Login goes first: GetCookieMessage parses
 * the login reply, and ManageCookieMsg stores a Cookie header string in the static Cookiemsg
 * field. WebMessage then sends that string on every later GET, and CleanCookie resets it. Each
 * public fetcher builds a query URL, calls WebMessage and, when the body is non-empty, hands it to
 * a private Manage* method that deserializes it, returning null on failure. WebMessageEx is a
 * separate request path with its own cookie, verb, body and encoding that reports status codes
 * instead of objects.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Runtime.Serialization.Json;
using MiveTix.entities;
using System.Windows.Forms;
using Ionic.Zip;
using System.IO.Compression;
using System.Threading;

namespace MiveTix.utils
{
    /// <summary>
    /// 动态获取服务器信息
    /// </summary>
    class GetWebMessage
    {
        /// <summary>
        /// Cookie header text shared by every caller because it is static. ManageCookieMsg sets it
        /// after a parsed login reply, as person_id=..;identity_id=..;token=..;person_name=.. with
        /// the name percent-encoded. WebMessage reads it on each request. It stays null before
        /// login and after CleanCookie.
        /// </summary>
        public static string Cookiemsg;

        /// <summary>
        /// 清空Cookie临时数据
        /// </summary>
        /// <returns></returns>
        public static bool CleanCookie()
        {
            // After this, WebMessage sends no login values until GetCookieMessage runs again. The
            // method has no failure path and returns true every time.
            Cookiemsg = null;
            InfoLog.WriteLog("获取服务器信息==>Cookie清空");
            return true;
        }
        
        /// <summary>
        /// 获取Cookie的值
        /// </summary>
        /// <returns></returns>
        public static CookieMsg GetCookieMessage(string name, string password, ref string error)
        {
            // Result contract: null when the request throws, when the body is empty or when the
            // JSON does not parse. The error argument is written only from the catch block, so an
            // empty reply returns null and leaves error as the caller passed it.
            CookieMsg cookie = null;
            string cookiemsg = "";
            try
            {
                HttpWebRequest webrequest_cookie = (HttpWebRequest)WebRequest.Create("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/login/doLogin?random_num=292181&user=" + Uri.EscapeDataString(name) + "&pwd=" + Uri.EscapeDataString(password));
                InfoLog.WriteLog("获取服务器信息==>创建Cookie的HttpWebRequest返回信息正确");
                webrequest_cookie.Method = "GET";
                webrequest_cookie.ContentType = "text/html;charset=UTF-8";
                // GetResponse throws a WebException for non-success HTTP statuses and for
                // connection failures, so those cases go straight to the catch, which fills error.
                HttpWebResponse webresponse_cookie = (HttpWebResponse)webrequest_cookie.GetResponse();
                InfoLog.WriteLog("获取服务器信息==>Cookie成功获取Internet的返回结果");
                Stream stream_cookie = webresponse_cookie.GetResponseStream();
                StreamReader streamreader_cookie = new StreamReader(stream_cookie, Encoding.GetEncoding("utf-8"));
                cookiemsg = streamreader_cookie.ReadToEnd();
                // Only a non-empty body is parsed. ManageCookieMsg also sets Cookiemsg,
                // Globals.ThisAddIn.PersonId and IdentityId as side effects when the reply
                // deserializes and contains a person name.
                if (cookiemsg != "")
                {
                    // The object can come back even when the login itself failed. If the JSON
                    // parses but Person_name is missing, ManageCookieMsg still returns the
                    // deserialized object, without the cookie and globals being set.
                    cookie = ManageCookieMsg(cookiemsg);
                    if (cookie != null)
                    {
                        // Success is carried as the string "true"/"false", not a bool. On "false"
                        // the server's info text is shown in a modal error box, which blocks this
                        // call until the user closes it.
                        if (cookie.Success=="false")
                        {
                            DialogResult backvalue = MessageBox.Show(cookie.info, "提示", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            if (backvalue == DialogResult.OK)
                            {
                                cookie.Success = "false";
                            }
                        }
                    }
                    if (streamreader_cookie != null) streamreader_cookie.Close();
                    if (stream_cookie != null) stream_cookie.Close();
                }
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息==>" + ex.Message);
                // The exception text is handed back through error; cookie keeps whatever value it
                // had when the exception hit, which is usually null.
                error = ex.Message;
            }
            return cookie;
        }

        /// <summary>
        /// 封装Cookie返回的信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static CookieMsg ManageCookieMsg(string json)
        {
            // JSON-to-object pattern reused by every Manage* method below. The string is written
            // through a StreamWriter (UTF-8 by default) into a MemoryStream, and Flush pushes the
            // buffered characters into the stream. Position = 0 rewinds it so ReadObject starts at
            // the first byte. Without the flush the stream would be empty, and without the rewind
            // the reader would start at the end; in both cases ReadObject throws.
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_cookie = new DataContractJsonSerializer(typeof(CookieMsg));
            StreamWriter sw = new StreamWriter(ms);
            CookieMsg cookie = null;
            try
            {
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                // ReadObject throws on malformed JSON, and the catch below handles it. Fields
                // missing from the JSON are left at their defaults, so Person_name can be null
                // here.
                object obj1 = djs_cookie.ReadObject(ms);
                cookie = (CookieMsg)obj1;
                InfoLog.WriteLog("获取服务器信息==>将Cookie信息封装成功");
                StringBuilder c = new StringBuilder();
                
                //对中文进行编码转换
                byte[] chinesemsgbyte = Encoding.UTF8.GetBytes(cookie.Person_name);
                // Each UTF-8 byte of the name becomes "%" plus lowercase hex from
                // Convert.ToString(b, 16), so the header carries ASCII only. For example, "中" is
                // the bytes E4 B8 AD and becomes "%e4%b8%ad". ASCII letters are encoded too: "A"
                // becomes "%41".
                for (int j = 0; j < chinesemsgbyte.Length; j++)
                {
                    c.Append("%" + Convert.ToString(chinesemsgbyte[j],16));
                }
                // The pairs are joined with ";" and no spaces. The StringBuilder is appended
                // through its ToString, so the encoded name ends the string.
                Cookiemsg = "person_id=" + cookie.Person_id + ";identity_id=" + cookie.Identity + ";token=" + cookie.Token + ";person_name=" + c;
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息==>" + ex.Message);
                // The early return skips the global assignments below and leaves Cookiemsg
                // unchanged. The caller can still get a non-null object if deserialization
                // succeeded and a later step such as encoding a null name threw.
                return cookie;
            }
            // The person and identity ids reach the add-in globals only on this fully successful
            // path.
            Globals.ThisAddIn.PersonId = cookie.Person_id;
            Globals.ThisAddIn.IdentityId = cookie.Identity;

            return cookie;
        }

        /// <summary>
        /// Generic GET used by every fetcher in this class. It returns the response body, or "" on
        /// any exception. msg is written only on failure, with the prefix "获取服务器信息错误:" plus the
        /// exception text, so callers can treat a non-empty msg as the error signal.
        /// </summary>
        public static String WebMessage(String url, ref string msg)
        {
            string infoWeb = "";
            try
            {
                HttpWebRequest webrequest_meg = (HttpWebRequest)WebRequest.Create(url);
                webrequest_meg.Method = "GET";
                webrequest_meg.Accept = "application/json, text/javascript, */*; q=0.01";
                webrequest_meg.ContentType = "application/json;charset=utf-8";
                // A null Proxy makes the request go directly to the server instead of through the
                // system proxy settings.
                webrequest_meg.Proxy = null;
                // AutomaticDecompression is not set, so a compressed reply arrives as raw bytes
                // and the gzip case is unwrapped by hand further down.
                webrequest_meg.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate,sdch");
                // 10000 ms gives the server 10 seconds to respond; on a timeout GetResponse throws
                // a WebException, which ends in the catch with "" returned.
                webrequest_meg.Timeout = 10000;
                webrequest_meg.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
                webrequest_meg.KeepAlive = true;
                webrequest_meg.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
                // Sends whatever ManageCookieMsg last stored, so the login must have succeeded
                // beforehand for the server to recognise the session.
                webrequest_meg.Headers.Add("Cookie", Cookiemsg);
                StringBuilder jsonmsg = new StringBuilder();
                // The builder is empty, so postBytes has length 0 and ContentLength is 0; no
                // request body is ever written for this GET.
                byte[] postBytes = Encoding.UTF8.GetBytes(jsonmsg.ToString());
                webrequest_meg.ContentLength = postBytes.Length;
                HttpWebResponse webresponse_meg = (HttpWebResponse)webrequest_meg.GetResponse();
                InfoLog.WriteLog("获取服务器信息==>成功获取Internet的返回结果");
                Stream stream_meg = webresponse_meg.GetResponseStream();
                // ToLower makes the Content-Encoding test case-insensitive, and Contains accepts
                // values such as "gzip" or "x-gzip". The GZipStream wraps the network stream so
                // the reader below sees plain text.
                if (webresponse_meg.ContentEncoding.ToLower().Contains("gzip"))
                {
                    stream_meg = new GZipStream(stream_meg, CompressionMode.Decompress);
                }
                StreamReader streamreader_meg = new StreamReader(stream_meg, Encoding.GetEncoding("utf-8"));
                // The body is always decoded as UTF-8, whatever charset the server declares.
                infoWeb = streamreader_meg.ReadToEnd();
                InfoLog.WriteLog("获取服务器信息==>读取服务器返回信息成功");
                streamreader_meg.Close();
                stream_meg.Close();
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
                msg = "获取服务器信息错误:" + ex.Message;
                // Reset to "" so callers testing IsNullOrEmpty treat a failed request the same as
                // an empty reply.
                infoWeb = "";
            }
            return infoWeb;
        }

        /// <summary>
        /// Request variant with an explicit cookie, verb, optional body, timeout and response
        /// encoding. It returns 0 on success and 4 when anything throws; 4 is the only failure code
        /// here. retJson receives the body, or string.Empty on failure, and errMsg is written only
        /// on failure.
        /// </summary>
        public static int WebMessageEx(string url, string cookieInfo, ref string retJson, ref string errMsg, string method = "GET", string content = "", bool gzipCompress = false, int nTimeOut = 10000, string encoding = "utf-8")
        {
            int ret = 0;
            try
            {
                System.Net.HttpWebRequest webrequest = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(url);
                webrequest.Method = method;
                webrequest.Accept = "application/json, text/javascript, */*; q=0.01";
                webrequest.ContentType = "text/html";
                webrequest.Proxy = null;
                // gzipCompress is about the request body: the body is compressed below and marked
                // with Content-Encoding: gzip. It does not ask the server to compress its reply.
                // That is decided by the response header check further down.
                if (gzipCompress)
                {
                    webrequest.Headers.Add(HttpRequestHeader.ContentEncoding, "gzip");
                }
                webrequest.Timeout = nTimeOut;
                webrequest.UserAgent = "Mozilla/5.0 (Windows NT 6.1; WOW64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/35.0.1916.153 Safari/537.36";
                webrequest.KeepAlive = true;
                webrequest.Headers.Add("Accept-Language", "zh-CN,zh;q=0.8");
                // The cookie header is added only when the caller passes one. Unlike WebMessage,
                // this method never reads the static Cookiemsg.
                if (!string.IsNullOrEmpty(cookieInfo))
                {
                    webrequest.Headers.Add("Cookie", cookieInfo);
                }
                InfoLog.WriteLog("WebMessageEx=>获取服务器信息==>Http头拼装成功");

                // A body is sent only when content is non-empty. It is the literal text
                // "param_json=" followed by content, without URL encoding; for example, content
                // {"a":1} is sent as param_json={"a":1}. HttpWebRequest refuses a body on GET with
                // a ProtocolViolationException, so callers passing content must also pass a verb
                // such as "POST", or the call returns 4.
                if (!string.IsNullOrEmpty(content))
                {
                    byte[] postBytes;
                    if (gzipCompress)
                    {
                        // The compressed bytes from ZipUtils become the body, and ContentLength
                        // below is their compressed length, not the length of the text.
                        postBytes = ZipUtils.GZipCompressString2("param_json=" + content);
                    }
                    else
                    {
                        postBytes = Encoding.UTF8.GetBytes("param_json=" + content);
                    }
                    // ContentLength has to be set before GetRequestStream is called, because
                    // HttpWebRequest fixes its headers when the stream is opened.
                    webrequest.ContentLength = postBytes.Length;
                    Stream WebReqeustStream = webrequest.GetRequestStream();
                    WebReqeustStream.Write(postBytes, 0, postBytes.Length);
                }

                HttpWebResponse webresponse_meg = (HttpWebResponse)webrequest.GetResponse();
                InfoLog.WriteLog("获取服务器信息==>成功获取Internet的返回结果");
                Stream stream_meg = webresponse_meg.GetResponseStream();

                // As in WebMessage, only a gzip Content-Encoding reply is unwrapped, and any other
                // encoding is read as is.
                if (webresponse_meg.ContentEncoding.ToLower().Contains("gzip"))
                {
                    InfoLog.WriteLog("获取服务器信息==>信息为gzip压缩格式");
                    stream_meg = new GZipStream(stream_meg, CompressionMode.Decompress);
                }
                if (stream_meg == null)
                {
                    throw new Exception("读取流失败!" + url);
                }
                // The encoding name goes to Encoding.GetEncoding. An unknown name throws
                // ArgumentException, which the catch turns into return code 4.
                StreamReader streamreader_meg = new StreamReader(stream_meg, Encoding.GetEncoding(encoding));
                InfoLog.WriteLog("获取服务器信息==>设置StreamReader编码格式为utf-8");
                retJson = streamreader_meg.ReadToEnd();
                InfoLog.WriteLog("获取服务器信息==>读取StreamReader信息结束");
                streamreader_meg.Close();
                stream_meg.Close();
            }
            catch (Exception ex)
            {
                // Any failure in building, sending or reading ends here. The caller gets 4, an
                // empty retJson and the exception text in errMsg.
                ret = 4;
                retJson = string.Empty;
                errMsg = ex.Message;
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return ret;
        }

        /// <summary>
        /// 动态获取学段科目信息
        /// </summary>
        /// <returns></returns>
        public static XDKM_list XD()
        {
            // Fetch-then-parse pattern shared by the public getters. WebMessage's error text lands
            // in webJson but is ignored here. An empty reply returns null, and a non-empty reply
            // returns ManageXD's result, which is itself null when the JSON does not deserialize.
            XDKM_list xd = null;
            String webJson = "";
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/resource/getStageSubject?random_num=302723", ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                InfoLog.WriteLog("获取服务器信息==>获取学段信息成功");
                xd = ManageXD(infoWeb);
                return xd;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>获取学段信息为空");
                return null;
            }
        }

        /// <summary>
        /// 封装学段科目信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static XDKM_list ManageXD(string json)
        {
            // Same MemoryStream/serializer steps as ManageCookieMsg. A null or empty string
            // returns null before any stream is created, and parse errors are logged and give
            // null.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_xdkm = new DataContractJsonSerializer(typeof(XDKM_list));
            StreamWriter sw = new StreamWriter(ms);
            XDKM_list xdkm = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装学段科目");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_xdkm.ReadObject(ms);
                xdkm = (XDKM_list)obj1;
                InfoLog.WriteLog("获取服务器信息==>学段科目封装成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return xdkm;
        }


        /// <summary>
        /// 动态获取上次登录学段科目信息
        /// </summary>
        /// <returns></returns>
        public static LastLogin_list LL()
        {
            LastLogin_list ll = null;
            string webJson = "";
            string server = Globals.ThisAddIn.GlobalIp.StartsWith("http://") ? Globals.ThisAddIn.GlobalIp : "http://" + Globals.ThisAddIn.GlobalIp;

            String infoWeb = WebMessage(server + "/evredor_yy/ypt/resource/getPersonXdkm?random_num=292181", ref webJson);
            try
            {
                // A failed request returns "" from WebMessage, so this branch also covers network
                // errors. In that case null is returned after logging.
                if (!String.IsNullOrEmpty(infoWeb))
                {
                    ll = ManageLL(infoWeb);
                    if (ll != null)
                    {
                        // success is a string field. Values other than "true" or "false" are not
                        // logged, and the object is returned whatever success holds, so callers
                        // must check ll.success themselves.
                        if (ll.success == "true")
                        {
                            InfoLog.WriteLog("获取服务器信息==>获取上次登录信息成功");
                        }
                        else if (ll.success == "false")
                        {
                            InfoLog.WriteLog("获取服务器信息==>获取上次登录信息失败");
                        }
                    }
                    return ll;
                }
                else
                {
                    InfoLog.WriteLog("获取服务器信息==>**获取上次登录信息为空");
                    return null;
                }
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog(ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 封装上次登录学段科目信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static LastLogin_list ManageLL(string json)
        {
            // Same deserialization steps as ManageXD, with LastLogin_list as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_xdkm = new DataContractJsonSerializer(typeof(LastLogin_list));
            StreamWriter sw = new StreamWriter(ms);
            LastLogin_list lastlogin = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装上次登录信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_xdkm.ReadObject(ms);
                lastlogin = (LastLogin_list)obj1;
                InfoLog.WriteLog("获取服务器信息==>上次登录信息封装成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return lastlogin;
        }

        /// <summary>
        /// 动态获取题型信息
        /// </summary>
        /// <param name="stage_id"></param>
        /// <param name="subject_id"></param>
        /// <returns></returns>
        public static QusetionType_list QT(String stage_id, String subject_id)
        {
            QusetionType_list qT = null;
            String webJson = "";
            // stage_id and subject_id are concatenated without escaping, so callers must pass
            // values that are already safe in a query string, such as plain numeric ids.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/question/getQuestionType?random_num=302723&stage_id=" + stage_id + "&subject_id=" + subject_id, ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                InfoLog.WriteLog("获取服务器信息==>获取题型信息成功");
                qT = ManageQT(infoWeb);
                return qT;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取题型信息为空");
                return null;
            }
        }

        /// <summary>
        /// 封装题型信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static QusetionType_list ManageQT(string json)
        {
            // Same deserialization steps as ManageXD, with QusetionType_list as the target type;
            // on a parse failure the result is null.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_qt = new DataContractJsonSerializer(typeof(QusetionType_list));
            StreamWriter sw = new StreamWriter(ms);
            QusetionType_list qt = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装题型信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_qt.ReadObject(ms);
                qt = (QusetionType_list)obj1;
                InfoLog.WriteLog("获取服务器信息==>题型信息封装成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return qt;
        }

        /// <summary>
        /// 动态获取可共享范围信息
        /// </summary>
        /// <returns></returns>
        public static Share_list Share()
        {
            Share_list sl = null;
            string webJson = "";
            // Reads the share range from the resupload path into a Share_list. ShareRange below
            // reads the uploadres path into a different type.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/resupload/getResShareRange?random_num=1232412", ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                InfoLog.WriteLog("获取服务器信息==>获取可共享范围信息成功");
                sl = ManageShare(infoWeb);
                return sl;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取可共享范围信息为空");
                return null;
            }
        }
        /// <summary>
        /// 封装可共享范围信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static Share_list ManageShare(string json)
        {
            // Same deserialization steps as ManageXD, with Share_list as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_xdkm = new DataContractJsonSerializer(typeof(Share_list));
            StreamWriter sw = new StreamWriter(ms);
            Share_list share = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装可共享范围信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_xdkm.ReadObject(ms);
                share = (Share_list)obj1;
                InfoLog.WriteLog("获取服务器信息==>可共享范围信息封装成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return share;
        }

        /// <summary>
        /// 动态获取可共享范围信息
        /// </summary>
        /// <returns></returns>
        public static ResShareRange ShareRange()
        {
            ResShareRange sl = null;
            string webJson = string.Empty;
            string infoWeb = string.Empty;
            // The scheme is added only when missing, as in LL.
            string server = Globals.ThisAddIn.GlobalIp.StartsWith("http://") ? Globals.ThisAddIn.GlobalIp : "http://" + Globals.ThisAddIn.GlobalIp;
            try
            {
                infoWeb = WebMessage(server + (Globals.ThisAddIn.GlobalIp.EndsWith("/") ? "" : "/") + "evredor_yy/ypt/uploadres/getResShareRange?random_num=1232412", ref webJson);
                if (!string.IsNullOrEmpty(infoWeb))
                {
                    sl = ManageShareRange(infoWeb);
                }
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("可共享范围获取出错, 错误信息如下: " + ex.Message);
            }
            return sl;
        }
        /// <summary>
        /// 封装可共享范围信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static ResShareRange ManageShareRange(string json)
        {
            // Unlike the other Manage* methods, everything is created inside the try, and the
            // finally closes the writer and the stream on success and on failure. Closing the
            // StreamWriter already closes the MemoryStream, so the second Close has no further
            // effect.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = null;
            DataContractJsonSerializer djs_xdkm = null;
            StreamWriter sw = null;
            ResShareRange share = null;
            try
            {
                ms = new MemoryStream();
                djs_xdkm = new DataContractJsonSerializer(typeof(ResShareRange));
                sw = new StreamWriter(ms);
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_xdkm.ReadObject(ms);
                share = (ResShareRange)obj1;
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("序列化可共享范围对象出错, 信息如下: " + ex.Message);
            }
            finally
            {
                if (sw != null) sw.Close();
                if (ms != null) ms.Close();
            }
            return share;
        }

        /// <summary>
        /// 动态获取科目信息
        /// </summary>
        /// <param name="subject_id"></param>
        /// <returns></returns>
        public static BB_List KM(string subject_id, string type_id, string zj_zs)
        {
            BB_List bb = null;
            InfoLog.WriteLog("获取服务器信息==>开始获取科目ID为“" + subject_id + "”版本ID为“题库”，版本信息为“章节目录”的学科版本信息");
            String webJson = "";
            // Only subject_id and type_id come from the arguments; plat_id, version_id and zj_zs
            // are fixed literals in the query.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/resource/getAllScheme?subject_id=" + subject_id + "&type_id=" + type_id + "&plat_id=1&version_id=1&zj_zs=3", ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                InfoLog.WriteLog("获取服务器信息==>获取科目ID为“" + subject_id + "的版本信息成功");
                bb = ManageBB(infoWeb);
                return bb;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>获取科目ID为“" + subject_id + "的版本信息为空");
                return null;
            }
        }

        /// <summary>
        /// 封装科目信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static BB_List ManageBB(string json)
        {
            // Same deserialization steps as ManageXD, with BB_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_km = new DataContractJsonSerializer(typeof(BB_List));
            StreamWriter sw = new StreamWriter(ms);
            BB_List km = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装学科版本信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_km.ReadObject(ms);
                km = (BB_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>学科版本封装成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return km;
        }

        /// <summary>
        /// 动态获取树信息
        /// </summary>
        /// <param name="scheme_id"></param>
        /// <returns></returns>
        public static Tree_List TreeMsg(string scheme_id, string id = null)
        {
            Tree_List tree = null;
            String webJson = String.Empty;
            String infoWeb = "";
            // Without an id, the request carries only scheme_id. With an id, it is added as an
            // extra query parameter before scheme_id.
            if (String.IsNullOrEmpty(id))
                infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/resource/getStructureAsyncInfo?random_num=1524432&scheme_id=" + scheme_id, ref webJson);
            else
                infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/resource/getStructureAsyncInfo?random_num=1524432&id=" + id + "&scheme_id=" + scheme_id, ref webJson);
            // WebMessage returns "" rather than null when the request fails, so this branch is
            // also taken on failure. The wrapping below then produces {"tree_list":[]} for
            // ManageTree to parse.
            if (infoWeb != null)
            {
                // The reply is wrapped so that it deserializes into Tree_List's tree_list member.
                // Text containing "[" is embedded as is, so [{..},{..}] becomes
                // {"tree_list":[{..},{..}]}. Otherwise a single object {..} is placed in a
                // one-element array: {"tree_list":[{..}]}.
                if (infoWeb.IndexOf("[") >= 0)
                {
                    infoWeb = "{\"tree_list\":" + infoWeb + "}";
                }
                else
                {
                    infoWeb = "{\"tree_list\":[" + infoWeb + "]}";
                }
                InfoLog.WriteLog("获取服务器信息==>获取版本ID为" + scheme_id + "的树信息成功");
                tree = ManageTree(infoWeb);
                return tree;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取版本ID为" + scheme_id + "的树信息为空");
                return null;
            }
        }


        /// <summary>
        /// 封装树信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static Tree_List ManageTree(string json)
        {
            // Same deserialization steps as ManageXD, applied to the wrapped text built by
            // TreeMsg.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_tree = new DataContractJsonSerializer(typeof(Tree_List));
            StreamWriter sw = new StreamWriter(ms);
            Tree_List tree = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装树信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_tree.ReadObject(ms);
                tree = (Tree_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>树信息封装成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return tree;
        }

        /// <summary>
        /// 动态获取媒体类型信息
        /// </summary>
        /// <returns></returns>
        public static MTLX_List MTLX()
        {
            MTLX_List MtLx = null;
            InfoLog.WriteLog("获取服务器信息==>开始获取媒体类型信息");
            String webJson = "";
            // This request carries no query parameters. Like every WebMessage call, it still sends
            // the static login cookie.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/media/getMediaType", ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                InfoLog.WriteLog("获取服务器信息==>获取媒体类型信息成功");
                MtLx = ManageMTLX(infoWeb);
                return MtLx;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>获取媒体类型信息为空");
                return null;
            }
        }

        /// <summary>
        /// 封装媒体类型信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static MTLX_List ManageMTLX(string json)
        {
            // Same deserialization steps as ManageXD, with MTLX_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_mtlx = new DataContractJsonSerializer(typeof(MTLX_List));
            StreamWriter sw = new StreamWriter(ms);
            MTLX_List mtlx = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装媒体类型信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_mtlx.ReadObject(ms);
                mtlx = (MTLX_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>完成封装媒体类型信息");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return mtlx;
        }

        /// <summary>
        /// 动态获取应用类型信息
        /// </summary>
        /// <returns></returns>
        public static UsingType_List UsType(string scheme_id)
        {
            UsingType_List usTp = null;
            InfoLog.WriteLog("获取服务器信息==>开始获取版本ID为" + scheme_id + "的应用类型信息");
            String webJson = "";
            // scheme_id is appended unescaped as the only query parameter.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/apptype/get_apptype?scheme_id=" + scheme_id, ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                InfoLog.WriteLog("获取服务器信息==>获取版本ID为" + scheme_id + "的媒体类型信息成功");
                usTp = ManageUsType(infoWeb);
                return usTp;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>获取版本ID为" + scheme_id + "的媒体类型信息为空");
                return null;
            }
        }

        /// <summary>
        /// 封装应用类型信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static UsingType_List ManageUsType(string json)
        {
            // Same deserialization steps as ManageXD, with UsingType_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_mtlx = new DataContractJsonSerializer(typeof(UsingType_List));
            StreamWriter sw = new StreamWriter(ms);
            UsingType_List mtlx = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装媒体类型信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_mtlx.ReadObject(ms);
                mtlx = (UsingType_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>完成封装媒体类型信息");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return mtlx;
        }

        /// <summary>
        /// 动态获取组信息
        /// </summary>
        /// <returns></returns>
        public static Group_list Group()
        {
            Group_list group = null;
            String webJson = "";
            // Same fetch-then-parse flow as XD; an empty or failed reply returns null.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/resource/getGroupList?random_num=527109", ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                InfoLog.WriteLog("获取服务器信息==>获取组信息成功");
                group = ManageGroup(infoWeb);
                return group;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>获取组信息为空");
                return null;
            }
        }

        /// <summary>
        /// 封装组信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static Group_list ManageGroup(string json)
        {
            // Same deserialization steps as ManageXD, with Group_list as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_group = new DataContractJsonSerializer(typeof(Group_list));
            StreamWriter sw = new StreamWriter(ms);
            Group_list group = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装组信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_group.ReadObject(ms);
                group = (Group_list)obj1;
                InfoLog.WriteLog("获取服务器信息==>封装组信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return group;
        }

        /// <summary>
        /// 动态获取当前教师的任课计划班级信息
        /// </summary>
        /// <returns></returns>
        public static TestClass_List TeachClass(string currentPersonID)
        {
            TestClass_List testClass = null;
            String webJson = "";
            // currentPersonID is appended unescaped. The result type is TestClass_List, whatever
            // the method name suggests.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/teacher/classList?random_num=1232412&currentPersonID=" + currentPersonID, ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                InfoLog.WriteLog("获取服务器信息==>获当前教师的任课计划班级信息成功");
                testClass = ManageTeachClass(infoWeb);
                return testClass;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>获当前教师的任课计划班级信息为空");
                return null;
            }
        }

        /// <summary>
        /// 封装当前教师的任课计划班级信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static TestClass_List ManageTeachClass(string json)
        {
            // Same deserialization steps as ManageXD, with TestClass_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_testClass = new DataContractJsonSerializer(typeof(TestClass_List));
            StreamWriter sw = new StreamWriter(ms);
            TestClass_List testClass = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装组信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_testClass.ReadObject(ms);
                testClass = (TestClass_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>封装组信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return testClass;
        }

        /// <summary>
        /// 动态获取当前教师的主题列表信息
        /// </summary>
        /// <returns></returns>
        public static Topic_List TeachTopic(string currentPersonID)
        {
            Topic_List Topic = null;
            String webJson = "";
            // currentPersonID is appended unescaped before the fixed random_num value.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/topic/getALLTopicListByTeacherID?currentPersonID=" + currentPersonID + "&random_num=421546", ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                InfoLog.WriteLog("获取服务器信息==>获取获取当前教师的主题列表信息成功");
                Topic = ManageTeachTopic(infoWeb);
                return Topic;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>获取获取当前教师的主题列表信息为空");
                return null;
            }
        }

        /// <summary>
        /// 封装当前教师的主题列表信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static Topic_List ManageTeachTopic(string json)
        {
            // Same deserialization steps as ManageXD, with Topic_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_topic = new DataContractJsonSerializer(typeof(Topic_List));
            StreamWriter sw = new StreamWriter(ms);
            Topic_List topic = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装获取当前教师的主题列表信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_topic.ReadObject(ms);
                topic = (Topic_List)obj1;
                InfoLog.WriteLog("获取服务器信息错误==>封装获取当前教师的主题列表信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息==>" + ex.Message);
            }
            return topic;
        }

        /// <summary>
        /// 通过动态匹配名称获取相应的学段ID和学科ID
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public static XmlMsg FindCurrentID(string name)
        {
            // Linear scan of Globals.ThisAddIn.XmlIdMsg for the first entry whose Name equals the
            // argument by ordinal, case-sensitive string equality. With duplicate names the
            // earliest entry wins, and with no match the result is null.
            XmlMsg xmlCur = null;
            foreach (XmlMsg item in Globals.ThisAddIn.XmlIdMsg)
            {
                if (item.Name == name)
                {
                    xmlCur = item;
                    // Stopping at the first hit is what makes earlier entries win over later
                    // duplicates.
                    break;
                }
            }
            if (xmlCur!=null)
            {
                InfoLog.WriteLog("获取名称为：" + name + "的学段ID为：" + xmlCur.XdID+"，学科ID为：" + xmlCur.XkID);
            }
            else
            {
                InfoLog.WriteLog("获取名称为：" + name + "的信息为空");
            }
            return xmlCur;
        }


        /// <summary>
        /// 动态获取我的备课资源列表
        /// </summary>
        /// <returns></returns>
        public static Prepare_List CloudPrepareClass(string view, string bType, string rtype, string res_type, string nid, string is_root, string cnode, string pageNumber, string keyword, string scheme_id, string sort_type, string sort_num, string beike_type)
        {
            Prepare_List cloudPrepare = null;
            // The keyword is sent as Base64 of its UTF-8 bytes, so non-ASCII text travels as plain
            // ASCII. A "+" in the Base64 output is replaced by "%2B", so the server's query parser
            // does not read it as a space. For example, "~~~" gives "fn5+" and then "fn5%2B". The
            // "/" and "=" characters are left as they are.
            string keywordbase64;
            //对中文进行编码转换
            if (!string.IsNullOrEmpty(keyword))
            {
                byte[] keywordbyte = Encoding.UTF8.GetBytes(keyword);
                keywordbase64 = Convert.ToBase64String(keywordbyte);
                if (keywordbase64.IndexOf("+") != -1)
                {
                    keywordbase64 = keywordbase64.Replace("+", "%2B");
                }
            }
            else
            {
                // An empty or null keyword becomes an empty keyword parameter rather than being
                // left out of the query.
                keywordbase64 = "";
            }
            String webJson = "";
            // pageSize is fixed at 20 here, and all other arguments are appended unescaped apart
            // from the encoded keyword.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/personal/getResourceMyList?view=" + view + "&bType=" + bType + "&rtype=" + rtype + "&res_type=" + res_type + "&nid=" + nid + "&is_root=" + is_root + "&cnode=" + cnode + "&pageSize=20&pageNumber=" + pageNumber + "&keyword=" + keywordbase64 + "&scheme_id=" + scheme_id + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&beike_type=" + beike_type + "&app_type_id=0&random_num=770272", ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                // webJson holds WebMessage's error text. WebMessage writes it only in its catch,
                // where it also returns "", so a non-empty body normally comes with an empty
                // webJson.
                if (!String.IsNullOrEmpty(webJson))
                {
                    InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                    MessageBox.Show(webJson);
                    return null;
                }
                InfoLog.WriteLog("获取服务器信息==>获取我的备课信息成功");
                cloudPrepare = ManageCloudPrepare(infoWeb);
                return cloudPrepare;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取我的备课信息为空");
                // On failure the box shows the error text collected by WebMessage. If the server
                // returned an empty body without an exception, webJson is still "" and the box is
                // empty.
                MessageBox.Show(webJson);
                return null;
            }
        }

        /// <summary>
        /// 封装资源信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static Prepare_List ManageCloudPrepare(string json)
        {
            // Same deserialization steps as ManageXD, with Prepare_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_cloudPrepare = new DataContractJsonSerializer(typeof(Prepare_List));
            StreamWriter sw = new StreamWriter(ms);
            Prepare_List cloudPrepare = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装资源信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_cloudPrepare.ReadObject(ms);
                cloudPrepare = (Prepare_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>封装资源信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return cloudPrepare;
        }

        /// <summary>
        /// 动态获取备课资源列表
        /// </summary>
        /// <returns></returns>
        public static Prepare_List PrepareClass(string view, string nid, string is_root, string pageNumber, string keyword, string scheme_id, string sort_type, string sort_num, string beike_type, string cnode, string rtype = "0", string res_type = "2", string pageSize = "20")
        {
            Prepare_List prepare = null;
            // The keyword is encoded the same way as in CloudPrepareClass: UTF-8, then Base64,
            // then "+" replaced by "%2B".
            string keywordbase64;
            //对中文进行编码转换
            if (!string.IsNullOrEmpty(keyword))
            {
                byte[] keywordbyte = Encoding.UTF8.GetBytes(keyword);
                keywordbase64 = Convert.ToBase64String(keywordbyte);
                if (keywordbase64.IndexOf("+") != -1)
                {
                    keywordbase64 = keywordbase64.Replace("+", "%2B");
                }
            }
            else
            {
                keywordbase64 = "";
            }
            String webJson = "";
            // rtype, res_type and pageSize take the defaults "0", "2" and "20" unless the caller
            // overrides them. This method queries the resource list path rather than the personal
            // path used by CloudPrepareClass.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/resource/getResourceList?view=" + view + "&rtype=" + rtype + "&res_type=" + res_type + "&nid=" + nid + "&is_root=" + is_root + "&cnode=" + cnode + "&pageSize=" + pageSize + "&pageNumber=" + pageNumber + "&keyword=" + keywordbase64 + "&scheme_id=" + scheme_id + "&sort_type=" + sort_type + "&sort_num=" + sort_num + "&beike_type=" + beike_type + "&app_type_id=0&random_num=5944418", ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                if (!String.IsNullOrEmpty(webJson))
                {
                    InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                    MessageBox.Show(webJson);
                    return null;
                }
                InfoLog.WriteLog("获取服务器信息==>获取云备课列表信息成功");
                // Both list methods deserialize into Prepare_List, through separate but equivalent
                // Manage* methods.
                prepare = ManagePrepareClass(infoWeb);
                return prepare;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取云备课列表信息为空");
                MessageBox.Show(webJson);
                return null;
            }
        }

        /// <summary>
        /// 封装备课列表信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static Prepare_List ManagePrepareClass(string json)
        {
            // Same deserialization steps as ManageXD, with Prepare_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_group = new DataContractJsonSerializer(typeof(Prepare_List));
            StreamWriter sw = new StreamWriter(ms);
            Prepare_List group = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装获取备课列表信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_group.ReadObject(ms);
                group = (Prepare_List)obj1;
                InfoLog.WriteLog("获取服务器信息错误==>封装获取备课列表信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息==>" + ex.Message);
            }
            return group;
        }

        /// <summary>
        /// 动态获取资源包信息
        /// </summary>
        /// <returns></returns>
        public static Bag_List BagClass(string bag_id)
        {
            Bag_List cloudPrepare = null;
            InfoLog.WriteLog("获取服务器信息==>开始获取资源包信息");
            String webJson = "";
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/resource/getPackageById?bag_id=" + bag_id, ref webJson);
            // The whole response body is written to the log before it is checked, so large package
            // replies end up in the log file in full.
            InfoLog.WriteLog("服务器返回资源包Json为==>" + infoWeb);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                if (!String.IsNullOrEmpty(webJson))
                {
                    InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                    MessageBox.Show(webJson);
                    return null;
                }
                InfoLog.WriteLog("获取服务器信息==>获取资源包信息成功");
                // This call resolves to the private method Bag_List declared below. Inside that
                // method, typeof(Bag_List) and the cast still name the entity type, so renaming
                // either one needs care.
                cloudPrepare = Bag_List(infoWeb);
                return cloudPrepare;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                MessageBox.Show(webJson);
                return null;
            }
        }

        /// <summary>
        /// 封装资源包信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static Bag_List Bag_List(string json)
        {
            // Same deserialization steps as ManageXD, with the Bag_List type as the target.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_group = new DataContractJsonSerializer(typeof(Bag_List));
            StreamWriter sw = new StreamWriter(ms);
            Bag_List group = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装资源包信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_group.ReadObject(ms);
                group = (Bag_List)obj1;
                InfoLog.WriteLog("获取服务器信息错误==>封装获取资源包信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息==>" + ex.Message);
            }
            return group;
        }

        /// <summary>
        /// 获取签名信息
        /// </summary>
        /// <param name="json"></param>
        /// <param name="signReturn"></param>
        /// <returns></returns>
        public static int GetSignatureInfos(string json, ref SignatureReturn signReturn)
        {
            // Parses JSON the caller already has and makes no request. It returns 1 for null or
            // empty input and leaves signReturn untouched in that case. It returns 0 when parsing
            // succeeds, and 4 with signReturn set to null when it fails.
            if (string.IsNullOrEmpty(json)) return 1;
            int ret = 0;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs = new DataContractJsonSerializer(typeof(SignatureReturn));
            StreamWriter sw = new StreamWriter(ms);
            try
            {
                InfoLog.WriteLog("获取服务器信息==>获取签名信息开始");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs.ReadObject(ms);
                signReturn = (SignatureReturn)obj1;
                InfoLog.WriteLog("获取服务器信息==>获取签名信息成功");
            }
            catch (Exception ex)
            {
                signReturn = null;
                InfoLog.WriteLog("获取服务器信息：签名信息==>" + ex.Message);
                // 4 matches the failure code used by WebMessageEx and SecondaryUpdateBeike, so
                // callers can test a single value.
                ret = 4;
            }
            return ret;
        }

        /// <summary>
        /// 云备课第2版获取当前教师工作室信息
        /// </summary>
        /// <returns></returns>
        public static CurrentWorkroom_List CurrentWorkroom(string person_id)
        {
            CurrentWorkroom_List cloudPrepare = null;
            String webJson = "";
            // person_id is appended unescaped, and the reply goes through the same error-box flow
            // as CloudPrepareClass.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/workroom/getWorkroomByPersonId?person_id=" + person_id, ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                if (!String.IsNullOrEmpty(webJson))
                {
                    InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                    MessageBox.Show(webJson);
                    return null;
                }
                InfoLog.WriteLog("获取服务器信息==>获取资源信息成功");
                cloudPrepare = ManageCurrentWorkroom(infoWeb);
                return cloudPrepare;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                MessageBox.Show(webJson);
                return null;
            }
        }

        /// <summary>
        /// 封装资源信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static CurrentWorkroom_List ManageCurrentWorkroom(string json)
        {
            // Same deserialization steps as ManageXD, with CurrentWorkroom_List as the target
            // type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_cloudPrepare = new DataContractJsonSerializer(typeof(CurrentWorkroom_List));
            StreamWriter sw = new StreamWriter(ms);
            CurrentWorkroom_List cloudPrepare = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装资源信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_cloudPrepare.ReadObject(ms);
                cloudPrepare = (CurrentWorkroom_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>封装资源信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return cloudPrepare;
        }

        /// <summary>
        /// 云备课第2版获取当前教师工作室详细信息
        /// </summary>
        /// <returns></returns>
        public static WorkroomDetail_List WorkroomDetail(string workroom_id, string person_id)
        {
            WorkroomDetail_List cloudPrepare = null;
            String webJson = "";
            // The path here is evredor_yy/workroom without the ypt segment, as it is in
            // TeachersByWSS and WorkRoomRes.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/workroom/getWorkroomDetailByWorkroomId?workroom_id=" + workroom_id + "&person_id=" + person_id, ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                if (!String.IsNullOrEmpty(webJson))
                {
                    InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                    MessageBox.Show(webJson);
                    return null;
                }
                InfoLog.WriteLog("获取服务器信息==>获取资源信息成功");
                cloudPrepare = ManageWorkroomDetail(infoWeb);
                return cloudPrepare;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                MessageBox.Show(webJson);
                return null;
            }
        }

        /// <summary>
        /// 封装资源信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static WorkroomDetail_List ManageWorkroomDetail(string json)
        {
            // Same deserialization steps as ManageXD, with WorkroomDetail_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_Prepare = new DataContractJsonSerializer(typeof(WorkroomDetail_List));
            StreamWriter sw = new StreamWriter(ms);
            WorkroomDetail_List cloudPrepare = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装资源信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_Prepare.ReadObject(ms);
                cloudPrepare = (WorkroomDetail_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>封装资源信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return cloudPrepare;
        }


        /// <summary>
        /// 云备课第2版根据工作室、学段ID和学科ID获取工作室的所有教师信息
        /// </summary>
        /// <returns></returns>
        public static TeachersByWSS_List TeachersByWSS(string workroom_id, string stage_id, string subject_id, string pageSize = "10000", string pageNumber = "1")
        {
            TeachersByWSS_List cloudPrepare = null;
            String webJson = "";
            // With the defaults pageSize "10000" and pageNumber "1", the call asks for the first
            // page with room for up to 10000 teachers.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/workroom/getTeachersByWSS?workroom_id=" + workroom_id + "&stage_id=" + stage_id + "&subject_id=" + subject_id + "&pageSize=" + pageSize + "&pageNumber=" + pageNumber, ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                if (!String.IsNullOrEmpty(webJson))
                {
                    InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                    MessageBox.Show(webJson);
                    return null;
                }
                InfoLog.WriteLog("获取服务器信息==>获取资源信息成功");
                cloudPrepare = ManageTeachersByWSS(infoWeb);
                return cloudPrepare;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                MessageBox.Show(webJson);
                return null;
            }
        }

        /// <summary>
        /// 封装资源信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static TeachersByWSS_List ManageTeachersByWSS(string json)
        {
            // Same deserialization steps as ManageXD, with TeachersByWSS_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_cloudPrepare = new DataContractJsonSerializer(typeof(TeachersByWSS_List));
            StreamWriter sw = new StreamWriter(ms);
            TeachersByWSS_List cloudPrepare = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装资源信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_cloudPrepare.ReadObject(ms);
                cloudPrepare = (TeachersByWSS_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>封装资源信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return cloudPrepare;
        }


        /// <summary>
        /// 云备课第2版根据教师ID和个人ID查询教师基本信息和工作计划
        /// </summary>
        /// <returns></returns>
        public static TeacherById_List TeacherById(string teacher_id, string person_id)
        {
            TeacherById_List cloudPrepare = null;
            String webJson = "";
            // teacher_id and person_id are appended unescaped under the ypt/workroom path.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/ypt/workroom/getTeacherById?teacher_id=" + teacher_id + "&person_id=" + person_id, ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                if (!String.IsNullOrEmpty(webJson))
                {
                    InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                    MessageBox.Show(webJson);
                    return null;
                }
                InfoLog.WriteLog("获取服务器信息==>获取资源信息成功");
                cloudPrepare = ManageTeacherById(infoWeb);
                return cloudPrepare;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                MessageBox.Show(webJson);
                return null;
            }
        }

        /// <summary>
        /// 封装资源信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static TeacherById_List ManageTeacherById(string json)
        {
            // Same deserialization steps as ManageXD, with TeacherById_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_cloudPrepare = new DataContractJsonSerializer(typeof(TeacherById_List));
            StreamWriter sw = new StreamWriter(ms);
            TeacherById_List cloudPrepare = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装资源信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_cloudPrepare.ReadObject(ms);
                cloudPrepare = (TeacherById_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>封装资源信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return cloudPrepare;
        }


        /// <summary>
        /// 云备课第2版中获取工作室资源列表
        /// </summary>
        /// <returns></returns>
        public static GetWorkRoomRes_List WorkRoomRes(string res_cascade_type, string type_id, string res_type, string teacher_id, string pageNumber, string club_id, string pageSize = "20")
        {
            GetWorkRoomRes_List cloudPrepare = null;
            String webJson = "";
            // pageSize defaults to "20", and every other argument is appended unescaped in the
            // order shown.
            String infoWeb = WebMessage("http://" + Globals.ThisAddIn.GlobalIp + "/evredor_yy/workroom/getWorkRoomResList?res_cascade_type=" + res_cascade_type + "&type_id=" + type_id + "&res_type=" + res_type + "&teacher_id=" + teacher_id + "&pageSize=" + pageSize + "&pageNumber=" + pageNumber + "&club_id=" + club_id, ref webJson);
            if (!String.IsNullOrEmpty(infoWeb))
            {
                if (!String.IsNullOrEmpty(webJson))
                {
                    InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                    MessageBox.Show(webJson);
                    return null;
                }
                InfoLog.WriteLog("获取服务器信息==>获取资源信息成功");
                cloudPrepare = ManageWorkRoomRes(infoWeb);
                return cloudPrepare;
            }
            else
            {
                InfoLog.WriteLog("获取服务器信息==>**获取资源信息为空");
                MessageBox.Show(webJson);
                return null;
            }
        }

        /// <summary>
        /// 封装资源信息
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        private static GetWorkRoomRes_List ManageWorkRoomRes(string json)
        {
            // Same deserialization steps as ManageXD, with GetWorkRoomRes_List as the target type.
            if (string.IsNullOrEmpty(json)) return null;
            MemoryStream ms = new MemoryStream();
            DataContractJsonSerializer djs_cloudPrepare = new DataContractJsonSerializer(typeof(GetWorkRoomRes_List));
            StreamWriter sw = new StreamWriter(ms);
            GetWorkRoomRes_List cloudPrepare = null;
            try
            {
                InfoLog.WriteLog("获取服务器信息==>开始封装资源信息");
                sw.Write(json);
                sw.Flush();
                ms.Position = 0;
                object obj1 = djs_cloudPrepare.ReadObject(ms);
                cloudPrepare = (GetWorkRoomRes_List)obj1;
                InfoLog.WriteLog("获取服务器信息==>封装资源信息成功");
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog("获取服务器信息错误==>" + ex.Message);
            }
            return cloudPrepare;
        }

        /// <summary>
        /// 功能: 获取服务端二次更新
        /// </summary>
        /// <param name="server"></param>
        /// <param name="path"></param>
        /// <param name="resourceId"></param>
        /// <param name="file_id"></param>
        /// <param name="extention"></param>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public static int SecondaryUpdateBeike(string server, string path, string resourceId, string file_id, string extention, ref string errMsg)
        {
            // Status contract: 1 with errMsg "NullParameters!" when any of the five strings is
            // null or empty; 4 when the request fails or returns an empty body; 0 when any
            // non-empty body comes back. The body's content is not inspected.
            if (string.IsNullOrEmpty(server) || string.IsNullOrEmpty(path) || string.IsNullOrEmpty(resourceId) || string.IsNullOrEmpty(file_id) || string.IsNullOrEmpty(extention))
            {
                errMsg = "NullParameters!";
                return 1;
            }
            int ret = 0;
            string url = string.Empty;
            try
            {
                url += server.StartsWith("http://") ? server : "http://" + server;
                url += server.EndsWith("/") ? "" : "/";
                url += path.StartsWith("/") ? path.Substring(1) : path;
                url += path.EndsWith("/") ? "" : "/";
                url += "?resource_id_int=" + resourceId;
                url += "&file_id=" + file_id;
                url += "&extension=" + extention;
                // errMsg is passed through, so WebMessage writes its error text into it on
                // failure. The request also carries the static login cookie.
                string retJson = WebMessage(url, ref errMsg);
                if (string.IsNullOrEmpty(retJson))
                {                   
                    ret = 4;
                }
            }
            catch (Exception ex)
            {
                InfoLog.WriteLog(ex.Message);
                ret = 4;
            }
            return ret;
        }
    }
}
