using System;
using System.Data.SQLite;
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

        static SQLiteParameter[] Row(params string[] values) { return values.Select((v, i) => new SQLiteParameter("@p" + i, v)).ToArray(); }

        // The seed's tool case 数轴 案例 and its tool as cache rows (the case in 1.1's child structure), the case file where the online pane caches it.
        [Fact]
        public void OfflinePane_ADoubleClickedCachedToolCase_GoesIntoTheDocumentAsItsPictureCarryingTheToolsData()
        {
            var app = AddinHost.Word;
            SwitchOffline(true);
            try
            {
                string insert = "INSERT OR REPLACE INTO T_Resource_Info (id,resource_id_char,resource_title,resource_format,file_id,thumb_id,structure_id,create_time,material_type) VALUES (@p0,@p1,@p2,@p3,@p4,@p5,@p6,@p7,@p8)";
                DSSqlLiteHelper.Query(insert, Row("off9100", "ed9100a4c7e0b3d6f9a2c5e8b1d4f7a0c", "数轴 案例", "dat", "ed0c4a7e9b2d5f8103c6e9a2b5d8f1e4", "ed2e6c9f1a4d7b0325e8a1c4f7b0d3e6", "off2101a", "2026-09-07 08:00:00", "103"));
                DSSqlLiteHelper.Query(insert, Row("off9101", "ed9101b5d8f1c4e7a0b3d6f9c2e5a8b1d", "数轴工具", "dws", "ed1d5b8f0c3e6a9214d7f0b3c6e9a2d5", "ed2e6c9f1a4d7b0325e8a1c4f7b0d3e6", "", "2026-09-07 08:00:00", "104"));
                DSSqlLiteHelper.Query("INSERT OR REPLACE INTO T_Resource_Gener (id,tool_id) VALUES (@p0,@p1)", Row("off9100", "off9101"));
                string dir = Path.Combine(RibbonMain.cloudMaterialPath, "ed", "ed0c4a7e9b2d5f8103c6e9a2b5d8f1e4");
                Directory.CreateDirectory(dir);
                File.Copy(Path.Combine(TestServer.Data, "down", "Material", "ed", "ed0c4a7e9b2d5f8103c6e9a2b5d8f1e4.dat"), Path.Combine(dir, "ed0c4a7e9b2d5f8103c6e9a2b5d8f1e4.dat"), true);
                ListView list = OpenPane("1.1 正数和负数");
                var at = list.Items.Cast<ListViewItem>().First(i => i.Text == "数轴 案例").Bounds;
                ResourceLibraryTests.Call(LoginTests.Get<SubjectToolUserControlCache>(Globals.Ribbons.RibbonMain, "subjectControlCache"), "listView2_MouseDoubleClick",
                    list, new MouseEventArgs(MouseButtons.Left, 2, at.X + at.Width / 2, at.Y + at.Height / 2, 0));
                Assert.True(ResourceLibraryTests.Pump(() => app.Selection.InlineShapes.Count == 1
                    && (app.Selection.InlineShapes[1].AlternativeText ?? "").Contains("&tempresouceid=ed9101b5d8f1c4e7a0b3d6f9c2e5a8b1d&id=")));
            }
            finally
            {
                DSSqlLiteHelper.Query("DELETE FROM T_Resource_Info WHERE id IN (@p0,@p1)", Row("off9100", "off9101"));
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
