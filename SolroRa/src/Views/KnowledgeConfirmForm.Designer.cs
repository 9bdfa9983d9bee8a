namespace SolroRa.Views
{
    partial class KnowledgeConfirmForm
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button btnResume;
        private System.Windows.Forms.Button btnTerminate;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.btnResume = new System.Windows.Forms.Button();
            this.btnTerminate = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(15, 15);
            this.label1.Size = new System.Drawing.Size(340, 70);
            this.checkBox1.Location = new System.Drawing.Point(15, 92);
            this.checkBox1.Size = new System.Drawing.Size(200, 22);
            this.checkBox1.Text = "以后不再提示";
            this.btnResume.Location = new System.Drawing.Point(195, 122);
            this.btnResume.Size = new System.Drawing.Size(75, 25);
            this.btnResume.Text = "继续上传";
            this.btnResume.Click += new System.EventHandler(this.btnResume_Click);
            this.btnTerminate.Location = new System.Drawing.Point(280, 122);
            this.btnTerminate.Size = new System.Drawing.Size(75, 25);
            this.btnTerminate.Text = "终止上传";
            this.btnTerminate.Click += new System.EventHandler(this.btnTerminate_Click);
            this.ClientSize = new System.Drawing.Size(370, 160);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.checkBox1, this.btnResume, this.btnTerminate });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "知识点提示";
            this.ResumeLayout(false);
        }
    }
}
