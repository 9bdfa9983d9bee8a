using System;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using SolroRa;
using SolroRa.Views;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class ResourceLibraryTests
    {
        // Runs the UI's message loop until done() holds (work queued with BeginInvoke/Invoke runs here).
        internal static bool Pump(Func<bool> done, int ms = 15000)
        {
            for (int i = 0; i < ms / 50 && !done(); i++) { Application.DoEvents(); Thread.Sleep(50); }
            return done();
        }

        internal static void Call(object o, string method, params object[] args)
        {
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Invoke(o, args);
        }

        internal static RibbonControl Button(string label) { return RibbonMain.loginChangeStateBtnList.Cast<RibbonControl>().First(c => c.Label == label); }

        // The pane as the ribbon's "资源库" button shows it, with its chapter tree loaded.
        internal static PageUserControl OpenPane()
        {
            LoginTests.Click("ShowPan", Button("资源库"));
            PageUserControl pane = null;
            Assert.True(Pump(() => (pane = LoginTests.Get<PageUserControl>(Globals.Ribbons.RibbonMain, "RuserControl")) != null
                && LoginTests.Get<TreeView>(pane, "treeView1").Nodes.Count > 0));
            return pane;
        }

        // Double-clicks a node, by default the edition root: the pane turns to the public list of that node (of the root: the whole edition, over 20 seed resources).
        internal static ListView NodeList(PageUserControl pane, TreeNode node = null)
        {
            var tree = LoginTests.Get<TreeView>(pane, "treeView1");
            node = node ?? tree.Nodes[0];
            Call(pane, "treeView1_MouseDoubleClick", tree, new MouseEventArgs(MouseButtons.Left, 2, node.Bounds.X + 5, node.Bounds.Y + 5, 0));
            return LoginTests.Get<ListView>(pane, "listView1");
        }

        static string[] Titles(ListView list) { return list.Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }

        static void Search(PageUserControl pane, string keyword)
        {
            LoginTests.Get<TextBox>(pane, "textBox1").Text = keyword;
            Call(pane, "button1_Click", null, null);
        }

        [Fact]
        public void ResourcePane_ShowsTheChapterTree_ListsAChaptersResourcesWithThumbnails_AndInsertsAPicture()
        {
            var doc = AddinHost.Word.ActiveDocument;
            LoginTests.LogIn("teacher", "teacher123");
            try
            {
                PageUserControl pane = OpenPane();
                var tree = LoginTests.Get<TreeView>(pane, "treeView1");
                Assert.Equal(new[] { "第一章 有理数", "第二章 整式的加减" }, tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text)); // under the edition root
                tree.Nodes[0].Nodes[0].Expand();
                TreeNode chapter = tree.Nodes[0].Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "1.2 有理数");

                // double-click a chapter: the pane turns to the public list of that chapter
                var list = NodeList(pane, chapter);
                Assert.Equal(new[] { "数轴示意图", "有理数 课件" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                Assert.True(Pump(() => list.Items.Cast<ListViewItem>().All(i => i.ImageIndex > 0)), "thumbnails");

                // double-click the picture: downloaded and inserted into the document
                int shapes = doc.InlineShapes.Count;
                ListViewItem picture = list.Items[0];
                picture.Focused = true;
                Call(pane, "listView2_MouseDoubleClick", list, null);
                Assert.True(Pump(() => doc.InlineShapes.Count == shapes + 1), "picture inserted in line");
            }
            finally
            {
                LoginTests.LogOut();
            }
        }

        [Fact]
        public void Lists_PageByTwenty_AndAKeywordWithoutMatchShowsTheEmptyItem()
        {
            LoginTests.LogIn("teacher", "teacher123");
            try
            {
                PageUserControl pane = OpenPane();
                ListView list = NodeList(pane);
                Assert.Equal(20, list.Items.Count);
                Assert.Equal("/ 2", LoginTests.Get<ToolStripLabel>(pane, "labTotlaPage").Text);
                Call(pane, "MoveNext_Click", null, null);
                Assert.Equal("整式练习图 01", Titles(list).Last()); // the oldest
                Assert.False(LoginTests.Get<ToolStripButton>(pane, "MoveNext").Enabled);

                // "my" resources: the teacher's own of this edition, also over 20
                LoginTests.Get<TabControl>(pane, "tabControl1").SelectedIndex = 2;
                ListView mine = LoginTests.Get<ListView>(pane, "listView2");
                Assert.Equal(20, mine.Items.Count);
                Call(pane, "toolStripButton4_Click", null, null);
                Assert.Equal("整式练习图 01", Titles(mine).Last());
                Assert.Equal("2", LoginTests.Get<ToolStripLabel>(pane, "toolStripLabel2").Text);
                // a page number too long for the jump fails, and paging still works after it
                LoginTests.Get<ToolStripTextBox>(pane, "toolStripTextBox1").Text = "99999999999";
                Call(pane, "toolStripButton5_Click", null, null);
                Call(pane, "toolStripButton1_Click", null, null);
                Assert.Equal("1", LoginTests.Get<ToolStripLabel>(pane, "toolStripLabel2").Text);

                Search(pane, "wav");
                Assert.Equal(new[] { "WAV 音频 有理数儿歌" }, Titles(list));
                Search(pane, "zzz");
                Assert.Equal(new[] { "没有资源信息" }, Titles(list));
            }
            finally
            {
                LoginTests.LogOut();
            }
        }

        [Fact]
        public void Download_AfterASearch_MissingFileShowsZY001_ZipOfType102IsUnzippedAndItsToolInserted()
        {
            var doc = AddinHost.Word.ActiveDocument;
            LoginTests.LogIn("teacher", "teacher123");
            try
            {
                PageUserControl pane = OpenPane();
                ListView list = NodeList(pane);
                Search(pane, "zip"); // a search asks running downloads to stop: later ones still run
                Search(pane, "");
                Func<string, ListViewItem> item = t => list.Items.Cast<ListViewItem>().First(i => i.Text == t);

                string message = null;
                LoginTests.OnDialog<DSMessageBoxForm>(f => { message = f.label1.Text; f.Close(); });
                item("缺失文件 示意图").Focused = true;
                Call(pane, "listView2_MouseDoubleClick", list, null);
                Assert.True(Pump(() => message != null));
                Assert.Equal("错误代码ZY001:文件下载失败，详细信息请参见日志！", message);

                int inlines = doc.InlineShapes.Count;
                item("打包课件 整式").Focused = true;
                Call(pane, "listView2_MouseDoubleClick", list, null);
                Assert.True(Pump(() => doc.InlineShapes.Count == inlines + 1), "the packed courseware's control inserted in line");
                Assert.Equal("打包课件 整式", ((Microsoft.Office.Core.OLEControlObject)doc.InlineShapes[inlines + 1].OLEFormat.Object).title);
                string dir = System.IO.Path.Combine(AddinHost.AppData, "Material", "lb", "lb04c0ffee1234567890abcdef12345678", "lb04c0ffee1234567890abcdef12345678");
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, "打包课件 整式.exe")));
            }
            finally
            {
                LoginTests.LogOut();
            }
        }
    }
}
