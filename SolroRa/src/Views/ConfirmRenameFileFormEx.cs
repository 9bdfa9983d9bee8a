using System;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class ConfirmRenameFileFormEx : Form
    {
        /// <summary>The file name shown at start; the new name after "save as new".</summary>
        public string FileName = string.Empty;
        /// <summary>True when the user confirmed (either choice).</summary>
        public bool ChangeFileName;
        /// <summary>True to overwrite the cloud file, false to save a new one.</summary>
        public bool OverlapSourceFile = true;

        public ConfirmRenameFileFormEx()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            tbNewFileName.Text = FileName;
            rdbOverlapSource.Checked = true;
        }

        private void rdbSaveNew_CheckedChanged(object sender, EventArgs e)
        {
            tbNewFileName.Enabled = rdbSaveNew.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            OverlapSourceFile = rdbOverlapSource.Checked;
            if (!OverlapSourceFile)
            {
                if (tbNewFileName.Text.Trim().Length == 0)
                {
                    MessageBox.Show("请输入新文件名！", "提示");
                    return;
                }
                FileName = tbNewFileName.Text.Trim();
            }
            ChangeFileName = true;
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            ChangeFileName = false;
            Close();
        }
    }
}
