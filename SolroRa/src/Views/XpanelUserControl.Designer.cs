namespace SolroRa.Views
{
    partial class XpanelUserControl
    {
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        public System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel3;

        private void InitializeComponent()
        {
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel3 = new System.Windows.Forms.ToolStripStatusLabel();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            this.toolStripStatusLabel1.Text = "服务器：";
            this.toolStripStatusLabel3.Text = "未连接";
            this.toolStripStatusLabel3.ForeColor = System.Drawing.Color.Red;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { this.toolStripStatusLabel1, this.toolStripStatusLabel3 });
            this.statusStrip1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.Controls.Add(this.statusStrip1);
            this.Name = "XpanelUserControl";
            this.Size = new System.Drawing.Size(300, 400);
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
