using System.Windows.Forms;

namespace SolroRa.Interfaces
{
    public class UploadUiAsyncInfo
    {
        public ProgressBar Pb { get; set; }
        public int Value { get; set; }
        public int Type { get; set; }
        public DelegateUtil.DeleUpdateProgressEx UpdateProgress { get; set; }
    }
}
