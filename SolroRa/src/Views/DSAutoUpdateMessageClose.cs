using System;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class DSAutoUpdateMessageClose : Form
    {
        public DSAutoUpdateMessageClose()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
