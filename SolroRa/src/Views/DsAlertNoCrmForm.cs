using System;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class DsAlertNoCrmForm : Form
    {
        public DsAlertNoCrmForm()
        {
            InitializeComponent();
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
