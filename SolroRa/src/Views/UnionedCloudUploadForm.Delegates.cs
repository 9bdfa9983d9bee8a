using System.Windows.Forms;
using SolroRa.BraneTec.utils;

namespace SolroRa.Views
{
    public partial class UnionedCloudUploadForm
    {
        public delegate int DeleGetOssInfo();
        public delegate int DeleGetSchemes();
        public delegate int DeleGetStructures(bool getApp);
        public delegate int DeleGetShares();
        public delegate int DeleGetAppTypes();

        public delegate void ColseThreadDelegate();
        public delegate void AddPptCustomPartDelegate();
        public delegate void DeleUpdateTeacherEx(string teacherJson);

        public delegate void DeleUpdateDocCustomPart(string key, string empty, string mark, string markValue, EnumAddXmlPartNodeType nodeType,
            EnumAddXmlPartNodeWhenXpathNotExist nodeWhenXpathNotExist, EnumAddXmlPartNodeWhenKeyExist keyExist);
        public delegate void DeleUpdatePptCustomPart(string key, string empty, string mark, string markValue, EnumAddXmlPartNodeType nodeType,
            EnumAddXmlPartNodeWhenXpathNotExist nodeWhenXpathNotExist, EnumAddXmlPartNodeWhenKeyExist keyExist);

        public delegate int deleShowProgress(int nMaximum, int nPos);
        public delegate int deleInitControls(int type);
        public delegate int deleReinitControls(int type);
        public delegate void deleUpdateProgress(ProgressBar pb, int value, int type);
        public delegate void deleCloseUpload();
        public delegate void DeleCloseUploadInvoke();
    }
}
