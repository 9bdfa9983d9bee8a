namespace SolroRa.Views
{
    partial class ConfirmRenameFileFormEx
    {
        private System.Windows.Forms.RadioButton rdbOverlapSource;
        private System.Windows.Forms.RadioButton rdbSaveNew;
        private System.Windows.Forms.TextBox tbNewFileName;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.rdbOverlapSource = new System.Windows.Forms.RadioButton { Text = "覆盖原文件", AutoSize = true, Location = new System.Drawing.Point(20, 15) };
            this.rdbSaveNew = new System.Windows.Forms.RadioButton { Text = "另存为新文件：", AutoSize = true, Location = new System.Drawing.Point(20, 45) };
            this.rdbSaveNew.CheckedChanged += this.rdbSaveNew_CheckedChanged;
            this.tbNewFileName = new System.Windows.Forms.TextBox { Location = new System.Drawing.Point(140, 43), Width = 220, Enabled = false };
            this.btnOk = new System.Windows.Forms.Button { Text = "保存", Location = new System.Drawing.Point(204, 80), Size = new System.Drawing.Size(75, 27) };
            this.btnOk.Click += this.btnOk_Click;
            this.btnCancel = new System.Windows.Forms.Button { Text = "取消", Location = new System.Drawing.Point(285, 80), Size = new System.Drawing.Size(75, 27) };
            this.btnCancel.Click += this.btnCancel_Click;
            this.SuspendLayout();
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.rdbOverlapSource, this.rdbSaveNew, this.tbNewFileName, this.btnOk, this.btnCancel });
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(380, 120);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.Text = "云保存";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
