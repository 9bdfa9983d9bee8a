using System;
using System.IO;
using System.Xml;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SolroRa.Utils;

namespace SolroRa.Behaviors
{
    /// <summary>
    /// Json到Xml转换器：字符串、文件和流的其余转换，结构同 FileToXmlFile（StructData 下每项一个 root）
    /// </summary>
    public partial class DsJsonToXmlBehavior
    {
        public override int StringToXmlDocument(string content, ref XmlDocument xmlDoc, ref string errMsg)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement element = doc.CreateElement("StructData");
                doc.AppendChild(element);
                foreach (object obj in (JArray)JsonConvert.DeserializeObject(content))
                {
                    int ret = Json2Xml(obj.ToString(), ref element, ref doc, ref errMsg);
                    if (ret != (int)EnumError.E_NO_ERROR)
                    {
                        errMsg = "解析json2xml出错";
                        return ret;
                    }
                }
                xmlDoc = doc;
                return (int)EnumError.E_NO_ERROR;
            }
            catch (Exception exp)
            {
                errMsg = exp.Message;
                return (int)EnumError.E_UNKOWN_ERROR;
            }
        }

        public override int StringToXmlString(string content, ref string xml, ref string errMsg)
        {
            XmlDocument doc = null;
            int ret = StringToXmlDocument(content, ref doc, ref errMsg);
            if (ret == (int)EnumError.E_NO_ERROR) xml = doc.OuterXml;
            return ret;
        }

        public override int StringToXmlFile(string content, string xml, ref string errMsg)
        {
            XmlDocument doc = null;
            int ret = StringToXmlDocument(content, ref doc, ref errMsg);
            if (ret == (int)EnumError.E_NO_ERROR)
            {
                FileHelper.CreateFilePath(xml);
                doc.Save(xml);
            }
            return ret;
        }

        public override int FileToXmlString(string filePath, ref string xml, ref string errMsg)
        {
            if (!File.Exists(filePath)) return (int)EnumError.E_FILE_NOT_FIND;
            return StringToXmlString(File.ReadAllText(filePath), ref xml, ref errMsg);
        }

        public override int FileToXmlDocument(string filePath, ref XmlDocument xmlDoc, ref string errMsg)
        {
            if (!File.Exists(filePath)) return (int)EnumError.E_FILE_NOT_FIND;
            return StringToXmlDocument(File.ReadAllText(filePath), ref xmlDoc, ref errMsg);
        }

        public override int StreamToXmlFile(Stream strm, string xml, ref string errMsg)
        {
            return StringToXmlFile(new StreamReader(strm).ReadToEnd(), xml, ref errMsg);
        }

        public override int StreamToXmlString(Stream strm, ref string xml, ref string errMsg)
        {
            return StringToXmlString(new StreamReader(strm).ReadToEnd(), ref xml, ref errMsg);
        }

        public override int StreamToXmlDocument(Stream strm, ref XmlDocument xmlDoc, ref string errMsg)
        {
            return StringToXmlDocument(new StreamReader(strm).ReadToEnd(), ref xmlDoc, ref errMsg);
        }
    }
}
