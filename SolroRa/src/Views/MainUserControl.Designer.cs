namespace SolroRa.Views
{
    partial class MainUserControl
    {
        private System.Windows.Forms.Label labelSubject;
        private System.Windows.Forms.ListBox listBoxTypes;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;

        private void InitializeComponent()
        {
            this.labelSubject = new System.Windows.Forms.Label { Dock = System.Windows.Forms.DockStyle.Top, Height = 22 };
            this.listBoxTypes = new System.Windows.Forms.ListBox { Dock = System.Windows.Forms.DockStyle.Top, Height = 140 };
            this.listBoxTypes.SelectedIndexChanged += this.listBoxTypes_SelectedIndexChanged;
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel { Dock = System.Windows.Forms.DockStyle.Top, Height = 210, AutoScroll = true };
            this.SuspendLayout();
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.listBoxTypes);
            this.Controls.Add(this.labelSubject);
            this.Size = new System.Drawing.Size(360, 700);
            this.ResumeLayout(false);
        }
    }
}
