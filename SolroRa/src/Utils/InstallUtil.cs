/*
 * Installs downloaded knowledge data in three steps: a JSON file is converted to an XML file, the
 * XML is checked for structure records of a given scheme, and a PNG is downloaded for each level-3
 * record it lists. InstallJson runs these steps in order, stops at the first one that fails and
 * maps it to its own return code. DownloadPng and IsValidStructure can also be called alone and
 * report their own codes. Both XML readers load with external resolution disabled and treat an
 * unreadable file as an empty document.
 */
using System;
using SolroRa.FileDownload;
using SolroRa.Behaviors;
using System.IO;
using System.Xml;
using SolroRa.Utillity;

namespace SolroRa.Utils
{
    public class InstallUtil
    {
        

        /// <summary>
        /// 安装本地知识数据
        /// </summary>
        /// <param name="jsonPath">json文件本地路径</param>
        /// <param name="schemeId">知识方案ID</param>
        /// <returns> 0:成功  1:参数有空  12:json串转xml出错  24:不是合法的结构数据 
        /// 22:下载Png出错  16:程序异常 </returns>
        public static int InstallJson(string jsonPath, string xmlPath, string schemeId,
                                      string pngBaseUrl, string pngSavePath)
        {
            if (string.IsNullOrEmpty(jsonPath) || string.IsNullOrEmpty(xmlPath) || string.IsNullOrEmpty(schemeId)
                || string.IsNullOrEmpty(pngBaseUrl) || string.IsNullOrEmpty(pngSavePath))
            {
                InfoLog.write("InstallJson 参数有空！", true);
                return 1;
            }
            InfoLog.write(string.Format("InstallJson: {0} {1} {2} {3} {4}", jsonPath, xmlPath, schemeId
            , pngBaseUrl, pngSavePath), true);

            // Stays 0 only if every step succeeds; each failing step sets its own code and breaks
            // out.
            int nRet = 0;
            DsAnyToXml cvter = new DsAnyToXml(new DsJsonToXmlBehavior());
            XmlUtil xmlUtil = new XmlUtil();
            string strLocalPath = Path.GetTempPath();
            string structXpath = string.Empty;
            string errMsg = string.Empty;
            try
            {
                // The do-while runs a single pass: every failure breaks out, and on success nRet
                // is 0, so the condition ends the loop, giving one block with early exits.
                do
                {
                    InfoLog.write("json文件转xml开始: jsonPath=>" + jsonPath + "<=xmlPath=>" + xmlPath, true);
                    if (cvter.FileToXmlFile(jsonPath, xmlPath, ref errMsg) != 0)
                    {
                        InfoLog.write("json串转xml出错, jsonpath: " + jsonPath + "_xmlPath: " + strLocalPath, true);
                        nRet = 12; break;
                    }
                    InfoLog.write("json文件转xml成功: jsonPath=>" + jsonPath + "<=xmlPath=>" + xmlPath, true);

                    // schemeId is placed inside single quotes in the XPath, so the check matches
                    // root elements whose SCHEME_ID_CHAR equals it exactly.
                    structXpath = string.Format("/StructData/root[@SCHEME_ID_CHAR='{0}']", schemeId);
                    InfoLog.write("检查是否是合法的结构数据 xpath=>" + structXpath, true);
                    // Any nonzero code from IsValidStructure (18, 23, 25 or 15) is reported as 24.
                    if (IsValidStructure(xmlPath, structXpath, ref errMsg) != 0)
                    {
                        InfoLog.write("临时xml未含有合法的数据: xmlPath: " + xmlPath + "_xpath: " + structXpath, true);
                        nRet = 24; break;
                    }
                    InfoLog.write("检查是否是合法的结构数据成功", true);

                    // Runs only after the XML has passed the scheme check; any nonzero result from
                    // DownloadPng, including 19 or 23, becomes 22.
                    InfoLog.write(string.Format("下载png开始"), true);
                    //下载Png文件
                    if (DownloadPng(pngBaseUrl, xmlPath, pngSavePath, ref errMsg) != 0)
                    {
                        InfoLog.write("下载Png出错! pngBaseUrl: " + pngBaseUrl + "xmlPath: " + xmlPath
                         + "_pngSavePath: " + pngSavePath + "_ErrMsg: " + errMsg, true);
                        nRet = 22; break;
                    }      

                    InfoLog.write(string.Format("下载png成功=>{0}", nRet), true);

                } while (nRet != 0);
            }
            catch (System.Exception ex)
            {
                InfoLog.write("InstallJson发生异常: " + ex.Message, true);
                // Exceptions thrown during the steps end the install with 16.
                nRet = 16;
            }
            InfoLog.write("Install Return: " + nRet, true);
            return nRet;
        }

        /// <summary>
        /// 下载知识Png图片
        /// </summary>
        /// <param name="pngBaseUrl">Png图片BaseUrl</param>
        /// <param name="xmlPath">知识结构数据XMl路径（存储本地）</param>
        /// <param name="pngSavePath">PNG存储本地路径</param>
        /// <param name="errMsg">错误消息</param>
        /// <returns></returns>
        public static int DownloadPng(string pngBaseUrl, string xmlPath, string pngSavePath, ref string errMsg)
        {
            //pngBaseUrl: 把每个structure id 追加到 该 URL后
            if (string.IsNullOrEmpty(pngBaseUrl) || string.IsNullOrEmpty(xmlPath) || string.IsNullOrEmpty(pngSavePath))
            {
                // Empty arguments return 19 with errMsg set; a missing XML file returns 23.
                errMsg = "NullParameters";
                InfoLog.write("下载Png参数为空", true);
                return 19;
            }

            if(!File.Exists(xmlPath))
            {
                errMsg = "临时xml数据文件不存在";
                return 23;
            }

            int nRet = 0;
            XmlDocument doc = new XmlDocument();
            // A null XmlResolver stops the document from resolving external DTDs or entities while
            // loading.
            doc.XmlResolver = null;
            string pngBaseUrlEx = string.Empty;
            string pngDownloadPathEx = string.Empty;
            string pngSavePathEx = string.Empty;
            string pngRealSavePathEx = string.Empty;
            string xpath = string.Empty;
            string structId = string.Empty;
            XmlNodeList nodeList = null;
            PngDownload pngDownload = null;
            System.Threading.ManualResetEvent manualResetEvent = new System.Threading.ManualResetEvent(initialState: false);
            bool resumeDownLoad = false;
            int tryDownCount = 0;
            int maxTryDownLoad = 3;
            bool downloadSuccess = false;
            try
            {
                pngDownload = new PngDownload();
                StreamReader stReader = null;
                // A load failure is swallowed and leaves an empty document, which selects no
                // nodes, so DownloadPng then returns 0 without downloading anything.
                try
                {
                    stReader = new StreamReader(xmlPath);
                    doc.Load(stReader);
                }
                catch
                { 
                }
                finally
                {
                    if (stReader != null)
                    {
                        stReader.Close();
                    }
                }
                xpath = string.Format("/StructData/root[@LEVEL='3']");

                //取出当前级的元素，包含：基础节点、内容块节点、亮点（卖点）   
                nodeList = doc.SelectNodes(xpath);

                //远程根路径
                pngBaseUrlEx = pngBaseUrl.EndsWith("/") ? pngBaseUrl : pngBaseUrl + "/";
                // Both bases get a trailing separator so an id appends cleanly: with a base ending
                // in img and id A1, the URL becomes img/A1.png and the file becomes A1.png inside
                // pngSavePath.
                pngSavePathEx = pngSavePath.EndsWith("\\") ? pngSavePath : pngSavePath + "\\";

                foreach (XmlNode nodeItem in nodeList)
                {
                    tryDownCount = 0;
                    downloadSuccess = false;
                    // A node without STRUCTURE_ID_CHAR throws here; the outer catch then returns
                    // 22 and the remaining nodes are not downloaded.
                    structId = nodeItem.Attributes["STRUCTURE_ID_CHAR"].Value;
                    pngDownloadPathEx = pngBaseUrlEx + structId + ".png";
                    pngRealSavePathEx = pngSavePathEx + structId + ".png";
                    // Ids containing segments such as .. could resolve outside pngSavePath; such
                    // ids are skipped and mark the result 22, while later ids are still
                    // downloaded.
                    if (!IsInsideFolder(pngSavePathEx, pngRealSavePathEx))
                    {
                        InfoLog.write("Png存储路径不在存储目录内, structId: " + structId + "_pngSavePath: " + pngSavePathEx, true);
                        nRet = 22;
                        continue;
                    }
                    // The post-increment allows attempts 1, 2 and 3, so each PNG gets at most
                    // three tries.
                    while (tryDownCount++ < maxTryDownLoad)
                    {
                        //下载
                        if (!pngDownload.DownloadFile(pngDownloadPathEx, pngRealSavePathEx, ref resumeDownLoad, "super=1"))
                        {
                            // The event is never set, so WaitOne(500) simply pauses 500 ms before
                            // the next try.
                            manualResetEvent.WaitOne(500);
                            InfoLog.write("下载Png失败, pngDownloadPathEx: " + pngDownloadPathEx + "_pngRealSavePathEx: "
                                + pngRealSavePathEx + "_try: " + tryDownCount, true);
                            continue;
                        }
                        else
                        {
                            downloadSuccess = true;
                            break;
                        }
                    }
                    // One failed id sets 22 but does not stop the loop, so the result is 22 if any
                    // PNG failed; errMsg changes only when an exception occurs.
                    if (!downloadSuccess)
                    {
                        nRet = 22;
                    }
                }               
            }
            catch (System.Exception ex)
            {
                errMsg = ex.Message;
                InfoLog.write("下载Png异常: " + ex.Message, true);
                nRet = 22;
            }
            return nRet;
        }

        /// <summary>
        /// Resolves both paths to full form and checks that path starts with baseFolder plus a
        /// separator, so a sibling folder such as png2 does not pass for png; paths that make
        /// GetFullPath throw count as outside.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string path)
        {
            try
            {
                string baseFull = Path.GetFullPath(baseFolder);
                if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
                {
                    baseFull += Path.DirectorySeparatorChar;
                }
                string full = Path.GetFullPath(path);
                return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 判断内容是否为合法的结构数据
        /// </summary>
        /// <param name="xmlPath"></param>
        /// <param name="xpath"></param>
        /// <param name="errMsg"></param>
        /// <returns>0：合法     25: 找到的节点数为0 error</returns>
        public static int IsValidStructure(string xmlPath, string xpath, ref string errMsg)
        {
            // Empty arguments return 18 with an empty errMsg; a missing file returns 23.
            if(string.IsNullOrEmpty(xmlPath) || string.IsNullOrEmpty(xpath))
            {
                errMsg = "";
                InfoLog.write("检查是否是合法的结构数据参数为空！", true);
                return 18;
            }
            if (!File.Exists(xmlPath))
            {
                errMsg = "临时xml文件不存在";
                InfoLog.write("临时xml文件不存在", true);
                return 23;
            }
            int nRet = 0;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            XmlNodeList nodeList = null;
            try
            {
                StreamReader stReader = null;

                // As in DownloadPng, a load failure leaves an empty document, which then fails the
                // node count with 25 rather than an exception code.
                try
                {
                    stReader = new StreamReader(xmlPath);
                    doc.Load(stReader);
                }
                catch
                { }
                finally
                {
                    if (stReader != null)
                    {
                        stReader.Close();
                    }
                }
                nodeList = doc.SelectNodes(xpath);
                if (nodeList.Count == 0)
                {
                    errMsg = "查询到的结构数据数为0";
                    InfoLog.write("查询到的结构数据数为0", true);
                    nRet = 25;
                }
            }
            catch (System.Exception ex)
            {
                errMsg = ex.Message;
                InfoLog.write("检查是否是合法的结构数据异常: " + ex.Message, true);
                // Code 15 covers exceptions such as an invalid XPath expression passed to
                // SelectNodes.
                nRet = 15;
            }
            return nRet;
        }
    }
}
