namespace SolroRa.Views
{
    partial class SetProxyIpForm
    {
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxIp;
        private System.Windows.Forms.TextBox textBoxPort;
        private System.Windows.Forms.Button btnOk;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.checkBox1 = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxIp = new System.Windows.Forms.TextBox();
            this.textBoxPort = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.checkBox1.Location = new System.Drawing.Point(20, 15);
            this.checkBox1.Size = new System.Drawing.Size(200, 22);
            this.checkBox1.Text = "使用代理服务器";
            this.checkBox1.CheckedChanged += new System.EventHandler(this.checkBox1_CheckedChanged);
            this.label1.Location = new System.Drawing.Point(20, 50);
            this.label1.Size = new System.Drawing.Size(70, 20);
            this.label1.Text = "地址：";
            this.textBoxIp.Location = new System.Drawing.Point(95, 47);
            this.textBoxIp.Size = new System.Drawing.Size(160, 21);
            this.label2.Location = new System.Drawing.Point(20, 82);
            this.label2.Size = new System.Drawing.Size(70, 20);
            this.label2.Text = "端口：";
            this.textBoxPort.Location = new System.Drawing.Point(95, 79);
            this.textBoxPort.Size = new System.Drawing.Size(80, 21);
            this.btnOk.Location = new System.Drawing.Point(95, 118);
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.Text = "保存";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.btnCancel.Location = new System.Drawing.Point(180, 118);
            this.btnCancel.Size = new System.Drawing.Size(75, 25);
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(280, 158);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.checkBox1, this.label1, this.textBoxIp, this.label2, this.textBoxPort, this.btnOk, this.btnCancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "代理服务器设置";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
