namespace SolroRa.Views
{
    partial class MainUserControl
    {
        private System.Windows.Forms.Label labelSubject;
        private System.Windows.Forms.ListBox listBoxTypes;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.ListBox listBoxMarks;
        private System.Windows.Forms.Button buttonRefresh;

        private void InitializeComponent()
        {
            this.labelSubject = new System.Windows.Forms.Label { Dock = System.Windows.Forms.DockStyle.Top, Height = 22 };
            this.listBoxTypes = new System.Windows.Forms.ListBox { Dock = System.Windows.Forms.DockStyle.Top, Height = 140 };
            this.listBoxTypes.SelectedIndexChanged += this.listBoxTypes_SelectedIndexChanged;
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel { Dock = System.Windows.Forms.DockStyle.Top, Height = 210, AutoScroll = true };
            this.buttonRefresh = new System.Windows.Forms.Button { Dock = System.Windows.Forms.DockStyle.Top, Height = 26, Text = "刷新文档标记" };
            this.buttonRefresh.Click += this.buttonRefresh_Click;
            this.listBoxMarks = new System.Windows.Forms.ListBox { Dock = System.Windows.Forms.DockStyle.Fill };
            this.listBoxMarks.DoubleClick += this.listBoxMarks_DoubleClick;
            this.SuspendLayout();
            this.Controls.Add(this.listBoxMarks);
            this.Controls.Add(this.buttonRefresh);
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.listBoxTypes);
            this.Controls.Add(this.labelSubject);
            this.Size = new System.Drawing.Size(360, 700);
            this.ResumeLayout(false);
        }
    }
}
