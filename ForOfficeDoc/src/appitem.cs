/*
 * Holds one opened request: its content string, target application type, the Word document or
 * PowerPoint presentation it opened, and the decoded ConfigInfo. Form1 compares Content and Info
 * to detect duplicates and probes Docu or Pres to see whether the file is still open.
 */
using Microsoft.Office.Interop.PowerPoint;
using Microsoft.Office.Interop.Word;

namespace ForOfficeDoc
{
    internal class appitem
    {
        private string content;
        public string Content
        {
            get { return content; }
            set { content = value; }
        }
        private Enum_apptype apptype;
        public Enum_apptype Apptype
        {
            get { return apptype; }
            set { apptype = value; }
        }
        /// <summary>
        /// Only the member that matches Apptype is probed; the other one may remain null.
        /// </summary>
        private Document docu;
        public Document Docu
        {
            get { return docu; }
            set { docu = value; }
        }
        private Presentation pres;
        public Presentation Pres
        {
            get { return pres; }
            set { pres = value; }
        }
        private ConfigInfo info;
        public ConfigInfo Info
        {
            get { return info; }
            set { info = value; }
        }
    }
}
