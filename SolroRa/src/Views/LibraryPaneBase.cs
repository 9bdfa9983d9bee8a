using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using SolroRa.Interface;
using SolroRa.Interfaces;
using SolroRa.Model;
using SolroRa.Utillity;

namespace SolroRa.Views
{
    public abstract partial class LibraryPaneBase : UserControl
    {
        protected int CurrentPage = 1;
        protected int TotalPage = 1;
        private List<Scheme> _schemes = new List<Scheme>();
        private CalteDex _node;

        /// <summary>Fills the pane for a subject (RibbonMain calls it through BeginInvoke).</summary>
        public Action<string> InitPage;

        protected LibraryPaneBase(int type)
        {
            InitializeComponent();
            InitPage = ProcInitPage;
        }

        /// <summary>Scheme type of GetSchemes ("4" lessons, "3" papers, "2" questions).</summary>
        protected abstract string SchemeType { get; }
        /// <summary>One page of the public or "my" list through the GetWebMessage/ResourceData list calls (null on failure).</summary>
        protected abstract IList GetList(bool mine, string schemeId, string nid, string isRoot, string page, string keyword, ref int totalPage);
        /// <summary>Title of an item in the list.</summary>
        protected abstract string ItemTitle(object item);
        /// <summary>Uses the chosen item (inserts or opens it).</summary>
        protected abstract void UseItem(object item);

        protected bool Mine { get { return tabControl1.SelectedIndex == 1; } }

        /// <summary>Fills the edition list of the current subject and shows the first page.</summary>
        private void ProcInitPage(string subjectName)
        {
            labelSubject.Text = subjectName + "：";
            comboBoxScheme.SelectedIndexChanged -= comboBoxScheme_SelectedIndexChanged;
            comboBoxScheme.Items.Clear();
            _schemes = !FunctionUtil.RibbonButtonGaveMsg(subjectName) ? null : Globals.ThisAddIn.dataInterface.GetSchemes(ThisAddIn._currentSubject, SchemeType, "1");
            if (_schemes == null) _schemes = new List<Scheme>();
            foreach (Scheme s in _schemes) comboBoxScheme.Items.Add(s.SchemeName);
            comboBoxScheme.SelectedIndexChanged += comboBoxScheme_SelectedIndexChanged;
            if (_schemes.Count > 0)
                comboBoxScheme.SelectedIndex = 0;
            else
                ShowItems(null, "当前学科没有版本信息");
        }

        private Scheme CurrentScheme
        {
            get { return comboBoxScheme.SelectedIndex >= 0 && comboBoxScheme.SelectedIndex < _schemes.Count ? _schemes[comboBoxScheme.SelectedIndex] : null; }
        }

        private void comboBoxScheme_SelectedIndexChanged(object sender, EventArgs e)
        {
            treeView1.Nodes.Clear();
            _node = null;
            if (CurrentScheme == null) return;
            AddNodes(treeView1.Nodes, Globals.ThisAddIn.dataInterface.GetStructures(CurrentScheme, null));
            LoadList(1);
        }

        internal static void AddNodes(TreeNodeCollection nodes, List<CalteDex> items)
        {
            nodes.Clear();
            if (items == null) return;
            foreach (CalteDex c in items)
            {
                TreeNode tn = new TreeNode(c.Name) { Tag = c };
                if (c.IsParent == "true") tn.Nodes.Add(new TreeNode());
                nodes.Add(tn);
            }
        }

        private void treeView1_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            CalteDex c = e.Node.Tag as CalteDex;
            if (c != null && e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Tag == null && CurrentScheme != null)
                AddNodes(e.Node.Nodes, Globals.ThisAddIn.dataInterface.GetStructures(CurrentScheme, c.ID));
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            _node = e.Node.Tag as CalteDex;
            LoadList(1);
        }

        /// <summary>Reads one page of the current list from the server and shows it.</summary>
        protected void LoadList(int page)
        {
            Scheme scheme = CurrentScheme;
            if (scheme == null) return;
            string nid = _node != null ? _node.ID : "";
            string isRoot = _node == null || _node.ParentID == null || _node.ParentID == "0" || _node.ParentID == "" ? "1" : "0";
            int total = 1;
            IList items = GetList(Mine, scheme.SchemeId, nid, isRoot, page.ToString(), textBoxKeyword.Text.Trim(), ref total);
            CurrentPage = page;
            TotalPage = Math.Max(1, total);
            ShowItems(items, items == null ? "获取列表失败" : "没有资源信息");
        }

        private void ShowItems(IList items, string emptyText)
        {
            listView1.BeginUpdate();
            listView1.Items.Clear();
            if (items != null)
                foreach (object item in items)
                    listView1.Items.Add(new ListViewItem(ItemTitle(item)) { Tag = item, ToolTipText = ItemTitle(item) });
            if (listView1.Items.Count == 0) listView1.Items.Add(new ListViewItem(emptyText));
            listView1.EndUpdate();
            labelPage.Text = CurrentPage + " / " + TotalPage;
        }

        /// <summary>Downloads a file into the material cache through ResourceData.httpDownFile (kept when already there); null on failure.</summary>
        protected string Download(string url, string fileId, string fmt, ManagerVarible type)
        {
            if (string.IsNullOrEmpty(fileId) || fileId.Length < 2 || string.IsNullOrEmpty(fmt)) return null;
            string dir = Path.Combine(RibbonMain.cloudMaterialPath, fileId.Substring(0, 2), fileId);
            string local = Path.Combine(dir, fileId + "." + fmt);
            if (File.Exists(local)) return local;
            Directory.CreateDirectory(dir);
            if (Globals.ThisAddIn.dataInterface.httpDownFile(url, local, dir, toolStripProgressBar1, this, type)) return local;
            MessageBox.Show("下载失败，请检查网络连接！", "提示");
            return null;
        }

        /// <summary>Inserts a downloaded file into the active document (through the pane's BaseUserControl).</summary>
        protected void InsertLocal(string local, string id, string fileId, string materialType, string title)
        {
            BaseUserControl host = Parent as BaseUserControl;
            if (local != null && host != null)
                host.InsertFile(Path.GetFullPath(local), Path.GetExtension(local).TrimStart('.'), id, fileId, materialType, title);
        }

        /// <summary>Progress of a download (called by ResourceData and by Download).</summary>
        public void changePro(int maxValue, int currentValue, ToolStripProgressBar prog)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<int, int, ToolStripProgressBar>(changePro), maxValue, currentValue, prog);
                return;
            }
            ToolStripProgressBar bar = prog ?? toolStripProgressBar1;
            bar.Maximum = maxValue;
            bar.Value = Math.Max(0, Math.Min(maxValue, currentValue));
        }

        private void listView1_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            ListViewItem lvi = listView1.GetItemAt(e.X, e.Y) ?? listView1.FocusedItem;
            object item = lvi == null ? null : lvi.Tag;
            if (item != null) UseItem(item);
        }

        private void buttonSearch_Click(object sender, EventArgs e) { LoadList(1); }
        private void textBoxKeyword_KeyDown(object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) LoadList(1); }
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e) { LoadList(1); }
        private void buttonFirst_Click(object sender, EventArgs e) { LoadList(1); }
        private void buttonPrev_Click(object sender, EventArgs e) { if (CurrentPage > 1) LoadList(CurrentPage - 1); }
        private void buttonNext_Click(object sender, EventArgs e) { if (CurrentPage < TotalPage) LoadList(CurrentPage + 1); }
        private void buttonLast_Click(object sender, EventArgs e) { LoadList(TotalPage); }
    }
}
