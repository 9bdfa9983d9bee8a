using System;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class LoginMessageBoxButtons : Form
    {
        public bool flag;

        public LoginMessageBoxButtons()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            flag = true;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            flag = false;
            Close();
        }
    }
}
