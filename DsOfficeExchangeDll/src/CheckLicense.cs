/*
 * Decides per product whether a license is valid and records the outcome on each ProductBean in
 * the list. Check reads the server's JSON verdict first. Any failure there hands the list to
 * LocalCheck, which decrypts the local license file. Products still failing fall through to
 * SetOfflineCount, which spends a per-product offline-use counter kept in an XML file. Each stage
 * skips items an earlier stage already passed, and appends to ErrorMessage rather than replacing
 * it, so a product's message collects the reasons from every stage it failed. Messages for the
 * whole run go to ParaConfig.LogList.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Xml;
using DsOfficeExchangeDll.com.evredor.Bean;
using DsOfficeExchangeDll.com.evredor.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace DsOfficeExchangeDll.com.evredor.Action
{
    public class CheckLicense
    {
        /// <summary>
        /// 验证产品
        /// </summary>
        public static ArrayList Check(ArrayList proList, JObject obj)
        {
        
          // A null response means no server verdict was obtained, so the whole list goes straight
          // to local checking (the else branch).
          if(obj != null)
          {
              string isSuccess = "";
              string version = "";
              string msg = "";

              string errorList = "";
              bool serCheckFlag = true;
              bool proCheckFlag = true;

              //验证服务器反馈信息
              try
              {
                  // A missing key makes the JObject indexer yield null, so ToString throws
                  // NullReferenceException; the catch turns that into a server-level failure for
                  // every product.
                  isSuccess = obj["is_success"].ToString();
                  version = obj["version"].ToString();
                  msg = obj["message"].ToString();
              }
              catch (NullReferenceException)
              {
                  errorList = "服务器验证信息为空！";
                  serCheckFlag = false;            
              }

              // A server-level failure takes priority over per-product results: every item then
              // gets the same errorList text and result 0.
              if (isSuccess.Equals("0"))
              {
                  errorList = "网络验证失败：" + msg;
                  serCheckFlag = false;
              }  
              else if(!version.Equals(ParaConfig.Version))
              {
                  errorList = "DLL与许可文件版本不匹配！";
                  serCheckFlag = false;
              }

              if (!errorList.Equals(""))
              {
                  ParaConfig.LogList.Add(errorList);
              }
              
              // CheckResult 1 means passed and 0 means failed; CheckType records which stage
              // passed it (1 server, 2 local file, 3 offline count).
              foreach (ProductBean item in proList)
              {
                  //获取产品单位key
                  string keyN = item.KeyN;
                  if (!serCheckFlag)
                  {
                        item.ErrorMessage = errorList;
                        item.CheckResult = 0;
                  }
                  else
                  {
                      // A product absent from itembeanMap yields null, so ToObject throws, and a
                      // non-numeric is_anonymous makes int.Parse throw. Both land in the catch
                      // below and mark the item as not installed on the server.
                      try
                      {
                          //将获取的产品KEY做成一个Bean
                          ItemBean itembean = obj["itembeanMap"][keyN].ToObject<ItemBean>();
                          int success = itembean.is_success;
                          //0：失败，1：成功
                          if (success == 1)
                          {
                              item.CheckResult = 1;
                              item.CheckType = 1;
                              item.IsAnonymous = int.Parse(itembean.is_anonymous);
                          }
                          else
                          {
                              item.CheckResult = 0;
                              if(itembean.message.Equals(""))
                              {
                                  item.ErrorMessage = "网络验证失败！";
                              }
                              else
                              {
                                  item.ErrorMessage = itembean.message;
                              }
                                
                              // One failed product is enough to send the whole list to local
                              // checking. Items already passed are skipped there.
                              proCheckFlag = false;
                          }

                      }
                      catch (Exception)
                      {
                          item.ErrorMessage = "服务器端未安装该产品！";
                          item.CheckResult = 0;
                          proCheckFlag = false;
                      }
                  }


              }

              //服务器验证失败走离线
              if (!serCheckFlag || !proCheckFlag)
              {
                  ParaConfig.LogList.Add("存在网络验证失败的产品，走本地验证");
                  // isCheckOffline is true here, so products that also fail locally can still be
                  // passed by spending offline uses.
                  proList = LocalCheck(proList,true);
              }
          }
              else
          {
              proList = LocalCheck(proList, true);
          }

            return proList;
        }


        /// <summary>
        /// 离线验证本地文件
        /// </summary>
        /// <param name="proList"></param>
        /// <returns></returns>
        public static ArrayList LocalCheck(ArrayList proList, bool isCheckOffline)
        {

            // The license file sits in ParaConfig.FilePath; a missing file skips to the else
            // branch, where only the offline counter can pass a product.
            string fileName = ParaConfig.FilePath + "\\" + ParaConfig.LocalLicenseFile;
            
            if (File.Exists(fileName))
            {
                FileStream fs = null;
                StreamReader sr = null;
                try
                {
                    fs = File.OpenRead(fileName);
                    sr = new StreamReader(fs, Encoding.UTF8);
                    string str = sr.ReadToEnd();
                    // Both streams are closed here on success; the catch closes them again if
                    // reading or decoding threw before this point.
                    fs.Close();
                    sr.Close();

                    //对许可文件解密
                    string strCode = str.Substring(str.IndexOf("注册码如下，请不要进行修改", StringComparison.Ordinal) + "注册码如下，请不要进行修改".Length).Trim().Replace("\r\n", "");
                    // The registration code is the text after the marker phrase, with line breaks
                    // removed; only its first comma-separated segment is decrypted, and the result
                    // must be XML.
                    string tmp = strCode.Split(',')[0];
                    string s = DsUtility.DESDeCode(tmp, DsUtility.DES_Key);

   
                    XmlDocument doc = new XmlDocument();
                    // With a null resolver, LoadXml does not fetch external DTDs or entities
                    // referenced by the decrypted text.
                    doc.XmlResolver = null;
                    doc.LoadXml(s);

                    //判断本地文件验证是否通过
                    bool localResult = false;
                    var fileNode = doc.SelectSingleNode("root");
                    string errstr;
                    // CheckBaseInfo validates the root node once; if it fails, its errstr is
                    // appended to every product not already passed.
                    bool reinfo = DesXml.CheckBaseInfo(fileNode, out errstr);

                   
                    foreach (ProductBean item in proList)
                    {
                        // Products passed by the server keep their result and are not touched by
                        // the local file.
                        if (item.CheckResult == 1)
                        {
                            continue;
                        }

                        // -1 marks anonymous and login status as unknown, since only the server
                        // response supplies them.
                        item.IsAnonymous = -1;
                        item.IsLogin = -1;

                        string keyN = item.KeyN;
                        if (reinfo)
                        {
                            // The license entry is matched by its keyn attribute equal to the
                            // product key.
                            var productNode = doc.SelectSingleNode("root/item[@keyn='" + keyN + "']");
                            if (productNode != null)
                            {
                                DesXml des = new DesXml(productNode);

                                if (des.Keyn == keyN)
                                {
                                    if (des.Licenseflag)
                                    {
                                        item.CheckResult = 1;
                                        item.CheckType = 2;

                                        // 本地文件头上记录此次验证的时间
                                        DateTime dtNow = DateTime.Now;
                                        // Each successful local pass rewrites the last-check time,
                                        // recorded as a short time string, through
                                        // DesXml.UpdateLastTime.
                                        DesXml.UpdateLastTime(dtNow.ToShortTimeString());
                                    }
                                    else
                                    {
                                        item.CheckResult = 0;
                                        item.ErrorMessage = item.ErrorMessage + des.Errstr;
                                        // localResult becomes true if any product fails locally;
                                        // that alone triggers the offline-count fallback below.
                                        localResult = true;
                                    }
                                    // EndTime is copied whether or not the license flag is set, so
                                    // an expired product still reports its end date.
                                    item.EndTime = des.Dt;
                                }
                                else
                                {
                                    item.CheckResult = 0;
                                    item.ErrorMessage = item.ErrorMessage + "未找到该产品证书！";
                                    localResult = true;
                                }
                            }
                            else
                            {
                                item.CheckResult = 0;
                                item.ErrorMessage = item.ErrorMessage + "未找到该产品证书！";
                                localResult = true;
                            }
                        }
                        else
                        {
                            item.CheckResult = 0;
                            item.ErrorMessage = item.ErrorMessage + errstr;                        
                            localResult = true;

                        }

                    }

                    //	本地验证失败 且本次检查产品为可检查产品才走离线认证
                    if (localResult && isCheckOffline)
                    {
                        ParaConfig.LogList.Add("部分产品本地验证失败，走离线认证");
                        proList = SetOfflineCount(proList);
                    }
                }
                catch (Exception exception)
                {
                    // On any exception the error text is appended to every product, including ones
                    // already passed. The method then returns without offline fallback.
                    foreach (ProductBean item in proList)
                    {
                        item.ErrorMessage = item.ErrorMessage + "本地验证程序异常！";
                    }

                    ParaConfig.LogList.Add("本地验证失败，走离线认证" + exception.ToString());

                    if (fs != null)
                    {
                        fs.Close();
                    }
                    if (sr != null)
                    {
                        sr.Close();
                    }
                    return proList;
                }

            }
            else//	本地许可文件不存在
            {

                ParaConfig.LogList.Add("本地许可文件不存在");

                // Every product gets the missing-file message, even ones the server already
                // passed, though their CheckResult stays 1.
                foreach (ProductBean item in proList)
                {
                    item.ErrorMessage = item.ErrorMessage + "本地许可文件不存在！";

                }

                //	本次检查产品为可检查产品才走离线认证
                if (isCheckOffline)
                {
                    ParaConfig.LogList.Add("本地许可文件不存在，走离线认证");
                    proList = SetOfflineCount(proList);
                }
            }

            return proList;
        }



        /// <summary>
        /// 验证产品离线使用
        /// </summary>
        /// <param name="proList"></param>
        /// <returns></returns>
        public static ArrayList SetOfflineCount(ArrayList proList)
        {
            // A null list is returned unchanged without opening the XML file.
            if (proList != null)
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                string path = ParaConfig.FilePath + "\\" + ParaConfig.OfficeXml;

                // The counters file is loaded once, edited in memory for all products and saved
                // once at the end, so it is rewritten even when nothing changed.
                doc.Load(path);

                foreach (ProductBean item in proList)
                {
                    // Only items still at 0 are candidates; passed items keep their status and
                    // count.
                    if (item.CheckResult != 0)//当前验证失败的才去验证离线使用
                        continue;

                    item.IsAnonymous = -1;
                    item.IsLogin = -1;

                    
                    // Items whose CloudVersion is "true" are never passed offline and keep result
                    // 0.
                    if (item.CloudVersion == "true")
                        continue;


                    var attSet = doc.SelectSingleNode("DsProduct/product[@id='" + item.KeyN + "']");

                    if (attSet != null)
                    {
                        if (attSet.Attributes != null)
                        {
                            // In the stored count, "-1" means offline use has not started and "0"
                            // means it is used up. Example with ParaConfig.OfflineCount 5: "-1"
                            // passes and stores 4, then 4 passes and stores 3, and so on until "1"
                            // passes and stores 0. The next check then fails with the zero-count
                            // message.
                            string offlineCount = attSet.Attributes["offlineCount"].Value;

                            if (offlineCount.Equals("-1"))
                            {
                                item.OfflineCount = ParaConfig.OfflineCount - 1;
                                item.CheckType = 3;
                                item.CheckResult = 1;
                                var el = (XmlElement)attSet;
                                el.SetAttribute("offlineCount", item.OfflineCount+"");
                            }
                            else if (offlineCount.Equals("0"))
                            {
                                item.OfflineCount = 0;
                                item.ErrorMessage = item.ErrorMessage + "离线使用次数为0次！";
                            }
                            else
                            {
                                // A stored value that is not an integer makes int.Parse throw, and
                                // the exception leaves this method unhandled.
                                item.OfflineCount = int.Parse(offlineCount)-1;
                                item.CheckType = 3;
                                item.CheckResult = 1;
                                var el = (XmlElement)attSet;
                                el.SetAttribute("offlineCount", item.OfflineCount + "");
                            }
                        }

                    }
                }
                doc.Save(path);

            }


            return proList;
        }


        /// <summary>
        /// 证书登记产品后获离线使用次数复位
        /// </summary>
        /// <param name="keyN"></param>
        public static void ResetOfflineCount(string keyN)
        {
            // Writes "-1" back for the given product, so its next offline fallback starts again
            // from ParaConfig.OfflineCount.
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            string path = ParaConfig.FilePath + "\\" + ParaConfig.OfficeXml;

            doc.Load(path);

            var attSet = doc.SelectSingleNode("DsProduct/product[@id='" + keyN + "']");

            var el = (XmlElement)attSet;
            el.SetAttribute("offlineCount", "-1");

            doc.Save(path);
        }

        /// <summary>
        /// 获取server端的注册信息
        /// </summary>
        /// <param name="ip"></param>
        /// <returns></returns>
        public static string GetServerRegInfo(string ip)
        {
            string result = "";
            try
            {

                // The request is a POST with no body to a fixed path on the given host over plain
                // HTTP, timing out after ParaConfig.TimeOut.
                string url = "http://" + ip + "/jxpt/productonline/getServerRegInfo";


                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/x-www-form-urlencoded";
                request.Proxy = null;
                request.Headers.Add(HttpRequestHeader.AcceptEncoding, "gzip,deflate");
                request.Timeout = ParaConfig.TimeOut;
                request.UserAgent = "User-Agent: Mozilla/4.0 (compatible; MSIE 6.0; Windows NT 5.2; .NET CLR 1.0.3705;)";
                request.Accept = "*/*";
                request.KeepAlive = true;
                request.Headers.Add("Accept-Language", "zh-cn,en-us;q=0.5");
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    // The body is decompressed by hand when the response declares gzip; otherwise
                    // it is read as UTF-8 text.
                    if (response.ContentEncoding.ToLower().Contains("gzip"))
                    {
                        using (GZipStream stream = new GZipStream(response.GetResponseStream(), CompressionMode.Decompress))
                        {
                            using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                            {
                                result = reader.ReadToEnd();
                            }
                        }
                    }
                    else
                    {
                        using (Stream stream = response.GetResponseStream())
                        {
                            if (stream != null)
                                using (StreamReader reader = new StreamReader(stream, Encoding.UTF8))
                                {
                                    result = reader.ReadToEnd();
                                }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // Any network or read failure returns an empty string, so callers cannot tell a
                // failure from an empty body.
                return "";
            }
            return result;
        }


        private static void JsonSerialize(string json)
        {
        }
    }
}
