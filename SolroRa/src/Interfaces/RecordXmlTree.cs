using SolroRa.Interface;

namespace SolroRa.Interfaces
{
    public class RecordXmlTree
    {
        public string Mode;           // pane kind, e.g. "ziyuanku", "gongju"
        public string SubjectName;    // stage + subject name
        public Scheme EditionName;    // textbook edition
        public string TreeFullPath;   // FullPath of the selected tree node
        public string TextBoxMsg;     // keyword typed in the search box
    }
}
