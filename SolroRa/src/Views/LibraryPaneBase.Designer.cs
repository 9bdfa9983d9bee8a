namespace SolroRa.Views
{
    partial class LibraryPaneBase
    {
        protected System.Windows.Forms.Label labelSubject;
        protected System.Windows.Forms.ComboBox comboBoxScheme;
        protected System.Windows.Forms.TreeView treeView1;
        protected System.Windows.Forms.TextBox textBoxKeyword;
        private System.Windows.Forms.Button buttonSearch;
        protected System.Windows.Forms.TabControl tabControl1;
        protected System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.Label labelPage;
        private System.Windows.Forms.Button buttonFirst, buttonPrev, buttonNext, buttonLast;
        protected System.Windows.Forms.ToolStripProgressBar toolStripProgressBar1;
        private System.Windows.Forms.StatusStrip statusStrip1;

        private void InitializeComponent()
        {
            System.Windows.Forms.Panel top = new System.Windows.Forms.Panel { Dock = System.Windows.Forms.DockStyle.Top, Width = 340, Height = 250 };
            this.labelSubject = new System.Windows.Forms.Label { Location = new System.Drawing.Point(4, 8), AutoSize = true };
            this.comboBoxScheme = new System.Windows.Forms.ComboBox { Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList, Location = new System.Drawing.Point(70, 4), Width = 260 };
            this.treeView1 = new System.Windows.Forms.TreeView { Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, Location = new System.Drawing.Point(4, 32), Size = new System.Drawing.Size(326, 180), HideSelection = false };
            this.treeView1.BeforeExpand += this.treeView1_BeforeExpand;
            this.treeView1.AfterSelect += this.treeView1_AfterSelect;
            this.textBoxKeyword = new System.Windows.Forms.TextBox { Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right, Location = new System.Drawing.Point(4, 220), Width = 260 };
            this.textBoxKeyword.KeyDown += this.textBoxKeyword_KeyDown;
            this.buttonSearch = new System.Windows.Forms.Button { Text = "搜索", Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right, Location = new System.Drawing.Point(270, 218), Size = new System.Drawing.Size(60, 24) };
            this.buttonSearch.Click += this.buttonSearch_Click;
            top.Controls.AddRange(new System.Windows.Forms.Control[] { this.labelSubject, this.comboBoxScheme, this.treeView1, this.textBoxKeyword, this.buttonSearch });
            this.tabControl1 = new System.Windows.Forms.TabControl { Dock = System.Windows.Forms.DockStyle.Top, Height = 24 };
            this.tabControl1.TabPages.Add("公共");
            this.tabControl1.TabPages.Add("我的");
            this.tabControl1.SelectedIndexChanged += this.tabControl1_SelectedIndexChanged;
            this.listView1 = new DoubleBufferListView { Dock = System.Windows.Forms.DockStyle.Fill, View = System.Windows.Forms.View.List, MultiSelect = false, ShowItemToolTips = true };
            this.listView1.MouseDoubleClick += this.listView1_MouseDoubleClick;
            System.Windows.Forms.FlowLayoutPanel nav = new System.Windows.Forms.FlowLayoutPanel { Dock = System.Windows.Forms.DockStyle.Bottom, Height = 30 };
            this.buttonFirst = new System.Windows.Forms.Button { Text = "首页", Width = 50 };
            this.buttonFirst.Click += this.buttonFirst_Click;
            this.buttonPrev = new System.Windows.Forms.Button { Text = "上页", Width = 50 };
            this.buttonPrev.Click += this.buttonPrev_Click;
            this.labelPage = new System.Windows.Forms.Label { Text = "1 / 1", AutoSize = true, Padding = new System.Windows.Forms.Padding(0, 6, 0, 0) };
            this.buttonNext = new System.Windows.Forms.Button { Text = "下页", Width = 50 };
            this.buttonNext.Click += this.buttonNext_Click;
            this.buttonLast = new System.Windows.Forms.Button { Text = "末页", Width = 50 };
            this.buttonLast.Click += this.buttonLast_Click;
            nav.Controls.AddRange(new System.Windows.Forms.Control[] { this.buttonFirst, this.buttonPrev, this.labelPage, this.buttonNext, this.buttonLast });
            this.toolStripProgressBar1 = new System.Windows.Forms.ToolStripProgressBar { Width = 200 };
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.statusStrip1.Items.Add(this.toolStripProgressBar1);
            this.SuspendLayout();
            this.Controls.Add(this.listView1);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(top);
            this.Controls.Add(nav);
            this.Controls.Add(this.statusStrip1);
            this.Size = new System.Drawing.Size(340, 700);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
