/*
 * Reads and writes small XML settings files under the user's roaming application-data folder.
 * GetIp, GetName and ChangeXmlMsg all work on one file whose root-element attributes hold an
 * address, a login name and a password. GetIdMsg reads the product entries of a second file. Each
 * method loads through a StreamReader that is closed in a finally block, and load errors are
 * swallowed, so a malformed file behaves like a document with no root. ChangeXmlMsg writes back
 * the same attributes that GetName reads.
 */
using System;
using System.Collections.Generic;
using SolroRa.Interfaces;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace SolroRa.BraneTec.utils
{
    public class GetXmlMessage
    {
        private static RecordXmlTree _lastRecordXmlTree = null;


        /// <summary>
        /// office试题的起始路径
        /// </summary>
        private static string FolderPath_Reference = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\RenbeToProduct1.0\\DsProductReference.xml";

        private static string FolderPath_Office = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\RenbeToProduct1.0\\DsProduct_Office.xml";

        



        #region 获取外部工具IP地址

        /// <summary>
        /// Returns the root's AddressIp attribute. If the file is missing, it shows a message box
        /// and returns null. If the load failed, it returns null without any message. If the
        /// attribute is absent, GetAttribute gives "", so the second message box is shown and "" is
        /// returned.
        /// </summary>
        public static string GetIp()
        {
            string ipAdd = null;
            try
            {
                string xmlPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DalreVelProduct3.0\\DsProduct_AnalyticalWord.xml";
                if (File.Exists(xmlPath))
                {


                    XmlDocument xDoc1 = new XmlDocument();

                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(xmlPath);
                        // A load failure is ignored here, which leaves DocumentElement null and
                        // makes the root check below skip the read.
                        xDoc1.Load(sr);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (sr != null) sr.Close();
                    }

                    XmlElement root = xDoc1.DocumentElement;
                    if (root != null)
                    {
                        ipAdd = root.GetAttribute("AddressIp");

                    }



                }
                else
                {
                    MessageBox.Show("您为首次使用试题解析,请到试题录入工具下载网页获取IP信息！");
                }


            }
            catch (Exception)
            {

            }
            // Only the empty string triggers this message, so null from a missing file never gives
            // a second box.
            if (ipAdd == "")
            {
                MessageBox.Show("您为首次使用试题解析,请到试题录入工具下载网页获取IP信息！");
            }
            return ipAdd;
        }

        /// <summary>
        /// Always returns a two-element array holding name then password. If the file is missing,
        /// both are "". If the load failed, both stay null. A missing attribute comes back as "".
        /// </summary>
        public static string[] GetName()
        {

            string[] name = new string[2];
            try
            {
                string xmlPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DalreVelProduct3.0\\DsProduct_AnalyticalWord.xml";
                if (File.Exists(xmlPath))
                {


                    XmlDocument xDoc1 = new XmlDocument();

                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(xmlPath);
                        xDoc1.Load(sr);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        if (sr != null) sr.Close();
                    }

                    XmlElement root = xDoc1.DocumentElement;
                    if (root != null)
                    {


                        name[0] = root.GetAttribute("LogInName");
                        name[1] = root.GetAttribute("LoginPassWord");

                    }



                }
                else
                {
                    name[0] = "";
                    name[1] = "";
                }


            }
            catch (Exception)
            {

            }

            return name;
        }

        /// <summary>
        /// Overwrites LogInName and LoginPassWord on the root and saves the document over the same
        /// file. A missing file only shows a message, and any exception, including one from Save,
        /// is swallowed.
        /// </summary>
        public static void ChangeXmlMsg(string name, string pwd)
        {

            try
            {
                string xmlPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DalreVelProduct3.0\\DsProduct_AnalyticalWord.xml";
                if (File.Exists(xmlPath))
                {


                    XmlDocument xDoc1 = new XmlDocument();

                    StreamReader sr = null;
                    try
                    {
                        sr = new StreamReader(xmlPath);
                        xDoc1.Load(sr);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        // The reader must be closed before the Save below, because an open reader
                        // would still hold the file that Save rewrites.
                        if (sr != null) sr.Close();
                    }

                    XmlElement root = xDoc1.DocumentElement;
                    if (root != null)
                    {


                        root.SetAttribute("LogInName", name);
                        root.SetAttribute("LoginPassWord", pwd);

                    }
                    
                   

                    // Runs even when root is null, meaning the load failed, so what gets saved
                    // then is the unloaded document.
                    xDoc1.Save(xmlPath);

                }
                else
                {
                    MessageBox.Show("您为首次使用试题解析,请登录网站更新信息！");
                }


            }
            catch (Exception)
            {

            }
        }
        #endregion


        #region 获取xml信息

        /// <summary>
        /// 获取IdMegList
        /// </summary>
        /// <returns></returns>
        public static List<XmlMsg> GetIdMsg()
        {
            // Unlike the other methods, this one has no outer try, so only load errors are
            // swallowed. A missing file gives a message box and an empty list.
            List<XmlMsg> XmlList = new List<XmlMsg>();
            //------------所有的IdMsg信息
            if (File.Exists(FolderPath_Office))
            {
                XmlDocument xDoc1 = new XmlDocument();

                StreamReader sr = null;
                try
                {
                    sr = new StreamReader(FolderPath_Office);
                    xDoc1.Load(sr);
                }
                catch
                {
                }
                finally
                {
                    if (sr != null) sr.Close();
                }

                XmlElement root = xDoc1.DocumentElement;
                if (root == null) return XmlList;

                // SelectNodes("product") matches only direct element children of the root, so
                // deeper product nodes are not read, and the cast below always succeeds.
                XmlNodeList childChildnodeList = root.SelectNodes("product");
                foreach (XmlNode nodeItem in childChildnodeList)
                {
                    XmlMsg msg = new XmlMsg();
                    msg.Name = ((XmlElement)nodeItem).GetAttribute("name");
                    msg.XdID = ((XmlElement)nodeItem).GetAttribute("xdid");
                    msg.XkID = ((XmlElement)nodeItem).GetAttribute("xkid");

                    XmlList.Add(msg);
                }

            }
            else
            {
                MessageBox.Show("您为首次使用试题解析,请到试题录入工具下载网页获取IP信息！");
            }



            return XmlList;
        }
        #endregion


    }
}
