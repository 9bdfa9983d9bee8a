namespace SolroRa.Views
{
    partial class Loading
    {
        public WindowsLoadingControls.LoadingCircle loadingCircle1;
        private System.Windows.Forms.Label label1;

        private void InitializeComponent()
        {
            this.loadingCircle1 = new WindowsLoadingControls.LoadingCircle();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            this.loadingCircle1.Location = new System.Drawing.Point(70, 10);
            this.loadingCircle1.Size = new System.Drawing.Size(60, 60);
            this.label1.Location = new System.Drawing.Point(10, 75);
            this.label1.Size = new System.Drawing.Size(180, 20);
            this.label1.Text = "正在加载，请稍候...";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(200, 105);
            this.Controls.Add(this.loadingCircle1);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.TopMost = true;
            this.Text = "Loading";
            this.ResumeLayout(false);
        }
    }
}
