namespace SolroRa.Views
{
    partial class DSExamQuesStatistics
    {
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Button btnOk;

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.listView1 = new System.Windows.Forms.ListView();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            this.label1.Location = new System.Drawing.Point(12, 10);
            this.label1.Size = new System.Drawing.Size(260, 20);
            this.listView1.Location = new System.Drawing.Point(12, 35);
            this.listView1.Size = new System.Drawing.Size(260, 200);
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.FullRowSelect = true;
            this.listView1.Columns.Add("题型", 160);
            this.listView1.Columns.Add("数量", 80);
            this.btnOk.Location = new System.Drawing.Point(197, 243);
            this.btnOk.Size = new System.Drawing.Size(75, 25);
            this.btnOk.Text = "确定";
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            this.AcceptButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(284, 278);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.label1, this.listView1, this.btnOk });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "试题检查";
            this.ResumeLayout(false);
        }
    }
}
