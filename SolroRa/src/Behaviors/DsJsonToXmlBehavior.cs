/*
 * Converts a JSON file holding an array of objects into an XML file. FileToXmlFile reads and
 * parses the array and creates a StructData element, then calls Json2Xml once per element to
 * append a root child. The output is saved only when every element converts. Results are EnumError
 * codes returned as int, with text in errMsg.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Xml;
using SolroRa.Utils;
using System.Web.Script.Serialization;

namespace SolroRa.Behaviors
{
    /// <summary>
    /// Json到Xml转换器
    /// </summary>
    public partial class DsJsonToXmlBehavior:DsAnyToXmlBehavior
    {
        /// <summary>
        /// Returns E_PARAMETER_INVALID for an empty input or output path and E_FILE_NOT_FIND, with
        /// errMsg cleared, for a missing input. Otherwise it returns E_NO_ERROR or the first
        /// failing code.
        /// </summary>
        public override int FileToXmlFile(string filePath, string xml, ref string errMsg)
        {
            if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(xml))
            {
                errMsg = "ErrorNullParameters";
                return (int)DsAnyToXmlBehavior.EnumError.E_PARAMETER_INVALID;
            }
            if (!File.Exists(filePath))
            {
                errMsg = "";
                return (int)DsAnyToXmlBehavior.EnumError.E_FILE_NOT_FIND;
            }
            int ret = (int)DsAnyToXmlBehavior.EnumError.E_NO_ERROR;
            FileStream fsr = null;
            StreamReader sr = null;
            JArray ja = null;
            XmlDocument rootDoc = new XmlDocument();
            try
            {
                fsr = File.OpenRead(filePath);
                sr = new StreamReader(fsr);
                string json = sr.ReadToEnd();
                // The cast needs a top-level JSON array, and a top-level object throws
                // InvalidCastException. That exception and any parse error land in the catch as
                // E_UNKOWN_ERROR.
                ja = (JArray)JsonConvert.DeserializeObject(json);
                XmlElement element = rootDoc.CreateElement("StructData");
                rootDoc.AppendChild(element);
                int tmp_ret = ret;
                // Each element is turned back into JSON text with ToString and parsed again by
                // Json2Xml. The first failure stops the loop, keeps that code, and overwrites
                // errMsg with a generic message.
                foreach (object obj in ja)
                {
                    tmp_ret = Json2Xml(obj.ToString(), ref element, ref rootDoc, ref errMsg);
                    if (tmp_ret != (int)DsAnyToXmlBehavior.EnumError.E_NO_ERROR)
                    {
                        ret = tmp_ret;
                        errMsg = "解析json2xml出错";
                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                ret = (int)DsAnyToXmlBehavior.EnumError.E_UNKOWN_ERROR;
                errMsg = exp.Message;
            }
            finally
            {
                // Saving runs in finally but only while ret is still E_NO_ERROR, so any failure
                // writes no file. An empty array still saves a file whose StructData element has
                // no children.
                if (rootDoc != null && ret == (int)DsAnyToXmlBehavior.EnumError.E_NO_ERROR)
                {
                    try
                    {
                        FileHelper.CreateFilePath(xml);
                        rootDoc.Save(xml);
                    }
                    catch (Exception exp)
                    {
                        ret = (int)DsAnyToXmlBehavior.EnumError.E_UNKOWN_ERROR;
                        errMsg = exp.Message;
                    }
                }
                // The reader is disposed before the stream it wraps. Disposing the StreamReader
                // already closes fsr, and a second Dispose on a FileStream has no further effect.
                if (sr != null)
                {
                    sr.Dispose();
                }
                if (fsr != null)
                {
                    fsr.Dispose();
                }
            }
            return ret;
        }

        /// <summary>
        /// Appends one root element to ele, with one attribute per top-level key of the JSON object
        /// in sJson. For example, {"a":1,"b":"x"} becomes &lt;root a="1" b="x" /&gt; under ele.
        /// </summary>
        public static int Json2Xml(string sJson, ref XmlElement ele,ref XmlDocument doc, ref string errMsg)
        {

            if (string.IsNullOrEmpty(sJson) || ele==null || doc==null)
            {
                errMsg = "ErrorNullParameters";
                return (int)DsAnyToXmlBehavior.EnumError.E_PARAMETER_INVALID;
            }
            int ret = (int)DsAnyToXmlBehavior.EnumError.E_NO_ERROR;
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            try
            {
                // The cast needs a JSON object, because array text deserializes to object[] and
                // throws. A key that is not a valid XML name throws in SetAttribute after rootNode
                // is already attached. Both cases return E_UNKOWN_ERROR.
                Dictionary<string, object> Root = (Dictionary<string, object>)serializer.DeserializeObject(sJson);
                XmlElement rootNode = doc.CreateElement("root");
                ele.AppendChild(rootNode);
                foreach(KeyValuePair<string,object> entry in Root)
                {
                    // Nested values become their ToString() text, and a null value an empty
                    // attribute.
                    rootNode.SetAttribute(entry.Key,Convert.ToString(entry.Value));
                }
            }
            catch (Exception exp)
            {
                ret = (int)EnumError.E_UNKOWN_ERROR;
                errMsg = exp.Message;
            }
            return ret;
        }
        /// <summary>
        /// Recursively writes Source.Value under node. A dictionary gives one child element per
        /// key, an array gives one Item child per entry, and any other value becomes a text node.
        /// For example, a value of {"a":[1,2]} adds
        /// &lt;a&gt;&lt;Item&gt;1&lt;/Item&gt;&lt;Item&gt;2&lt;/Item&gt;&lt;/a&gt; to node.
        /// </summary>
        private static void KeyValue2Xml(XmlElement node, KeyValuePair<string, object> Source)
        {
            object json = Source.Value;
            // The exact type test means only Dictionary<string, object> and object[], as
            // JavaScriptSerializer produces them, take the nested branches. A null value throws on
            // GetType, and keys must be valid XML element names.
            if (json.GetType() == typeof(Dictionary<string, object>))
            {
                foreach (KeyValuePair<string, object> entry in json as Dictionary<string, object>)
                {
                    XmlElement element = node.OwnerDocument.CreateElement(entry.Key);
                    KeyValue2Xml(element, entry);
                    node.AppendChild(element);
                }
            }
            else
            {
                if (json.GetType() == typeof(object[]))
                {
                    object[] array = json as object[];
                    for (int i = 0; i < array.Length; i++)
                    {
                        XmlElement element = node.OwnerDocument.CreateElement("Item");
                        KeyValuePair<string, object> entry = new KeyValuePair<string, object>("Item",array[i]);
                        KeyValue2Xml(element, entry);
                        node.AppendChild(element);
                    }
                }
                else
                {
                    XmlText text = node.OwnerDocument.CreateTextNode(json.ToString());
                    node.AppendChild(text);
                }
            }
            
        }
    }
}
