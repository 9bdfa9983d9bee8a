/*
 * Collects install data from the registry and from an XML product file. GetInfo reads the AppData,
 * material and add-in paths under HKLM, trying the native key before the Wow6432Node one.
 * GetProductInfo then loads DsProduct_Office.xml from AppDataPath into the version codes and
 * ProductInfos. It refuses to run unless GetInfo has succeeded and filled AppDataPath, so GetInfo
 * must come first. SetInfo only stores the three ids. Failures come back as EduOfficeAppErrCode
 * values rather than exceptions.
 */
using SolroRa.Utils;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml;

namespace SolroRa.Entities
{
    public class EduOfficeInfo
    {
        /// <summary>
        /// true获取成功，false未获取
        /// </summary>
        public bool SuccGetInfo;
        public string OfficeVersionCode;
        /// <summary>
        /// Neither constructor sets this field, so it stays null until GetProductInfo runs and sets
        /// it to an empty string or the XML value.
        /// </summary>
        public string IgnoreOfficeVersionCode;
        public string UpdateVersionCode;
        public string VersionCode;
        public string AppDataPath;
        public string MarksPath;
        public string ThumbsPath;
        public string DatabasePath;
        public string ResourcePath;
        public string AddInPath;
        public string Id;
        public string VersionId;
        public string UpdateId;
        /// <summary>
        /// GetProductInfo appends to this list without clearing it, so each call adds its products
        /// again.
        /// </summary>
        public List<EduOfficeProductInfo> ProductInfos;

        public EduOfficeInfo()
        {
            SuccGetInfo = true;
            OfficeVersionCode = string.Empty;
            UpdateVersionCode = string.Empty;
            VersionCode = string.Empty;
            AppDataPath = string.Empty;
            MarksPath = string.Empty;
            ThumbsPath = string.Empty;
            DatabasePath = string.Empty;
            ResourcePath = string.Empty;
            AddInPath = string.Empty;
            Id = string.Empty;
            VersionId = string.Empty;
            UpdateId = string.Empty; ;
            ProductInfos = new List<EduOfficeProductInfo>();
        }
        /// <summary>
        /// The given list is stored by reference, so products added later by GetProductInfo also
        /// appear in the caller's list.
        /// </summary>
        public EduOfficeInfo(string officeVersionCode, string updateVersionCode, string versionCode, string appDataPath, string marksPath, string thumbsPath, string databasePath, string resourcePath, string addInPath, string id, string versionId, string updateId, List<EduOfficeProductInfo> productInfos)
        {
            OfficeVersionCode = officeVersionCode;
            UpdateVersionCode = updateVersionCode;
            VersionCode = versionCode;
            AppDataPath = appDataPath;
            MarksPath = marksPath;
            ThumbsPath = thumbsPath;
            DatabasePath = databasePath;
            ResourcePath = resourcePath;
            AddInPath = addInPath;
            Id = id;//平台id
            VersionId = versionId;//版本id
            UpdateId = updateId;//更新包ID
            SuccGetInfo = true;
            ProductInfos = productInfos;
        }
        /// <summary>
        /// 获取基础数据
        /// </summary>
        /// <returns></returns>
        public int GetInfo(ref string errorMessage)
        {
            int iRet = 0;
            RegistryKey ThisRegistry = null;
            SuccGetInfo = true;
            try
            {
                // OpenSubKey returns null rather than throwing when a path is absent, which is
                // what lets the null check fall back to the Wow6432Node path.
                ThisRegistry = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, @"SOFTWARE\RenbeTo");
                //如果为空，则认为是64操作系统，需要查找 Wow6432Node
                if (ThisRegistry == null)
                {
                    ThisRegistry = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, @"SOFTWARE\Wow6432Node\RenbeTo");
                }

                if (ThisRegistry != null)
                {
                    // GetValue returns null for a missing value name, so ToString then throws and
                    // the catch below turns that into NOT_GET_DATA.
                    AppDataPath = ThisRegistry.GetValue("AppData").ToString();
                    ResourcePath = ThisRegistry.GetValue("materialpath").ToString();
                    ThisRegistry.Close();
                }
                else
                {
                    SuccGetInfo = false;
                }

                // The AddIn key is read only when the main key was found, so one missing key is
                // enough to make the whole call fail.
                if (SuccGetInfo)
                {
                    ThisRegistry = null;

                    ThisRegistry = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, @"SOFTWARE\RenbeTo\AddIn");
                    if (ThisRegistry == null)
                    {
                        ThisRegistry = RegeditUtilities.GetRegistryKey(WRegisterRootKeyType.HkeyLocalMachine, @"SOFTWARE\Wow6432Node\RenbeTo\AddIn");
                    }
                    if (ThisRegistry != null)
                    {
                        AddInPath = ThisRegistry.GetValue("path").ToString();
                        ThisRegistry.Close();
                    }
                    else { SuccGetInfo = false; }
                }
            }
            catch (Exception ex)
            {
                // The key is closed here because an exception can skip the Close calls on the
                // normal path.
                if (ThisRegistry != null) { ThisRegistry.Close(); }
                SuccGetInfo = false;
                iRet = (int)EduOfficeAppErrCode.NOT_GET_DATA;
                // The exception text is appended after a carriage return rather than replacing the
                // caller's text, so messages from several calls accumulate.
                errorMessage += "\r" + ex.Message;
            }
            // A missing key sets SuccGetInfo without throwing, so this is where that case gets its
            // error code; errorMessage is left unchanged then.
            if (!SuccGetInfo)
            {
                iRet = (int)EduOfficeAppErrCode.NOT_GET_DATA;
            }
            return iRet;
        }
        /// <summary>
        /// 设置平台id、版本id和更新包id
        /// </summary>
        /// <param name="id"></param>
        /// <param name="versionId"></param>
        /// <param name="updateId"></param>
        /// <returns></returns>
        public int SetInfo(string id, string versionId, string updateId, ref string errorMessage)
        {
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(id) || string.IsNullOrEmpty(id))
            {
                // Unlike GetInfo, this overwrites errorMessage instead of appending to it.
                errorMessage = "\rErrorNullParameters";
                return (int)EduOfficeAppErrCode.NULL_PARAMETER;
            }
            int iRet = (int)EduOfficeAppErrCode.SUCCESS;

            // The three values overwrite whatever the constructor or an earlier call stored.
            Id = id;
            VersionId = versionId;
            UpdateId = updateId;
            return iRet;
        }
        /// <summary>
        /// 读取DsProduct_Office.xml中的Office版本与产品信息
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        public int GetProductInfo(ref string errMsg)
        {
            // GetInfo must have succeeded first; a default-constructed instance passes the flag
            // check but is stopped by its empty AppDataPath.
            if (!SuccGetInfo || string.IsNullOrEmpty(AppDataPath))
            {
                errMsg = "基础数据未获取";
                return (int)EduOfficeAppErrCode.NOT_GET_DATA;
            }
            // Adds a trailing backslash only when absent, e.g. "C:\data" becomes
            // "C:\data\DsProduct_Office.xml".
            string FindPath = AppDataPath.EndsWith(@"\") ? AppDataPath : AppDataPath + @"\";
            FindPath += @"DsProduct_Office.xml";
            XmlDocument xmlDoc = new XmlDocument();
            int iRet = 0;
            try
            {
                // Read and parse errors are swallowed here, leaving DocumentElement null; the next
                // attribute access then throws and the outer catch returns NOT_GET_DATA.
                System.IO.StreamReader reader = null;
                try
                {
                    reader = new System.IO.StreamReader(FindPath);
                    xmlDoc.Load(reader);
                }
                catch { }
                finally { if (reader != null) { reader.Close(); } }
                // The root element must hold the version attributes; an XML declaration placed
                // before it is skipped.
                XmlNode thisNode = xmlDoc.DocumentElement;

                // Both attributes are required. A missing one throws and the method returns
                // NOT_GET_DATA, though OfficeVersionCode may already have been set by then.
                OfficeVersionCode = thisNode.Attributes["OfficeVersion"].Value.ToString();
                UpdateVersionCode = thisNode.Attributes["UpdateVersion"].Value.ToString();
                try
                {
                    // IgnoreOfficeVersion is optional and matched case-insensitively; when it is
                    // absent, the field ends up as an empty string.
                    IgnoreOfficeVersionCode = string.Empty;
                    foreach (XmlAttribute xmlAttr in thisNode.Attributes)
                    {
                        if (string.Compare(xmlAttr.Name, "IgnoreOfficeVersion", true) == 0)
                        {
                            IgnoreOfficeVersionCode = xmlAttr.Value.ToString();
                            break;
                        }
                    }
                }
                catch { }

                //筛选所有product结点
                XmlNodeList listProduct = xmlDoc.SelectNodes("/DsProduct/product");
                // The path is absolute, so a root element not named DsProduct gives an empty list:
                // no products are added and the method still returns 0.
                foreach (XmlNode xn in listProduct)
                {
                    EduOfficeProductInfo pInfo = new EduOfficeProductInfo();

                    // product_id, scheme_id and VersionCode are required. A missing one aborts the
                    // loop, and products added before it stay in ProductInfos.
                    pInfo.ID = xn.Attributes["product_id"].Value.ToString();
                    pInfo.VersionId = xn.Attributes["scheme_id"].Value.ToString();
                    try
                    {
                        // structurets is optional; when it is absent, the attribute lookup is
                        // null, the access throws, and TS falls back to "0".
                        pInfo.TS = xn.Attributes["structurets"].Value.ToString();
                    }
                    catch (Exception)
                    {
                        pInfo.TS = "0";
                    }
                    pInfo.VersionCode = xn.Attributes["VersionCode"].Value.ToString();

                    // SchemeId and VersionId are both filled from the same scheme_id attribute.
                    pInfo.SchemeId = xn.Attributes["scheme_id"].Value.ToString();


                    ProductInfos.Add(pInfo);
                }
            }
            catch (Exception)
            {
                // Every failure in parsing collapses to NOT_GET_DATA, and errMsg is left
                // unchanged.
                iRet = (int)EduOfficeAppErrCode.NOT_GET_DATA;
            }

            return iRet;
        }
    }
}
