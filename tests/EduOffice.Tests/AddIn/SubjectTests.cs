using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using CloudConfigInforLibrary.Model;
using Microsoft.Office.Tools.Ribbon;
using SolroRa;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class SubjectTests
    {
        static RibbonGroup ToolGroup { get { return RibbonMain.ribbonGroupList.Cast<RibbonGroup>().First(g => g.Label == "云教学工具"); } }

        static string[] ToolLabels { get { return ToolGroup.Items.Where(i => i.Visible).Select(i => i.Label).ToArray(); } }

        [Fact]
        public void SwitchSubject_SetsStageAndSubject_RebuildsToolButtonsFromServer_AndCachesIcons()
        {
            LoginTests.LogIn("teacher", "teacher123");
            var first = AddinHost.Word.ActiveDocument;
            var second = AddinHost.Word.Documents.Add();
            try
            {
                // 试卷库 in the first window, closed by its close box, in front of 资源库 in the second.
                first.Activate();
                LoginTests.Click("ShowPan", ResourceLibraryTests.Button("试卷库"));
                second.Activate();
                ResourceLibraryTests.OpenPane();
                Globals.ThisAddIn.CustomTaskPanes[0].Visible = false;
                RibbonMain.switchBtn.SelectedItem = RibbonMain.switchBtn.Items.First(i => i.Label == "高中物理");
                Globals.Ribbons.RibbonMain.galShapes_Click(RibbonMain.switchBtn, null);
                // The hidden pane is dropped; the open 资源库 pane stays, refilled for the new subject.
                var pane = LoginTests.Get<SolroRa.Views.PageUserControl>(Globals.Ribbons.RibbonMain, "RuserControl");
                var panes = Enumerable.Range(0, Globals.ThisAddIn.CustomTaskPanes.Count).Select(i => Globals.ThisAddIn.CustomTaskPanes[i]);
                var open = Assert.Single(panes);
                Assert.True(open.Visible && open.Control.Contains(pane));
                Assert.True(ResourceLibraryTests.Pump(() => LoginTests.Get<TreeView>(pane, "treeView1").Nodes.Count > 0));
                Assert.Equal("人教版必修一", LoginTests.Get<TreeView>(pane, "treeView1").Nodes[0].Text);

                Assert.Equal("32", ThisAddIn._currentSubject.SubjectId);
                Assert.Equal("物理", ThisAddIn._currentSubject.SubjectName);
                Assert.Equal("高中", ThisAddIn._currentSemester.SemesterName);
                Assert.Equal("高中物理", RibbonMain.switchBtn.Label);
                Assert.Equal(new[] { "第一章 运动的描述", "1.1 质点 参考系", "1.2 时间 位移" }, ToolLabels);
                string icon = Path.Combine(RibbonMain.officePath.Replace('\\', '/'), "S321", "1.1 质点 参考系.png");
                for (int i = 0; i < 50 && !File.Exists(icon); i++) Thread.Sleep(100);
                Assert.True(File.Exists(icon), icon);
            }
            finally
            {
                second.Close();
                first.Activate();
                LoginTests.LogOut();
            }
        }

        [Fact]
        public void SchemeWithoutServerStructures_FallsBackToTheLocallyInstalledStructures()
        {
            LoginTests.LogIn("teacher", "teacher123");
            string file = Path.Combine(AddinHost.AppData, "DsStructureForOffice.xml"), installed = File.ReadAllText(file);
            try
            {
                File.WriteAllText(file, "<StructData><root LEVEL='3' SCHEME_ID_CHAR='S99' STRUCTURE_NAME='本地工具' STRUCTURE_ID='9901' SHOW_TYPE='1' /></StructData>");
                var person = new ProductBean { ProductName = "初中化学", ProductId = "eduoffice", SchemeId = "S99", CloudVersion = "" };
                Globals.Ribbons.RibbonMain.initialResourceLibrary(person, ToolGroup);
                Assert.Equal(new[] { "本地工具" }, ToolLabels);
            }
            finally
            {
                File.WriteAllText(file, installed);
                LoginTests.LogOut();
            }
        }
    }
}
