namespace SolroRa.Views
{
    partial class CloudLoginForm
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textBoxName;
        private System.Windows.Forms.TextBox textBoxPwd;
        private System.Windows.Forms.CheckBox checkBoxKeep;
        private System.Windows.Forms.Label labelMsg;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.Button btnCancel;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBoxName = new System.Windows.Forms.TextBox();
            this.textBoxPwd = new System.Windows.Forms.TextBox();
            this.checkBoxKeep = new System.Windows.Forms.CheckBox();
            this.labelMsg = new System.Windows.Forms.Label();
            this.btnLogin = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(25, 28);
            this.label1.Size = new System.Drawing.Size(60, 20);
            this.label1.Text = "用户名：";
            this.textBoxName.Location = new System.Drawing.Point(90, 25);
            this.textBoxName.Name = "textBoxName";
            this.textBoxName.Size = new System.Drawing.Size(180, 21);
            this.label2.Location = new System.Drawing.Point(25, 63);
            this.label2.Size = new System.Drawing.Size(60, 20);
            this.label2.Text = "密  码：";
            this.textBoxPwd.Location = new System.Drawing.Point(90, 60);
            this.textBoxPwd.Name = "textBoxPwd";
            this.textBoxPwd.PasswordChar = '*';
            this.textBoxPwd.Size = new System.Drawing.Size(180, 21);
            this.checkBoxKeep.Location = new System.Drawing.Point(90, 90);
            this.checkBoxKeep.Size = new System.Drawing.Size(120, 22);
            this.checkBoxKeep.Text = "记住密码";
            this.labelMsg.ForeColor = System.Drawing.Color.Red;
            this.labelMsg.Location = new System.Drawing.Point(25, 117);
            this.labelMsg.Name = "labelMsg";
            this.labelMsg.Size = new System.Drawing.Size(250, 20);
            this.btnLogin.Location = new System.Drawing.Point(90, 142);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(80, 27);
            this.btnLogin.Text = "登录";
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            this.btnCancel.Location = new System.Drawing.Point(190, 142);
            this.btnCancel.Size = new System.Drawing.Size(80, 27);
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            this.AcceptButton = this.btnLogin;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(300, 185);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.textBoxName, this.label2, this.textBoxPwd, this.checkBoxKeep, this.labelMsg, this.btnLogin, this.btnCancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "用户登录";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
