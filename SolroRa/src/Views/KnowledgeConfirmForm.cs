using System;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class KnowledgeConfirmForm : Form
    {
        /// <summary>True when the user chose to go on.</summary>
        public bool ResumeOrTerminate;
        /// <summary>True when the user ticked "don't ask again for this subject".</summary>
        public bool NoConfirmDialog;

        public KnowledgeConfirmForm(string tips)
        {
            InitializeComponent();
            label1.Text = tips;
        }

        private void btnResume_Click(object sender, EventArgs e)
        {
            ResumeOrTerminate = true;
            NoConfirmDialog = checkBox1.Checked;
            Close();
        }

        private void btnTerminate_Click(object sender, EventArgs e)
        {
            ResumeOrTerminate = false;
            NoConfirmDialog = checkBox1.Checked;
            Close();
        }
    }
}
