namespace SolroRa.Views
{
    partial class DsMessageBox
    {
        private System.Windows.Forms.TextBox textBox1;
        public System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Button btnOk;

        private void InitializeComponent()
        {
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.textBox1.Location = new System.Drawing.Point(12, 12);
            this.textBox1.Multiline = true;
            this.textBox1.ReadOnly = true;
            this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox1.Size = new System.Drawing.Size(360, 110);
            this.checkBox1.Location = new System.Drawing.Point(12, 132);
            this.checkBox1.Size = new System.Drawing.Size(150, 22);
            this.checkBox1.Text = "不再提示";
            this.btnOk.Location = new System.Drawing.Point(297, 130);
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.AcceptButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(384, 166);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.checkBox1);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提示";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
