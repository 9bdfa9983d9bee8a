// Common part of the lesson, paper and question library panes: edition, chapter tree, keyword, public/"my" lists with paging, use of the chosen item.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using SolroRa.Interface;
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
        /// <summary>Address of one page of the public or "my" list.</summary>
        protected abstract string ListUrl(bool mine, string schemeId, string nid, string isRoot, string page, string keyword);
        /// <summary>Uses the chosen item (inserts or opens it).</summary>
        protected abstract void UseItem(JObject item);

        protected bool Mine { get { return tabControl1.SelectedIndex == 1; } }

        /// <summary>Fills the edition list of the current subject and shows the first page.</summary>
        private void ProcInitPage(string subjectName)
        {
            labelSubject.Text = subjectName + "：";
            comboBoxScheme.SelectedIndexChanged -= comboBoxScheme_SelectedIndexChanged;
            comboBoxScheme.Items.Clear();
            _schemes = ThisAddIn._currentSubject == null ? null : Globals.ThisAddIn.dataInterface.GetSchemes(ThisAddIn._currentSubject, SchemeType, "1");
            if (_schemes == null) _schemes = new List<Scheme>();
            foreach (Scheme s in _schemes) comboBoxScheme.Items.Add(s.SchemeName);
            comboBoxScheme.SelectedIndexChanged += comboBoxScheme_SelectedIndexChanged;
            if (_schemes.Count > 0)
                comboBoxScheme.SelectedIndex = 0;
            else
                ShowItems(new List<JObject>(), "当前学科没有版本信息");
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

        private static void AddNodes(TreeNodeCollection nodes, List<CalteDex> items)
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
            string keyword = textBoxKeyword.Text.Trim();
            if (keyword.Length > 0) keyword = Convert.ToBase64String(Encoding.UTF8.GetBytes(keyword)).Replace("+", "%2B");
            string nid = _node != null ? _node.ID : "";
            string isRoot = _node == null || _node.ParentID == null || _node.ParentID == "0" || _node.ParentID == "" ? "1" : "0";
            string msg = string.Empty;
            string json = GetWebMessage.WebMessage(ListUrl(Mine, scheme.SchemeId, nid, isRoot, page.ToString(), keyword), ref msg, 10000);
            List<JObject> items = new List<JObject>();
            int total = 1;
            try
            {
                JObject reply = string.IsNullOrEmpty(json) ? null : JObject.Parse(json);
                JArray list = reply == null ? null : (reply["list"] ?? reply["rows"] ?? reply["data"]) as JArray;
                if (list != null) items = list.OfType<JObject>().ToList();
                int.TryParse(Str(reply, "totalPage", "total_page", "TotalPage"), out total);
            }
            catch (Exception ex)
            {
                InfoLog.write("读取列表出错：" + ex.Message, true);
            }
            CurrentPage = page;
            TotalPage = Math.Max(1, total);
            ShowItems(items, string.IsNullOrEmpty(json) ? "获取列表失败：" + msg : "没有资源信息");
        }

        private void ShowItems(List<JObject> items, string emptyText)
        {
            listView1.BeginUpdate();
            listView1.Items.Clear();
            foreach (JObject item in items)
                listView1.Items.Add(new ListViewItem(ItemTitle(item)) { Tag = item, ToolTipText = ItemTitle(item) });
            if (items.Count == 0) listView1.Items.Add(new ListViewItem(emptyText));
            listView1.EndUpdate();
            labelPage.Text = CurrentPage + " / " + TotalPage;
        }

        protected virtual string ItemTitle(JObject item)
        {
            return Str(item, "resource_title", "paper_name", "title", "name", "question_title", "content");
        }

        /// <summary>First non-empty value among the given keys (empty string if none).</summary>
        protected static string Str(JObject o, params string[] keys)
        {
            if (o == null) return string.Empty;
            foreach (string k in keys)
            {
                JToken t = o[k];
                if (t != null && t.Type != JTokenType.Null && t.ToString() != "") return t.ToString();
            }
            return string.Empty;
        }

        /// <summary>Downloads the item's file into the material cache (kept when already there); null on failure.</summary>
        protected string Download(JObject item)
        {
            string fileId = Str(item, "file_id"), fmt = Str(item, "resource_format", "paper_format", "file_ext", "format");
            if (fileId.Length < 2 || fmt.Length == 0) return null;
            string dir = Path.Combine(string.IsNullOrEmpty(RibbonMain.cloudMaterialPath) ? Path.GetTempPath() : RibbonMain.cloudMaterialPath, fileId.Substring(0, 2));
            string local = Path.Combine(dir, fileId + "." + fmt);
            if (File.Exists(local)) return local;
            try
            {
                Directory.CreateDirectory(dir);
                string url = DSUtillity.GetServiceMaterialPath() + fileId.Substring(0, 2) + "/" + fileId + "." + fmt + "?flag=download";
                using (WebClient wc = new WebClient())
                {
                    if (GetWebMessage.Cookiemsg != null) wc.Headers.Add("Cookie", GetWebMessage.Cookiemsg);
                    changePro(100, 0, toolStripProgressBar1);
                    wc.DownloadFile(url, local + ".part");
                }
                File.Move(local + ".part", local);
                changePro(100, 100, toolStripProgressBar1);
                return local;
            }
            catch (Exception ex)
            {
                InfoLog.write("下载失败：" + ex.Message, true);
                if (File.Exists(local + ".part")) File.Delete(local + ".part");
                MessageBox.Show("下载失败，请检查网络连接！", "提示");
                return null;
            }
        }

        /// <summary>Downloads the item and inserts it into the active document (through the pane's BaseUserControl).</summary>
        protected void InsertItem(JObject item)
        {
            string local = Download(item);
            if (local == null) return;
            BaseUserControl host = Parent as BaseUserControl;
            if (host != null)
                host.InsertFile(local, Path.GetExtension(local).TrimStart('.'), Str(item, "resource_id_char", "paper_id_char", "id"), Str(item, "file_id"), Str(item, "material_type"), ItemTitle(item));
            else
                System.Diagnostics.Process.Start(local);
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
            JObject item = lvi == null ? null : lvi.Tag as JObject;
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
