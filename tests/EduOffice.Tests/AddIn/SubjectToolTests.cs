using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using SolroRa;
using SolroRa.Views;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class SubjectToolTests
    {
        internal static RibbonToggleButton ToolButton(string label)
        {
            return RibbonMain.ribbonGroupList.Cast<RibbonGroup>().First(g => g.Label == "云教学工具").Items.OfType<RibbonToggleButton>().First(b => b.Label == label);
        }

        internal static ListView VisibleList(Control c)
        {
            foreach (Control x in c.Controls)
            {
                var l = x as ListView ?? VisibleList(x);
                if (l != null && l.Items.Count > 0) return l;
            }
            return null;
        }

        [Fact]
        public void ToolPane_ListsTheStructuresTools_AndADoubleClickedDocumentGoesIntoTheDocument()
        {
            var doc = AddinHost.Word.ActiveDocument;
            LoginTests.LogIn("teacher", "teacher123");
            try
            {
                LoginTests.Click("ShowPan", ToolButton("1.1 正数和负数"));
                SubjectToolUserControl pane = null;
                ListView list = null;
                Assert.True(ResourceLibraryTests.Pump(() => (pane = LoginTests.Get<SubjectToolUserControl>(Globals.Ribbons.RibbonMain, "subjectControl")) != null
                    && (list = VisibleList(pane)) != null));
                Assert.Equal(new[] { "正数和负数 导学案" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));

                list.Items[0].Focused = true;
                ResourceLibraryTests.Call(pane, "listView2_MouseDoubleClick", list, null);
                Assert.True(ResourceLibraryTests.Pump(() => doc.Content.Text.Contains("这是云服务替身的示例文档")), doc.Content.Text);
            }
            finally
            {
                LoginTests.LogOut();
            }
        }

        [Fact]
        public void DirectRunTool_ShowsLoading_FetchesTheStructuresFirstResourceIntoTheCache_ThenCloses()
        {
            var app = AddinHost.Word;
            LoginTests.LogIn("teacher", "teacher123");
            try
            {
                bool loadingShown = false;
                LoginTests.OnDialog<Loading>(f => loadingShown = true);
                Globals.Ribbons.RibbonMain.ShowToolFunction(ToolButton("1.2 有理数"), null);
                // the first resource of 1.2 (newest first) is the course slides 2e4d...pptx
                string cache = RibbonMain.cloudMaterialPath.Replace('\\', '/');
                Assert.True(ResourceLibraryTests.Pump(() => loadingShown && RibbonMain.threadflag
                    && Directory.GetFiles(cache, "2e4d6c8b0a9f5b3c9d7e5f3a1b2c4d6e.pptx", SearchOption.AllDirectories).Any()));
                Assert.True(ResourceLibraryTests.Pump(() => !Application.OpenForms.OfType<Loading>().Any(f => f.Visible)), "loading closed");
            }
            finally
            {
                LoginTests.LogOut();
            }
        }

        [Fact]
        public void DirectRunTool_SubjectNotFound_IsRefused_AndTheNextToolClickRunsAgain()
        {
            var app = AddinHost.Word;
            LoginTests.LogIn("teacher", "teacher123");
            var btn = ToolButton("1.2 有理数");
            string description = btn.Description;
            try
            {
                btn.Description = "不存在的学科";
                Timer box = LoginTests.OnDialog<Form>(f => f.Close()); // GJ001
                Globals.Ribbons.RibbonMain.ShowToolFunction(btn, null);
                box.Dispose();
                Assert.True(RibbonMain.threadflag, "tool clicks blocked after a refused tool");
            }
            finally
            {
                btn.Description = description;
                RibbonMain.threadflag = true;
                LoginTests.LogOut();
            }
        }

        [Fact]
        public void EditSelectedObject_SignedOut_IsRefused()
        {
            var app = AddinHost.Word;
            Assert.Contains("用户登录后，才能使用\"编辑选中对象\"功能！", EditFlashMessage());
        }

        // Clicks 编辑选中对象 and returns the text of the message box it shows (Mono's message box form).
        static string EditFlashMessage()
        {
            string text = null;
            LoginTests.OnDialog<Form>(box => { text = LoginTests.Get<string>(box, "msgbox_text"); box.Close(); });
            LoginTests.Click("editFlash", null);
            return text;
        }

        [Fact]
        public void EditSelectedObject_ATemplatePictureFromTheToolPane_IsLookedUpAndFetched_ThenTheMissingEditorIsReported()
        {
            var app = AddinHost.Word;
            LoginTests.LogIn("teacher", "teacher123");
            try
            {
                LoginTests.Click("ShowPan", ToolButton("2.1 整式"));
                SubjectToolUserControl pane = null;
                ListView list = null;
                Assert.True(ResourceLibraryTests.Pump(() => (pane = LoginTests.Get<SubjectToolUserControl>(Globals.Ribbons.RibbonMain, "subjectControl")) != null
                    && (list = VisibleList(pane)) != null));
                list.Items.Cast<ListViewItem>().First(i => i.Text == "数轴 案例").Focused = true;
                ResourceLibraryTests.Call(pane, "listView2_MouseDoubleClick", list, null);
                // the case's picture goes in selected, carrying its data and its tool's id
                Assert.True(ResourceLibraryTests.Pump(() => app.Selection.InlineShapes.Count == 1
                    && (app.Selection.InlineShapes[1].AlternativeText ?? "").Contains("&tempresouceid=ed9101b5d8f1c4e7a0b3d6f9c2e5a8b1d&id=")));

                Assert.StartsWith("错误代码GJ005:未找到编辑工具", EditFlashMessage());
                Assert.True(Directory.GetFiles(RibbonMain.materialPath.Replace('\\', '/'), "ed1d5b8f0c3e6a9214d7f0b3c6e9a2d5.dws", SearchOption.AllDirectories).Any(), "tool fetched");
            }
            finally
            {
                LoginTests.LogOut();
            }
        }

        [Fact]
        public void EditSelectedObject_APictureThatIsNoToolObject_IsRefused()
        {
            var doc = AddinHost.Word.ActiveDocument;
            LoginTests.LogIn("teacher", "teacher123");
            try
            {
                doc.Range(0, 0).InsertBefore("plain ");
                AddinHost.Word.Selection.SetRange(2, 2);
                object no = false, at = AddinHost.Word.Selection.Range;
                AddinHost.Word.Selection.InlineShapes.AddPicture(Path.Combine(TestServer.Data, "down/Material/3f/3f5e7d9c1b0a6c4d0e8f6a4b2c3d5e7f.png"), ref no, ref no, ref at);
                Assert.Equal("\"编辑选中对象\"，只对学科工具生成的\"图片对象\"或\"动画对象\"进行编辑！", EditFlashMessage());
            }
            finally
            {
                doc.Range(0, 6).Text = "";
                LoginTests.LogOut();
            }
        }
    }
}
