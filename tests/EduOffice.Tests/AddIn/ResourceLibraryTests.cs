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

        static RibbonControl Button(string label) { return RibbonMain.loginChangeStateBtnList.Cast<RibbonControl>().First(c => c.Label == label); }

        [Fact]
        public void ResourcePane_ShowsTheChapterTree_ListsAChaptersResourcesWithThumbnails_AndInsertsAPicture()
        {
            var doc = AddinHost.Word.ActiveDocument;
            LoginTests.LogIn("teacher", "teacher123");
            try
            {
                LoginTests.Click("ShowPan", Button("资源库"));
                PageUserControl pane = null;
                Assert.True(Pump(() => (pane = LoginTests.Get<PageUserControl>(Globals.Ribbons.RibbonMain, "RuserControl")) != null
                    && LoginTests.Get<TreeView>(pane, "treeView1").Nodes.Count > 0));
                var tree = LoginTests.Get<TreeView>(pane, "treeView1");
                Assert.Equal(new[] { "第一章 有理数", "第二章 整式的加减" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
                TreeNode chapter = tree.Nodes[0].Nodes.Cast<TreeNode>().First(n => n.Text == "1.2 有理数");

                // double-click a chapter: the pane turns to the public list of that chapter
                Call(pane, "treeView1_MouseDoubleClick", tree, new MouseEventArgs(MouseButtons.Left, 2, chapter.Bounds.X + 5, chapter.Bounds.Y + 5, 0));
                var list = LoginTests.Get<ListView>(pane, "listView1");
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
    }
}
