namespace SolroRa.Views
{
    partial class CloudUpLoad
    {
        private System.Windows.Forms.ComboBox comboBoxScheme;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button buttonUpload;
        private System.Windows.Forms.Button buttonCancel;

        private void InitializeComponent()
        {
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label { Text = "版本：", Location = new System.Drawing.Point(12, 15), AutoSize = true };
            System.Windows.Forms.Label label2 = new System.Windows.Forms.Label { Text = "章节：", Location = new System.Drawing.Point(12, 45), AutoSize = true };
            this.comboBoxScheme = new System.Windows.Forms.ComboBox { DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(90, 11), Width = 330 };
            this.comboBoxScheme.SelectedIndexChanged += this.comboBoxScheme_SelectedIndexChanged;
            this.treeView1 = new System.Windows.Forms.TreeView { Location = new System.Drawing.Point(90, 42), Size = new System.Drawing.Size(330, 250), HideSelection = false };
            this.treeView1.BeforeExpand += this.treeView1_BeforeExpand;
            this.treeView1.AfterSelect += this.treeView1_AfterSelect;
            this.labelName = new System.Windows.Forms.Label { Location = new System.Drawing.Point(12, 305), AutoSize = true };
            this.textBoxName = new System.Windows.Forms.TextBox { Location = new System.Drawing.Point(90, 302), Width = 330 };
            this.progressBar1 = new System.Windows.Forms.ProgressBar { Location = new System.Drawing.Point(90, 335), Size = new System.Drawing.Size(330, 18) };
            this.buttonUpload = new System.Windows.Forms.Button { Text = "上传", Location = new System.Drawing.Point(264, 365), Size = new System.Drawing.Size(75, 27) };
            this.buttonUpload.Click += this.buttonUpload_Click;
            this.buttonCancel = new System.Windows.Forms.Button { Text = "取消", Location = new System.Drawing.Point(345, 365), Size = new System.Drawing.Size(75, 27) };
            this.buttonCancel.Click += this.buttonCancel_Click;
            this.SuspendLayout();
            this.Controls.AddRange(new System.Windows.Forms.Control[] { label1, this.comboBoxScheme, label2, this.treeView1, this.labelName, this.textBoxName, this.progressBar1, this.buttonUpload, this.buttonCancel });
            this.AcceptButton = this.buttonUpload;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(440, 405);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
