/*
 * Wraps a DsAnyToXmlBehavior and forwards nine conversion calls to it. These cover file path,
 * string content or stream input, each turned into an XML file, an XML string or an XmlDocument.
 * The behavior is given at construction or swapped at any time through SetBehavior, and each call
 * uses whichever behavior is current then. With no behavior set, every method returns 3 without
 * calling anything.
 */
using SolroRa.Behaviors;

namespace SolroRa.Utils
{
    public class DsAnyToXml
    {
        private DsAnyToXmlBehavior _anyToXmlBehavior;

        public DsAnyToXml(DsAnyToXmlBehavior behavior)
        {
            this._anyToXmlBehavior = behavior;
        }

        public DsAnyToXml()
        {
            // The object does no conversion until SetBehavior is called, and each call returns 3
            // until then.
            this._anyToXmlBehavior = null;
        }

        /// <summary>
        /// Replaces the current behavior; passing null puts the object back into the state where
        /// every call returns 3.
        /// </summary>
        public void SetBehavior(DsAnyToXmlBehavior behavior)
        {
            this._anyToXmlBehavior = behavior;
        }

        public int FileToXmlFile(string filePath, string xml, ref string errMsg)
        {
            // On this early return errMsg is not touched, so it still holds whatever the caller
            // passed in.
            if (this._anyToXmlBehavior == null) { return 3; }
            return this._anyToXmlBehavior.FileToXmlFile(filePath, xml, ref errMsg);
        }

        /// <summary>
        /// xml is ref here, so the behavior can hand back the produced text. In FileToXmlFile it is
        /// passed by value, so nothing comes back through it.
        /// </summary>
        public int FileToXmlString(string filePath, ref string xml, ref string errMsg)
        {
            if (this._anyToXmlBehavior == null) { return 3; }
            return this._anyToXmlBehavior.FileToXmlString(filePath, ref xml, ref errMsg);
        }

        public int FileToXmlDocument(string filePath, ref System.Xml.XmlDocument xmlDoc, ref string errMsg)
        {
            if (this._anyToXmlBehavior == null) { return 3; }
            return this._anyToXmlBehavior.FileToXmlDocument(filePath, ref xmlDoc, ref errMsg);
        }

        public int StringToXmlFile(string content, string xml, ref string errMsg)
        {
            if (this._anyToXmlBehavior == null) { return 3; }
            return this._anyToXmlBehavior.StringToXmlFile(content, xml, ref errMsg);
        }

        public int StringToXmlString(string content, ref string xml, ref string errMsg)
        {
            if (this._anyToXmlBehavior == null) { return 3; }
            return this._anyToXmlBehavior.StringToXmlString(content, ref xml, ref errMsg);
        }

        public int StringToXmlDocument(string content, ref System.Xml.XmlDocument xmlDoc, ref string errMsg)
        {
            if (this._anyToXmlBehavior == null) { return 3; }
            return this._anyToXmlBehavior.StringToXmlDocument(content, ref xmlDoc, ref errMsg);
        }

        public int StreamToXmlFile(System.IO.Stream strm, string xml, ref string errMsg) 
        {
            if (this._anyToXmlBehavior == null) { return 3; }
            return this._anyToXmlBehavior.StreamToXmlFile(strm, xml, ref errMsg);
        }

        public int StreamToXmlString(System.IO.Stream strm, ref string xml, ref string errMsg) 
        {
            if (this._anyToXmlBehavior == null) { return 3; }
            return this._anyToXmlBehavior.StreamToXmlString(strm, ref xml, ref errMsg); 
        }

        public int StreamToXmlDocument(System.IO.Stream strm, ref System.Xml.XmlDocument xmlDoc, ref string errMsg) 
        {
            if (this._anyToXmlBehavior == null) { return 3; }
            return this._anyToXmlBehavior.StreamToXmlDocument(strm, ref xmlDoc, ref errMsg); 
        }
    }
}
