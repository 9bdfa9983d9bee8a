using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using SolroRa;
using SolroRa.SqlLiteUtil;
using SolroRa.Views;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class OfflineToolTests
    {
        // Nothing in the program fills the offline tool tables: the test writes them through the cache's schema
        // (one child structure of 1.1 holding the guide document) and puts the document where the online pane caches it.
        static void SwitchOffline(bool on)
        {
            var app = AddinHost.Word;
            DSSqlLiteHelper.Query("INSERT OR REPLACE INTO T_Scheme_Info VALUES ('S21','人教版七年级上册');"
                + "INSERT OR REPLACE INTO T_Structure_Info VALUES ('off2101a','2101','S21','正数和负数 学案','010101',1,'1');"
                + "INSERT OR REPLACE INTO T_Resource_Info (id,resource_id_char,resource_title,resource_format,file_id,thumb_id,structure_id,create_time,material_type,width,height)"
                + " VALUES ('off501','r501b8e2c6f34d1a9e0f7a6b5c4d3e2f1','正数和负数 导学案','docx','1d3c5b7a9e8f4a2b8c6d4e2f0a1b3c5d','7e1a2b3c4d5e6f708192a3b4c5d6e7f8','off2101a','2026-09-01 08:00:00','101','0','0')");
            string dir = Path.Combine(RibbonMain.cloudMaterialPath, "1d", "1d3c5b7a9e8f4a2b8c6d4e2f0a1b3c5d");
            Directory.CreateDirectory(dir);
            File.Copy(Path.Combine(TestServer.Data, "down", "Material", "1d", "1d3c5b7a9e8f4a2b8c6d4e2f0a1b3c5d.docx"), Path.Combine(dir, "1d3c5b7a9e8f4a2b8c6d4e2f0a1b3c5d.docx"), true);
            ThisAddIn.GlobalIP = on ? "127.0.0.1:1" : TestServer.Address; // the cloud service not reachable while offline
            if (RibbonMain.isCacheFlag != on) LoginTests.Click("xkBtn_Click", RibbonMain.xkBtnTemp[0]);
        }

        static ListView OpenPane(string structure)
        {
            RibbonToggleButton button = SubjectToolTests.ToolButton(structure);
            Assert.True(button.Enabled, "the offline switch enables the structure buttons");
            LoginTests.Click("ShowPan", button);
            SubjectToolUserControlCache pane = null;
            ListView list = null;
            Assert.True(ResourceLibraryTests.Pump(() => (pane = LoginTests.Get<SubjectToolUserControlCache>(Globals.Ribbons.RibbonMain, "subjectControlCache")) != null
                && (list = SubjectToolTests.VisibleList(pane)) != null));
            return list;
        }

        static T Find<T>(Control c, Func<T, bool> match) where T : Control
        {
            if (c == null) return null;
            foreach (Control x in c.Controls)
            {
                T t = x as T != null && match((T)x) ? (T)x : Find(x, match);
                if (t != null) return t;
            }
            return null;
        }

        [Fact]
        public void OfflinePane_WithNoServer_ListsTheCachedStructuresTools_AndADoubleClickedDocumentGoesIntoTheDocument()
        {
            var doc = AddinHost.Word.ActiveDocument;
            SwitchOffline(true);
            try
            {
                ListView list = OpenPane("1.1 正数和负数");
                Assert.NotNull(Find<Control>(list.Parent.Parent, b => b.Text == "正数和负数 学案"));
                Assert.Equal(new[] { "正数和负数 导学案" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
                var at = list.Items[0].Bounds;
                ResourceLibraryTests.Call(LoginTests.Get<SubjectToolUserControlCache>(Globals.Ribbons.RibbonMain, "subjectControlCache"), "listView2_MouseDoubleClick",
                    list, new MouseEventArgs(MouseButtons.Left, 2, at.X + at.Width / 2, at.Y + at.Height / 2, 0));
                Assert.True(ResourceLibraryTests.Pump(() => doc.Content.Text.Contains("这是云服务替身的示例文档")), doc.Content.Text);
            }
            finally
            {
                SwitchOffline(false);
            }
        }

        [Fact]
        public void OfflineSubjectSwitch_LeavesTheNewSubjectsStructureButtonsUsable()
        {
            SwitchOffline(true);
            try
            {
                RibbonMain.switchBtn.SelectedItem = RibbonMain.switchBtn.Items.First(i => i.Label == "高中物理");
                Globals.Ribbons.RibbonMain.galShapes_Click(RibbonMain.switchBtn, null);
                Assert.True(SubjectToolTests.ToolButton("1.1 质点 参考系").Enabled);
            }
            finally
            {
                SwitchOffline(false);
            }
        }

        [Fact]
        public void OfflinePane_AStructureWithNoCachedChildren_IsItsOwnOnlyBand_WithTheEmptyMessage()
        {
            SwitchOffline(true);
            try
            {
                ListView list = OpenPane("1.2 有理数");
                Assert.NotNull(Find<Control>(list.Parent.Parent, b => b.Text == "1.2 有理数"));
                Assert.Equal(new[] { "没有资源信息" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            }
            finally
            {
                SwitchOffline(false);
            }
        }
    }
}
