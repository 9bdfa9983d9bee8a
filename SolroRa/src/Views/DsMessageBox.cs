using System;
using System.Collections;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class DsMessageBox : Form
    {
        public ArrayList Messtr = new ArrayList();

        public DsMessageBox(bool showCheckBox)
        {
            InitializeComponent();
            checkBox1.Visible = showCheckBox;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (object line in Messtr)
            {
                textBox1.AppendText(line + Environment.NewLine);
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
