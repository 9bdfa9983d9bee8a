namespace SolroRa.Views
{
    partial class DsAlertNoCrmForm
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnOk;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(15, 15);
            this.label1.Size = new System.Drawing.Size(300, 60);
            this.label1.Text = "您没有上传权限，请联系管理员开通相应的产品模块。";
            this.btnOk.Location = new System.Drawing.Point(240, 82);
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.AcceptButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(330, 120);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOk);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "提示";
            this.ResumeLayout(false);
        }
    }
}
