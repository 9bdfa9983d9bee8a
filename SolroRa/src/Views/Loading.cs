using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class Loading : Form
    {
        public Loading()
        {
            InitializeComponent();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            loadingCircle1.Active = false;
            base.OnFormClosed(e);
        }
    }
}
