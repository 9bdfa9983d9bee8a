using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class XpanelUserControl : UserControl
    {
        /// <summary>True once the user logged out from inside the pane; the connection label is then left alone.</summary>
        public bool CloudFlagControlLabel;

        public XpanelUserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// A resource unpacked into a folder (the folder itself, or the folder of the same name next to a
        /// .zip) holds the file to use: gives its path and true. A plain file gives false.
        /// </summary>
        public static bool getRealRes(string path, ref string realPath)
        {
            if (string.IsNullOrEmpty(path)) return false;
            string dir = path;
            if (!Directory.Exists(dir))
            {
                if (!path.EndsWith(".zip", System.StringComparison.OrdinalIgnoreCase)) return false;
                dir = Path.Combine(Path.GetDirectoryName(path) ?? "", Path.GetFileNameWithoutExtension(path));
                if (!Directory.Exists(dir)) return false;
            }
            string found = Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f).FirstOrDefault();
            if (found == null) return false;
            realPath = found;
            return true;
        }
    }
}
