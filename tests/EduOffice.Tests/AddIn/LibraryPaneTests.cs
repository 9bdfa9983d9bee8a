using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SolroRa;
using SolroRa.Interface;
using SolroRa.Views;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    /// <summary>The library panes (备课库, 试卷库, 试题库), the question editing pane and the teacher workspace, opened as RibbonMain opens them.</summary>
    public class LibraryPaneTests : IDisposable
    {
        private RibbonMain ribbon { get { return Globals.Ribbons.RibbonMain; } }

        public LibraryPaneTests() { Assert.Equal("", LoginTests.LogIn("teacher", "teacher123")); }

        public void Dispose() { LoginTests.LogOut(); }

        // Clicks a ribbon control as the user does; the pane fills itself in the queued InitPage.
        private static void Click(string label)
        {
            LoginTests.Click("ShowPan", RibbonMain.loginChangeStateBtnList.Cast<Microsoft.Office.Tools.Ribbon.RibbonControl>().First(c => c.Label == label));
            Application.DoEvents();
        }

        private static ListView List(Control pane) { return Flatten(pane).OfType<ListView>().Single(); }
        private static Control[] Flatten(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Flatten(x))).ToArray(); }
        private static string[] Titles(Control pane) { return List(pane).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray(); }
        private static bool Cached(string fileId, string ext)
        {
            return System.IO.File.Exists(System.IO.Path.Combine(RibbonMain.cloudMaterialPath, fileId.Substring(0, 2), fileId, fileId + "." + ext));
        }
        private static void Use(Control pane, int index)
        {
            pane.GetType().GetMethod("UseItem", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(pane, new[] { List(pane).Items[index].Tag });
        }

        [Fact]
        public void LessonLibrary_ListsPublicAndMyLessons_AndFetchesTheChosenOne()
        {
            Click("备课库");
            Assert.Equal(new[] { "正数和负数 备课" }, Titles(ribbon.PrepareControl));
            Flatten(ribbon.PrepareControl).OfType<TabControl>().Single().SelectedIndex = 1;
            Assert.Equal(new[] { "正数和负数 备课" }, Titles(ribbon.PrepareControl));
            Use(ribbon.PrepareControl, 0);
            Assert.True(Cached("6c8b0a2f4e3d9f7a3b1c9d7e5f6a8b0c", "pptx"));
        }

        [Fact]
        public void PaperLibrary_ListsPapers_AndFetchesThePaperThroughItsDownloadAddress()
        {
            Click("试卷库");
            Assert.Equal(new[] { "第一章 有理数 单元测试" }, Titles(ribbon.CloudPaperControl));
            Use(ribbon.CloudPaperControl, 0);
            Assert.True(Cached("9e1d3c5b7a6f2b0c6d4e2f0a1b3c5d7e", "docx"));
        }

        [Fact]
        public void QuestionLibrary_ListsTheSubjectsQuestions_InsertsOnesPicture_AndShowsAnEmptyList()
        {
            Click("试题库");
            Assert.Equal(new[] { "把下列各数填入相应的集合中", "下列各数中，是负数的是（ ）" }, Titles(ribbon.QuesControl));
            int pictures = AddinHost.Word.ActiveDocument.InlineShapes.Count;
            Use(ribbon.QuesControl, 0);
            Assert.Equal(pictures + 1, AddinHost.Word.ActiveDocument.InlineShapes.Count);
            Flatten(ribbon.QuesControl).OfType<TextBox>().Single().Text = "没有这道题";
            Flatten(ribbon.QuesControl).OfType<Button>().Single(b => b.Text == "搜索").PerformClick();
            Assert.Equal(new[] { "没有资源信息" }, Titles(ribbon.QuesControl));
        }

        [Fact]
        public void QuestionEditing_ListsTheQuestionTypes_AndInsertsAMark()
        {
            Click("试题编辑");
            Assert.NotEmpty(Flatten(RibbonMain.MainControl).OfType<ListBox>().Last().Items);
            Flatten(RibbonMain.MainControl).OfType<Button>().First(b => b.Text == "【答案】").PerformClick();
            Assert.Contains("【答案】", AddinHost.Word.ActiveDocument.Content.Text);
        }

        [Fact]
        public void TeacherWorkspace_ListsTheUsersWorkrooms()
        {
            ribbon.getToolPane("Mygongzuoshi", "-初中数学");
            Assert.Equal("初中数学名师工作室", Flatten(ribbon.MyWorkControl).OfType<ListBox>().Single().Items[0]);
        }
    }
}
