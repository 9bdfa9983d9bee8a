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
        static RibbonToggleButton ToolButton(string label)
        {
            return RibbonMain.ribbonGroupList.Cast<RibbonGroup>().First(g => g.Label == "云教学工具").Items.OfType<RibbonToggleButton>().First(b => b.Label == label);
        }

        static ListView VisibleList(Control c)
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
        public void EditSelectedObject_SignedOut_IsRefused()
        {
            var app = AddinHost.Word;
            string text = null;
            LoginTests.OnDialog<Form>(box => { text = LoginTests.Get<string>(box, "msgbox_text"); box.Close(); }); // Mono's message box form
            LoginTests.Click("editFlash", null);
            Assert.Contains("用户登录后，才能使用\"编辑选中对象\"功能！", text);
        }
    }
}
