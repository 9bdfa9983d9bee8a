/*
 * Reads and writes two XML files kept under the user's roaming application-data folder. The
 * reference file holds connection, proxy, login and display settings as attributes of its root
 * element, and the office file holds product elements with Edition children, one per mode. Each
 * reader loads a file into an XmlDocument through a StreamReader, copies attributes into a
 * dictionary, list or array, and returns what it has collected even when an error cuts it short.
 * The login and proxy writers hand a dictionary of attribute values to UpdateXmlProperty, which
 * edits a .bak copy and then copies it over the original. ChangeXmlTreeMsg keeps the last written
 * tree in a static field that later reads check first, and GetSavePath fills
 * ThisAddIn.SaveFilePath from the registry.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace SolroRa.Interfaces
{
    /// <summary>
    /// Holds only static helpers, apart from xmlElementNodeIsExist, which is an instance method and
    /// needs an object to call it. The helpers share no state except the two file paths and the
    /// cached tree record.
    /// </summary>
    class GetXmlMessage
    {
        /// <summary>
        /// 文件存储地址
        /// </summary>
        public static string FolderPath_Reference = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\RenbeToProduct1.0\DsProductReference.xml";
        /// <summary>
        /// 产品及树结构信息存储
        /// </summary>
        public static string FolderPath_Office = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + @"\RenbeToProduct1.0\DsProduct_Office.xml";
        /// <summary>
        /// Set only by the write paths of ChangeXmlTreeMsg and read by its read path. It is null
        /// until the first write in this process, so a read made before any write always goes to
        /// the file.
        /// </summary>
        private static RecordXmlTree _lastRecordXmlTree = null;   


        /// <summary>
        /// UpdateXmlProperty returns these values cast to int. ChangeXmlProxy starts from 1, which
        /// is the same number as ErrorNullParameter, and returns it when the reference file is
        /// missing or its own call throws.
        /// </summary>
        internal enum EnumXmlError
        {
            /// <summary>
            /// 修改成功
            /// </summary>
            ErrorSucc = 0,

            /// <summary>
            /// 所传参数为空
            /// </summary>
            ErrorNullParameter = 1,
            /// <summary>
            /// 文档传入不存在
            /// </summary>
            ErrorFileNotExist = 2,
            /// <summary>
            /// 发生某些错误
            /// </summary>
            ErrorOccurs= 3
        }


       
        /// <summary>
        /// 从xml获取配置
        /// </summary>
        public static Dictionary<string, string> GetMsg()
        {
            // Keys are added only after the file has loaded. The result is empty when the file is
            // missing or the load fails. It is partly filled if an exception occurs midway,
            // because entries added before the throw stay. Callers should check that a key is
            // present before indexing.
            Dictionary<string, string> ConfigInfoValue = new Dictionary<string, string>();
            string AddressIp = string.Empty;//Dsweb网址
            string MaterialAddress = string.Empty;//资源下载地址
            string AssignUrl = string.Empty;//签名地址
            string OssPath = string.Empty;//云上传地址
            string IsCloudUpload = string.Empty;//是否开启云上传
            string ShowElement = string.Empty;//是否显示云上传，树上传...
            string UpdateOssPath = string.Empty; //开关更新按钮
            string ShowProxyBtn = string.Empty;//代理参数
            string IsProxy = string.Empty;
            string ProxyPort = string.Empty;
            string ProxyIp = string.Empty;
            string LoginProxyFlag = string.Empty;
            string LoginIp = string.Empty;
            string AutoLogin = string.Empty;
            string Protocol = string.Empty;
            string ProductName = string.Empty;//产品名称
            string QrCodeFlag = string.Empty;//控制二维码显示
            string ResUseRecord = string.Empty;//是否开启使用记录
            try
            {
                //判断xml文件是否存在
                if (File.Exists(FolderPath_Reference))
                {
                    XmlDocument xd = new XmlDocument();
                    // With no resolver set, external references such as a DTD are not fetched
                    // while loading.
                    xd.XmlResolver = null;
                    StreamReader sr = null;
                    // Load errors are swallowed here. The document then has no root, so the first
                    // GetAttribute on the null DocumentElement throws, the outer catch logs it,
                    // and an empty dictionary is returned.
                    try
                    {
                        sr = new StreamReader(FolderPath_Reference);
                        xd.Load(sr);                       
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // Closing the reader releases the file handle before any later writer
                        // copies over the same file.
                        if (sr != null)
                            sr.Close();
                    }

                    // GetAttribute returns an empty string for a missing attribute, so every key
                    // below is still added, with the value "". Each key is distinct, so Add never
                    // meets a duplicate.
                    XmlElement xe = xd.DocumentElement;
                    AddressIp = xe.GetAttribute("AddressIp");
                    SolroRa.Utillity.InfoLog.write("获取信息地址为" + AddressIp, true);
                    ConfigInfoValue.Add("AddressIp", AddressIp);
                    MaterialAddress = xe.GetAttribute("MaterialAddress");
                    SolroRa.Utillity.InfoLog.write("获取下载资源地址为" + MaterialAddress, true);
                    ConfigInfoValue.Add("MaterialAddress", MaterialAddress);
                    AssignUrl = xe.GetAttribute("AssignUrl");
                    SolroRa.Utillity.InfoLog.write("获取云签名地址为" + AssignUrl, true);
                    ConfigInfoValue.Add("AssignUrl", AssignUrl);
                    OssPath = xe.GetAttribute("OssPath");
                    SolroRa.Utillity.InfoLog.write("获取OssPath为" + OssPath, true);
                    ConfigInfoValue.Add("OssPath", OssPath);
                    IsCloudUpload = xe.GetAttribute("IsCloudUpload");
                    SolroRa.Utillity.InfoLog.write("获取IsCloudUpload为" + IsCloudUpload, true);
                    ConfigInfoValue.Add("IsCloudUpload", IsCloudUpload);
                    ShowElement = xe.GetAttribute("ShowElement");
                    SolroRa.Utillity.InfoLog.write("获取ShowElement为" + ShowElement, true);
                    // The log shows the stored form of the value. The dictionary receives the
                    // output of DESDeCode, called with the key name "SHOW_KEY".
                    ShowElement = SolroRa.Utillity.DSUtillity.DESDeCode(ShowElement,"SHOW_KEY");
                    ConfigInfoValue.Add("ShowElement", ShowElement);
                    UpdateOssPath = xe.GetAttribute("UpdateOssPath");
                    SolroRa.Utillity.InfoLog.write("获取UpdateOssPath为" + UpdateOssPath, true);
                    ConfigInfoValue.Add("UpdateOssPath", UpdateOssPath);
                    // The file attribute is ShowProxy, but the dictionary key is ShowProxyBtn.
                    // GetProxyIp, by contrast, stores it under ShowProxy.
                    ShowProxyBtn = xe.GetAttribute("ShowProxy");
                    SolroRa.Utillity.InfoLog.write("获取UpdateOssPath为" + ShowProxyBtn, true);
                    ConfigInfoValue.Add("ShowProxyBtn", ShowProxyBtn);
                    IsProxy = xe.GetAttribute("IsProxy");
                    SolroRa.Utillity.InfoLog.write("获取IsProxy为" + IsProxy, true);
                    ConfigInfoValue.Add("IsProxy", IsProxy);
                    // OffLineRes is copied straight into the dictionary and is not logged.
                    ConfigInfoValue.Add("OffLineRes", xe.GetAttribute("OffLineRes"));
                    ProxyPort = xe.GetAttribute("ProxyPort");
                    SolroRa.Utillity.InfoLog.write("获取ProxyPort为" + ProxyPort, true);
                    ConfigInfoValue.Add("ProxyPort", ProxyPort);
                    ProxyIp = xe.GetAttribute("ProxyIp");
                    SolroRa.Utillity.InfoLog.write("获取ProxyIp为" + ProxyIp, true);
                    ConfigInfoValue.Add("ProxyIp", ProxyIp);
                    LoginProxyFlag = xe.GetAttribute("LoginProxyFlag");
                    SolroRa.Utillity.InfoLog.write("获取LoginProxyFlag为" + LoginProxyFlag, true);
                    ConfigInfoValue.Add("LoginProxyFlag", LoginProxyFlag);
                    LoginIp = xe.GetAttribute("LoginIp");
                    SolroRa.Utillity.InfoLog.write("获取LoginIp为" + LoginIp, true);
                    ConfigInfoValue.Add("LoginIp", LoginIp);
                    AutoLogin = xe.GetAttribute("AutoLogin");
                    SolroRa.Utillity.InfoLog.write("获取AutoLogin为" + AutoLogin, true);
                    ConfigInfoValue.Add("AutoLogin", AutoLogin);
                    Protocol = xe.GetAttribute("Protocol");
                    SolroRa.Utillity.InfoLog.write("获取Protocol为" + Protocol, true);
                    ConfigInfoValue.Add("Protocol", Protocol);
                    ProductName = xe.GetAttribute("ProductName");
                    SolroRa.Utillity.InfoLog.write("获取ProductName为" + ProductName, true);
                    ConfigInfoValue.Add("ProductName", ProductName);
                    QrCodeFlag = xe.GetAttribute("QrCodeFlag");
                    SolroRa.Utillity.InfoLog.write("获取QrCodeFlag为" + QrCodeFlag, true);
                    ConfigInfoValue.Add("QrCodeFlag", QrCodeFlag);
                    ResUseRecord = xe.GetAttribute("ResUseRecord");
                    SolroRa.Utillity.InfoLog.write("获取ResUseRecord为" + ResUseRecord, true);
                    ConfigInfoValue.Add("ResUseRecord", ResUseRecord);
                }
                else
                {
                    // No keys are added in this case, so callers receive an empty dictionary.
                    SolroRa.Utillity.InfoLog.write("DsProductReference.xml文件不存在", true);
                }
            }
            catch (Exception e)
            {
                SolroRa.Utillity.InfoLog.write("读取Xml文件出错：" + e.Message, true);
            }
            return ConfigInfoValue;
        }
        
        /// <summary>
        /// 从xml获取代理配置
        /// </summary>
        public static Dictionary<string, string> GetProxyIp()
        {
            // Uses the same load pattern as GetMsg, limited to the four proxy attributes. When the
            // file is missing, the dictionary has no keys at all.
            Dictionary<string, string> ConfigInfoValue = new Dictionary<string, string>();
            string ProxyIp = string.Empty;
            string ProxyPort = string.Empty;
            // The initial "false" is overwritten by GetAttribute, so a missing attribute reaches
            // callers as "", not "false".
            string IsProxy = "false";
            string ShowProxy = string.Empty;
            try
            {
                //判断xml文件是否存在
                if (File.Exists(FolderPath_Reference))
                {
                    XmlDocument xd = new XmlDocument();
                    xd.XmlResolver = null;
                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(FolderPath_Reference);
                        xd.Load(sr);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (sr != null)
                            sr.Close();
                    }
                    XmlElement xe = xd.DocumentElement;
                    ProxyIp = xe.GetAttribute("ProxyIp");
                    SolroRa.Utillity.InfoLog.write("获取ProxyIp为" + ProxyIp, true);
                    ConfigInfoValue.Add("ProxyIp", ProxyIp);
                    ProxyPort = xe.GetAttribute("ProxyPort");
                    SolroRa.Utillity.InfoLog.write("获取ProxyPort为" + ProxyPort, true);
                    ConfigInfoValue.Add("ProxyPort", ProxyPort);
                    IsProxy = xe.GetAttribute("IsProxy");
                    SolroRa.Utillity.InfoLog.write("获取IsProxy为" + IsProxy, true);
                    ConfigInfoValue.Add("IsProxy", IsProxy);
                    ShowProxy = xe.GetAttribute("ShowProxy");
                    SolroRa.Utillity.InfoLog.write("获取ShowProxy为" + ShowProxy, true);
                    ConfigInfoValue.Add("ShowProxy", ShowProxy);
                }
            }
            catch (Exception e)
            {
                SolroRa.Utillity.InfoLog.write("读取Xml文件出错：" + e.Message, true);
            }
            return ConfigInfoValue;
        }
        /// <summary>
        /// 读取用户名和密码
        /// </summary>
        public static Dictionary<string, string> GetUser()
        {
            // Returns LogInName, KeepPW and LoginPassWord when the file loads. Returns an empty
            // dictionary when the file is missing or the load fails.
            Dictionary<string, string> ConfigInfoValue = new Dictionary<string, string>();
            string ValueName = string.Empty;
            string ValuePW = string.Empty;
            string IsKeepPW = "0";
            try
            {
                //判断xml文件是否存在
                if (File.Exists(FolderPath_Reference))
                {
                    XmlDocument xd = new XmlDocument();
                    xd.XmlResolver = null;
                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(FolderPath_Reference);
                        xd.Load(sr);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (sr != null)
                            sr.Close();
                    }
                    XmlElement xe = xd.DocumentElement;
                    ValueName = xe.GetAttribute("LogInName");
                    SolroRa.Utillity.InfoLog.write("获取用户名为" + ValueName, true);
                    ConfigInfoValue.Add("LogInName", ValueName);
                    IsKeepPW = xe.GetAttribute("KeepPW");
                    SolroRa.Utillity.InfoLog.write("获取KeepPW为" + IsKeepPW, true);
                    ConfigInfoValue.Add("KeepPW", IsKeepPW);

                    // ChangeXmlMsg writes this value as the output of DESEnCode with the key name
                    // "PASS_KEY", and it is passed back through DESDeCode with the same key name.
                    // An empty or missing attribute gives an empty password without calling
                    // DESDeCode.
                    ValuePW = xe.GetAttribute("LoginPassWord");
                    string PassWord;
                    if (!string.IsNullOrEmpty(ValuePW))
                    {
                        PassWord = SolroRa.Utillity.DSUtillity.DESDeCode(ValuePW, "PASS_KEY");
                        // Only success is logged. The password value itself is not written to the
                        // log.
                        SolroRa.Utillity.InfoLog.write("获取密码成功", true);
                    }
                    else
                    {
                        PassWord = "";
                    }
                    ConfigInfoValue.Add("LoginPassWord", PassWord);
                }
            }
            catch (Exception e)
            {
                SolroRa.Utillity.InfoLog.write("读取Xml文件出错：" + e.Message, true);
            }
            return ConfigInfoValue;
        }

        /// <summary>
        /// 更新xml特定属性的值
        /// </summary>
        /// <param name="xmlFilePath">xml配置文件的物理路径</param>
        /// <param name="xpath">xpath路径</param>
        /// <param name="keyValues">所有需要被更新的属性，键是待更新属性的名称，值是待更新属性的新值</param>
        /// <param name="errMsg">失败时，返回的失败消息。</param>
        /// <returns>
        /// 成功时返回EnumXmlError.ErrorSucc，如果所传参数为空，返回EnumXmlError.ErrorNullParameter，如果文档不存在，返回EnumXmlError.ErrorFileNotExist，如果发生某些错误，返回EnumXmlError.ErrorOccurs。
        /// </returns>
        public static int UpdateXmlProperty(string xmlFilePath, string xpath, Dictionary<string, string> keyValues, ref string errMsg)
        {
            // Checks the arguments before touching the file. An empty path or xpath, or a null
            // dictionary, returns 1.
            if (string.IsNullOrEmpty(xmlFilePath) || string.IsNullOrEmpty(xpath) || keyValues == null)
            {
                return (int)EnumXmlError.ErrorNullParameter;
            }
            // An empty dictionary would change nothing, so it is also reported as
            // ErrorNullParameter.
            if (keyValues.Keys.Count == 0)
            {
                return (int)EnumXmlError.ErrorNullParameter;
            }
            //2 检查文件是否存在
            if (System.IO.File.Exists(xmlFilePath) == false)
            {
                return (int)EnumXmlError.ErrorFileNotExist;
            }
 
            int rtn = (int)EnumXmlError.ErrorSucc;
            string tempFile = string.Empty;
            try
            {
                // For example, DsProductReference.xml becomes DsProductReference.xml.bak. The copy
                // below does not overwrite, so an existing .bak makes File.Copy throw. The catch
                // then returns ErrorOccurs with that message, and the finally block deletes the
                // existing .bak.
                tempFile = xmlFilePath + ".bak";
                //备份文件
                System.IO.File.Copy(xmlFilePath, tempFile); 

                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                StreamReader sr = null;
                try
                {
                    // The document is loaded from the copy, so the original file stays untouched
                    // until the final overwrite succeeds.
                    sr = new StreamReader(tempFile);
                    xd.Load(sr);
                }
                catch
                {
                }
                finally
                {
                    if (sr != null)
                        sr.Close();
                }

                // ChangeXmlProxy and ChangeXmlMsg pass "/DsProduct", which selects the root
                // element only when the root has that name. When no node matches, the loop does
                // nothing, the file is rewritten unchanged and ErrorSucc is returned.
                XmlNodeList xnl = xd.SelectNodes(xpath);
                if (xnl == null)
                {
                    throw new Exception("xml文档不含有有效的路径: " + xpath);
                }

                 
                string currentValue=string.Empty;
                bool hasAttribute = false;
                // Every key is applied to every matched node. An existing attribute is
                // overwritten, and a missing one is appended. Example: {ProxyPort:"8080",
                // IsProxy:"true"} applied to <DsProduct ProxyPort="80"> gives ProxyPort="8080"
                // plus a new IsProxy="true".
                foreach (XmlNode xn in xnl)
                {
                    foreach (string k in keyValues.Keys)
                    {
                        // Each key is handled in its own try, so an exception on one key is
                        // swallowed and the remaining keys are still processed. Such a failure
                        // does not change rtn.
                        try
                        {
                            // Reset for each key so that a match on the previous key does not
                            // carry over.
                            hasAttribute = false;
                            //如果不存在这个配置项,捕捉异常
                            if (keyValues.TryGetValue(k, out currentValue))
                            {
                                if (xn.Attributes != null)
                                {
                                    // Linear scan comparing the qualified name exactly,
                                    // case-sensitive, so "proxyport" would not match "ProxyPort".
                                    foreach (XmlAttribute xa in xn.Attributes)
                                    {
                                        if (xa.Name == k)
                                        {
                                            hasAttribute = true;
                                            break;
                                        }
                                    }
                                    if (hasAttribute)
                                    {
                                        xn.Attributes[k].Value = currentValue;
                                    }
                                    else
                                    {
                                        XmlAttribute xa = xd.CreateAttribute(k);
                                        xa.Value = currentValue;
                                        xn.Attributes.Append(xa);
                                    }
                                }
                                else
                                {
                                    XmlAttribute xa = xd.CreateAttribute(k);
                                    xa.Value = currentValue;
                                    xn.AppendChild(xa);
                                }
                            }
                            else
                            {
                                rtn = (int)EnumXmlError.ErrorOccurs;
                                break;
                            }
                        }
                        catch (Exception)
                        {
                        }

                    }
                }

                // Saving to the temp file and then copying with overwrite means the original is
                // replaced only after the whole document has been written successfully.
                xd.Save(tempFile);
                System.IO.File.Copy(tempFile, xmlFilePath, true);

            }
            catch (Exception ex)
            {
                // errMsg is assigned only on this path. On success, the caller's string keeps
                // whatever it held before the call.
                rtn = (int)EnumXmlError.ErrorOccurs;
                errMsg = ex.Message;
            }
            finally
            {
                //完成操作之后，删除备份文件
                if (System.IO.File.Exists(tempFile))
                {
                    try
                    {
                        // Runs on success and on failure alike. A failed delete is ignored, so a
                        // leftover .bak can remain and make the next call's copy fail.
                        System.IO.File.Delete(tempFile);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return rtn;
        }

        /// <summary>
        /// 修改代理ip
        /// </summary>
        public static int ChangeXmlProxy(string ip, string port, string flag)
        {
            // Returns UpdateXmlProperty's code (0 on success) when the file exists. Otherwise it
            // keeps this starting value of 1.
            int iSuccess = 1;
            try
            {
                if (File.Exists(FolderPath_Reference))
                {
                    string errorMsg = "";
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("ProxyIp", ip);
                    dic.Add("ProxyPort", port);
                    dic.Add("IsProxy",flag);
                    iSuccess = GetXmlMessage.UpdateXmlProperty(FolderPath_Reference, "/DsProduct", dic, ref errorMsg);
                    // errorMsg is still "" after a successful update, so the logged return value
                    // is empty on success.
                    SolroRa.Utillity.InfoLog.write("写入用户名和密码到Xml文件返回值：" + errorMsg, true);
                }
            }
            catch (Exception e)
            {
                SolroRa.Utillity.InfoLog.write("写入用户名和密码到Xml文件出错：" + e.Message, true);
            }
            return iSuccess;
        }



        /// <summary>
        /// 写入Xml用户名和密码
        /// </summary>
        public static void ChangeXmlMsg(string name, string pwd, string keepPW)
        {
            // Callers get no result. The outcome appears only in the log, through errorMsg, which
            // stays empty on success.
            try
            {
                //判断xml文件是否存在
                if (File.Exists(FolderPath_Reference))
                {
                    XmlDocument xd = new XmlDocument();
                    xd.XmlResolver = null;
                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(FolderPath_Reference);
                        xd.Load(sr);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (sr != null)
                            sr.Close();
                    }
                    XmlElement xe = xd.DocumentElement;
                    xe.SetAttribute("LogInName", name);
                    // The same encoded value is used in the in-memory root and in the dictionary
                    // passed to UpdateXmlProperty. The file on disk is changed only through that
                    // call.
                    string pw = SolroRa.Utillity.DSUtillity.DESEnCode(pwd, "PASS_KEY");
                    xe.SetAttribute("LoginPassWord", pw);
                    string errorMsg = "";
                    Dictionary<string, string> dic = new Dictionary<string, string>();
                    dic.Add("LogInName", name);
                    dic.Add("KeepPW", keepPW);
                    dic.Add("LoginPassWord", pw);
                    // UpdateXmlProperty reloads the file itself from its .bak copy and writes the
                    // three attributes onto the root.
                    GetXmlMessage.UpdateXmlProperty(FolderPath_Reference, "/DsProduct", dic, ref errorMsg);
                    SolroRa.Utillity.InfoLog.write("写入用户名和密码到Xml文件返回值：" + errorMsg, true);
                }
            }
            catch (Exception e)
            {
                SolroRa.Utillity.InfoLog.write("写入用户名和密码到Xml文件出错：" + e.Message, true);
            }
        }
        /// <summary>
        /// 读取Xml产品信息
        /// </summary>
        public static List<XmlMsg> GetIdMsg()
        {
            // Builds one XmlMsg per product element of the office file, with name, xdid and xkid,
            // each "" when absent. This method has no outer try, so exceptions other than load
            // errors reach the caller.
            List<XmlMsg> XmlMsgData = new List<XmlMsg>();
           
            //判断xml文件是否存在

            if (File.Exists(FolderPath_Office))
            {
                XmlDocument xd = new XmlDocument();
                xd.XmlResolver = null;
                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(FolderPath_Office);
                    xd.Load(sr);
                }
                catch
                {
                }
                finally
                {
                    if (sr != null)
                        sr.Close();
                }

                XmlElement xmlDoc = xd.DocumentElement;
                // A failed load leaves no root. An empty list is returned in that case, without
                // the first-use message box.
                if (xmlDoc == null) return XmlMsgData;
                // The relative path "product" matches only direct children of the root with that
                // exact name, not deeper descendants.
                XmlNodeList nds = xmlDoc.SelectNodes("product");//获取products节点下的所有子节点     
                XmlMsg xmlMsg; 
                foreach (XmlNode node in nds) //循环获取到products下的每个product并赋值给变量node
                {
                    xmlMsg = new XmlMsg();
                    xmlMsg.Name = ((XmlElement)node).GetAttribute("name");
                    xmlMsg.XdID = ((XmlElement)node).GetAttribute("xdid");
                    xmlMsg.XkID = ((XmlElement)node).GetAttribute("xkid");
                  
                    XmlMsgData.Add(xmlMsg);
                }
             
            }
            else
            {
                // This shows a modal box on the calling thread and then returns an empty list.
                MessageBox.Show("您为首次使用试题解析,请到试题录入工具下载网页获取IP信息！");
            }
            return XmlMsgData;
        }


        /// <summary>
        /// 读取或写入树结构xml
        /// </summary>
        public static string[] ChangeXmlTreeMsg(RecordXmlTree xmlTree,bool IsRead = true)
        {
            // Slot 0 holds the edition (scheme) name, slot 1 the full tree path and slot 2 the
            // keyword. Slots that are not found stay null, and write calls return the array
            // untouched.
            string[] array = new string[3];
            try
            {
                //判断xml文件是否存在
                if (File.Exists(FolderPath_Office))
                {
                    XmlDocument xd = new XmlDocument();
                    xd.XmlResolver = null;
                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(FolderPath_Office);
                        xd.Load(sr);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (sr != null)
                            sr.Close();
                    }
                    XmlElement xmlDoc = xd.DocumentElement;
                    XmlNodeList node = xmlDoc.SelectNodes("product");//获取products节点下的所有子节点     
                    foreach (XmlNode item in node)
                    {
                        // Products are matched by their name attribute against
                        // xmlTree.SubjectName. Write calls that create a new Edition do not
                        // return, so every product sharing that name gets its own new Edition.
                        if (((XmlElement)item).GetAttribute("name") == xmlTree.SubjectName)
                        {
                            XmlNodeList nodeEdit = item.SelectNodes("Edition");
                            if (IsRead)
                            {
                                // The cache is used only when its SubjectName equals the current
                                // semester name followed by the subject name, for example semester
                                // "A" and subject "B" give "AB". A cached tree with a null
                                // EditionName throws here, and the outer catch logs it.
                                if (_lastRecordXmlTree != null && _lastRecordXmlTree.SubjectName == (ThisAddIn._currentSemester.SemesterName + ThisAddIn._currentSubject.SubjectName))
                                {
                                    // The cached scheme counts only if ThisAddIn.lstSchemes still
                                    // contains a scheme with the same SchemeName.
                                    if (ThisAddIn.lstSchemes != null)
                                    {
                                        foreach (var variable in ThisAddIn.lstSchemes)
                                        {
                                            if (variable.SchemeName == _lastRecordXmlTree.EditionName.SchemeName)
                                            {
                                                array[0] = _lastRecordXmlTree.EditionName.SchemeName;
                                                array[1] = _lastRecordXmlTree.TreeFullPath;
                                                // This loop does not stop on a match, so the keyword
                                                // comes from the last Edition whose mode matches. It
                                                // stays null if no Edition matches.
                                                foreach (XmlNode i in nodeEdit)
                                                {
                                                    if (((XmlElement)i).GetAttribute("mode") == xmlTree.Mode)
                                                    {
                                                        array[2] = ((XmlElement)i).GetAttribute("keyword");
                                                    }
                                                }
                                                return array;
                                            }
                                        }
                                    }
                                    // When the cache matches the subject but its scheme is absent
                                    // or lstSchemes is null, all three slots are null and the
                                    // file's Edition entries are not consulted.
                                    return array;
                                }
                                else
                                {
                                    // Without a usable cache, the first Edition whose mode equals
                                    // xmlTree.Mode supplies all three slots. If none matches, the
                                    // loop moves on to the next product with the same name.
                                    if (nodeEdit.Count > 0)//如果xml节点元素存在
                                    {
                                        foreach (XmlNode i in nodeEdit)
                                        {
                                            if (((XmlElement)i).GetAttribute("mode") == xmlTree.Mode)
                                            {
                                                array[0] = ((XmlElement)i).GetAttribute("name");
                                                array[1] = ((XmlElement)i).GetAttribute("fullpath");
                                                array[2] = ((XmlElement)i).GetAttribute("keyword");
                                                return array;
                                            }

                                        }
                                        continue;
                                    }
                                    else
                                    {
                                        // A matching product without any Edition ends the search
                                        // at once with all slots null.
                                        return array;
                                    }

                                }
                            }
                            else
                            {
                                // The write path updates the first Edition with a matching mode.
                                // Only non-null fields overwrite attributes, and the mode
                                // attribute is kept as it is.
                                if (nodeEdit.Count > 0)//如果xml节点元素存在
                                {
                                    foreach (XmlNode i in nodeEdit)
                                    {
                                        if (((XmlElement)i).GetAttribute("mode") == xmlTree.Mode)
                                        {
                                            #region 修改属性值
                                            if (xmlTree.EditionName != null)
                                            {
                                                if (xmlTree.EditionName.SchemeName != null)
                                                {
                                                    ((XmlElement)i).SetAttribute("name", xmlTree.EditionName.SchemeName);//修改属性值
                                                }
                                            }
                                            if (xmlTree.TreeFullPath != null)
                                            {
                                                ((XmlElement)i).SetAttribute("fullpath", xmlTree.TreeFullPath);//修改属性值
                                            }
                                            if (xmlTree.TextBoxMsg != null)
                                            {
                                                ((XmlElement)i).SetAttribute("keyword", xmlTree.TextBoxMsg);//修改属性值
                                            }

                                            #endregion
                                            // The cache is set before saving, so a failed Save
                                            // still leaves it pointing at this tree while the file
                                            // keeps its old values.
                                            _lastRecordXmlTree = xmlTree;
                                            xd.Save(FolderPath_Office);
                                            return array;
                                        }

                                    }
                                    // No Edition has this mode, so a new one is appended carrying
                                    // whichever of name, fullpath, mode and keyword are non-null.
                                    SolroRa.Utillity.InfoLog.write("没有xml节点信息，创建名称，版本，路径属性", true);
                                    #region 没有xml节点则创建
                                    XmlElement ele = xd.CreateElement("Edition");
                                    if (xmlTree.EditionName != null)
                                    {
                                        if (xmlTree.EditionName.SchemeName != null)
                                        {
                                            ele.SetAttribute("name", xmlTree.EditionName.SchemeName);//创建属性名称和值
                                        }
                                    }
                                    if (xmlTree.TreeFullPath != null)
                                    {
                                        ele.SetAttribute("fullpath", xmlTree.TreeFullPath);//创建属性名称和值
                                    }
                                    if (xmlTree.Mode != null)
                                    {
                                        ele.SetAttribute("mode", xmlTree.Mode);//创建属性名称和值
                                    }
                                    if (xmlTree.TextBoxMsg != null)
                                    {
                                        ele.SetAttribute("keyword", xmlTree.TextBoxMsg);//创建属性名称和值
                                    }
                                    item.AppendChild(ele);
                                    #endregion
                                    // Here the file is saved before the cache is set, so a failed
                                    // save leaves the previous cache in place.
                                    xd.Save(FolderPath_Office);
                                    _lastRecordXmlTree = xmlTree;
                                }
                                else
                                {
                                    // The product has no Edition children, so the first one is
                                    // created with the same rules as above.
                                    SolroRa.Utillity.InfoLog.write("没有xml节点信息，创建名称，版本，路径属性", true);
                                    #region 没有xml节点则创建
                                    XmlElement ele = xd.CreateElement("Edition");
                                    if (xmlTree.EditionName != null)
                                    {
                                        if (xmlTree.EditionName.SchemeName != null)
                                        {
                                            ele.SetAttribute("name", xmlTree.EditionName.SchemeName);//创建属性名称和值
                                        }
                                    }
                                    if (xmlTree.TreeFullPath != null)
                                    {
                                        ele.SetAttribute("fullpath", xmlTree.TreeFullPath);//创建属性名称和值
                                    }
                                    if (xmlTree.Mode != null)
                                    {
                                        ele.SetAttribute("mode", xmlTree.Mode);//创建属性名称和值
                                    }
                                    if (xmlTree.TextBoxMsg != null)
                                    {
                                        ele.SetAttribute("keyword", xmlTree.TextBoxMsg);//创建属性名称和值
                                    }
                                    item.AppendChild(ele);
                                    #endregion
                                    xd.Save(FolderPath_Office);
                                    _lastRecordXmlTree = xmlTree;
                                }
                            }
                            
                        }

                    }

                }
            }
            catch (Exception e)
            {
                // Errors are logged as read or write failures depending on IsRead. The array is
                // returned with whatever slots were filled before the exception.
                if (IsRead)
                {
                    SolroRa.Utillity.InfoLog.write("读取树结构xml文件出错：" + e.Message, true);
                }
                else
                {
                    SolroRa.Utillity.InfoLog.write("写入树结构xml文件出错：" + e.Message, true);
                }
            }
            // Also reached when the office file is missing or no product name matches, in which
            // case all slots are null.
            return array;
        }
        /// <summary> 判断xml元素是否存在
        /// </summary>
        /// <param name="xmlPath">xml路径</param>
        /// <param name="strElementNodeName"> 要查询元素节点名称</param>
        /// <returns> 存在返回true，不存在返回 false</returns>
        private bool xmlElementNodeIsExist(string xmlPath, string strElementNodeName)
        {
            // Scans the file forward-only and stops at the first start element whose qualified
            // name matches. It returns false only after the whole document has been read. Open and
            // parse exceptions reach the caller.
            using (XmlReader xmlReader = XmlReader.Create(xmlPath))
            {
                while (xmlReader.Read())
                {
                    if (xmlReader.Name == strElementNodeName && xmlReader.NodeType == XmlNodeType.Element)
                    {
                        return true;
                    }
                }

            }
            return false;
        }
        /// <summary>
        /// 获取注册表的指定路径
        /// </summary>
        public static void GetSavePath()
        {
            // Tries the Wow6432Node subkey first and falls back to the subkey directly under
            // SOFTWARE. The log labels the two cases as 64-bit and 32-bit Office.
            try
            {
                RegistryKey Uninstkey;
                RegistryKey hkml = Registry.LocalMachine;
                Uninstkey = hkml.OpenSubKey(@"SOFTWARE\Wow6432Node\RenbeTo");
                if (Uninstkey == null)
                {
                    SolroRa.Utillity.InfoLog.write("当前office为32位", true);
                    RegistryKey HkeyKey;
                    HkeyKey = hkml.OpenSubKey(@"SOFTWARE\RenbeTo");
                    // If the fallback key or the materialpath value is missing, this line throws
                    // and the catch below takes over.
                    ThisAddIn.SaveFilePath = HkeyKey.GetValue("materialpath").ToString();
                    SolroRa.Utillity.InfoLog.write("获取路径为：" + ThisAddIn.SaveFilePath, true);
                }
                else
                {
                    SolroRa.Utillity.InfoLog.write("当前office为64位", true);
                    ThisAddIn.SaveFilePath = Uninstkey.GetValue("materialpath").ToString();
                    SolroRa.Utillity.InfoLog.write("获取路径为：" + ThisAddIn.SaveFilePath, true);
                }
            }
            catch (Exception error)
            {
                // Any registry failure falls back to the process's current working directory, so
                // SaveFilePath is always assigned after this call.
                ThisAddIn.SaveFilePath = System.IO.Directory.GetCurrentDirectory();
                SolroRa.Utillity.InfoLog.write("获取路径为：" + ThisAddIn.SaveFilePath, true);
                SolroRa.Utillity.InfoLog.write(error.Message, true);
            }
        }
    }
}
