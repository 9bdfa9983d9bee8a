using System;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class PageUserMessageBoxForZipR : Form
    {
        public PageUserMessageBoxForZipR()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
