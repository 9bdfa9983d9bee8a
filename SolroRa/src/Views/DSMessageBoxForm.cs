using System;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class DSMessageBoxForm : Form
    {
        public DSMessageBoxForm()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
