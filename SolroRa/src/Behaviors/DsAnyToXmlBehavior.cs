/*
 * Declares the contract for turning a file path, a string or a Stream into XML that is written to
 * a file, returned as a string or loaded into an XmlDocument. Each of the nine abstract methods
 * returns an int and reports problems through a ref errMsg.
 */
using System.IO;
using System.Xml;

namespace SolroRa.Behaviors
{
    public abstract class DsAnyToXmlBehavior
    {
        /// <summary>
        /// Error codes for implementations to return; the abstract methods below are declared as
        /// plain int, so nothing here ties their results to these values.
        /// </summary>
        public enum EnumError { E_NO_ERROR = 0, E_UNKOWN_ERROR = 1, E_FILE_NOT_FIND = 2, E_PARAMETER_INVALID = 3 }

        /// <summary>
        /// In the three ToXmlFile methods the xml target is passed by value, while the ToXmlString
        /// and ToXmlDocument methods hand their output back through ref.
        /// </summary>
        public abstract int FileToXmlFile(string filePath, string xml, ref string errMsg);

        public abstract int FileToXmlString(string filePath, ref string xml, ref string errMsg);

        public abstract int FileToXmlDocument(string filePath, ref XmlDocument xmlDoc, ref string errMsg);

        public abstract int StringToXmlFile(string content, string xml, ref string errMsg);

        public abstract int StringToXmlString(string content, ref string xml, ref string errMsg);

        public abstract int StringToXmlDocument(string content, ref XmlDocument xmlDoc, ref string errMsg);

        public abstract int StreamToXmlFile(Stream strm, string xml, ref string errMsg);

        public abstract int StreamToXmlString(Stream strm, ref string xml, ref string errMsg);

        public abstract int StreamToXmlDocument(Stream strm, ref XmlDocument xmlDoc, ref string errMsg);
    }
}
