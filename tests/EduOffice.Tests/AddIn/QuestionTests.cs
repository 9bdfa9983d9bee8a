using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using SolroRa;
using SolroRa.Interface;
using SolroRa.Views;
using Xunit;
using Word = Microsoft.Office.Interop.Word;

namespace EduOffice.Tests.AddIn
{
    public class QuestionTests : IDisposable
    {
        readonly Semester semester = ThisAddIn._currentSemester;
        readonly Subject subject = ThisAddIn._currentSubject;
        readonly string cookie = GetWebMessage.Cookiemsg;
        readonly CookieMsg loginCookie = CloudLoginForm.cookie;
        static Word.Document previous, added;

        // The sign-in and subject these tests set are put back as they were.
        public void Dispose()
        {
            ThisAddIn._currentSemester = semester;
            ThisAddIn._currentSubject = subject;
            GetWebMessage.Cookiemsg = cookie;
            CloudLoginForm.cookie = loginCookie;
            if (added != null) { added.Close(false); previous.Activate(); added = null; }
        }

        internal const string Good =
            "【题型】单项选择题\r【题文】下列各数中，是负数的是（ ）\r【选项A】2\r【选项B】-3\r【选项C】0\r【选项D】5\r【答案】B\r【解析】小于零的数是负数。\r【知识点】1.1 正数和负数\r【难度】易\r" +
            "【题型】填空题\r【题文】-5的相反数是____。\r【答案】5\r【解析】只有符号不同的两个数互为相反数。\r【知识点】1.2 有理数\r【难度】中\r" +
            "【题型】复合题\r【题文】某日气温从-2℃升到6℃。\r【知识点】1.1 正数和负数\r【难度】中\r【题型】填空题\r【题文】（1）气温升高了____℃。\r【答案】8\r【解析】6-(-2)=8。\r【结束】\r";

        // Signs in the teacher through the add-in's own sign-in call and picks 初中数学, as the subject gallery does.
        internal static Word.Document Document(string text)
        {
            var word = AddinHost.Word;
            string err = "";
            CloudLoginForm.cookie = GetWebMessage.GetCookieMessage("teacher", "teacher123", "", ref err);
            ThisAddIn._currentSemester = new Semester { SemesterId = "2", SemesterName = "初中" };
            ThisAddIn._currentSubject = new Subject { SubjectId = "21", SubjectName = "数学" };
            if (added == null) { previous = word.ActiveDocument; added = word.Documents.Add(); }   // a new document of its own
            added.Content.Text = text;
            return added;
        }

        // Answers every dialog the code opens (on a timer, in the dialog's own modal loop) and returns what each showed;
        // answer may act on a dialog and returns false to leave it open.
        internal static List<string> Dialogs(Action run, Func<Form, bool> answer = null, List<string> seen = null)
        {
            seen = seen ?? new List<string>();
            var known = new HashSet<Form>();
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                {
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (known.Add(f)) seen.Add(f.GetType().Name + ": " + (text != null ? text.GetValue(f) : string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text))));
                    if (answer == null || answer(f)) f.BeginInvoke(new Action(f.Close));   // on the dialog's own thread
                }
            };
            timer.Start();
            try { run(); } finally { timer.Dispose(); }
            return seen;
        }

        static T Find<T>(Control c, string name) where T : Control
        {
            return (T)c.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
        }

        static void Click(string label)
        {
            var button = SolroRa.Globals.Ribbons.RibbonMain.Tabs.SelectMany(t => t.Groups).SelectMany(g => g.Items).First(c => c.Label == label);
            button.GetType().GetMethod("PerformClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, null);
        }

        [Fact]
        public void Check_WellFormedDocument_ShowsStatistics()
        {
            Document(Good);
            var counts = new Dictionary<string, string>();
            var seen = Dialogs(() => Click("检查"), f => { foreach (ListViewItem i in f.Controls.OfType<ListView>().Single().Items) counts[i.Text] = i.SubItems[1].Text; return true; });
            Assert.Equal(new[] { "DSExamQuesStatistics: 试题格式检查通过，共 3 道题。  确定" }, seen);
            Assert.Equal("1", counts["选择题"]);
            Assert.Equal("1", counts["填空题"]);
            Assert.Equal("1", counts["复合题"]);
        }

        const string T = "【题型】单项选择题\r【题文】x\r", O = "【选项A】1\r【选项B】2\r", A = "【答案】A\r", K = "【知识点】1.1 正数和负数\r", D = "【难度】易\r";

        [Theory]
        [InlineData(T + "【选项A】1\r【选项C】2\r" + A + K + D, "第 1 题【选项】标签不是连续的，请参照【选项A】【选项B】【选项C】等连续标签！！")]
        [InlineData(T + "【题目】y\r" + O + A + K + D, "【题目】不是有效的试题标签，请确认！")]
        [InlineData("【题文】x\r" + T + O + A + K + D, "第 1 题没有【题型】标签！")]
        [InlineData("【题型】单项选择题\r【题文】\r" + O + A + K + D, "第 1 题【题文】内容为空！")]
        [InlineData(T + "【选项A】1\r" + A + K + D, "第 1 题【选项】内容不符合要求,请确认！")]
        [InlineData(T + "【选项A】1\r【选项B】\r" + A + K + D, "第 1 题【选项】内容为空！")]
        [InlineData(T + O + "【答案】E\r" + K + D, "第 1 题【答案】不符合要求，选择题【答案】内容应该为【选项】标签 { A、B、C、D } 之一！")]
        [InlineData(T + O + K + D, "第 1 题没有【答案】标签！")]
        [InlineData(T + O + A + K, "第 1 题没有【难度】标签！")]
        [InlineData(T + O + A + K + "【难度】\r", "第 1 题【难度】内容为空，【难度】只能是 { 易、中、难 }三者之一！")]
        [InlineData(T + O + A + K + "【难度】很难\r", "第 1 题【难度】内容不符合要求，【难度】只能是 { 易、中、难 }三者之一，请确认！")]
        [InlineData(T + "【题文】y\r" + O + A + K + D, "第 1 题【题文】标签重复，请确认！")]
        [InlineData(T + O + A + D, "您输入的第 1 题试题没有选择【知识点】,请您确认！")]
        [InlineData(T + O + A + "【知识点】复数\r" + D, "您输入的第 1 题试题【知识点】内容不在系统支持范围，详细信息请参考日志！")]
        [InlineData("【题型】复合题\r【题文】x\r" + K + D + "【题型】填空题\r【题文】y\r【答案】1\r", "您输入的试题中包含阅读理解或完形填空，但您未添加【结束】标识，请您确认！")]
        [InlineData("【题型】复合题\r【题文】x\r" + K + D + "【结束】\r", "您输入的第 1 题没有小题！")]
        public void Check_FaultyDocument_ReportsTheFault(string text, string message)
        {
            Document(text);
            Assert.Equal(new[] { "MessageBoxForm: " + message }, Dialogs(() => Click("检查")));
        }

        [Fact]
        public void Check_UnknownQuestionType_NamesTheQuestionAndSelectsTheType()
        {
            Document(Good + "【题型】判断题\r【题文】0是正数。\r【答案】错误\r" + K + D);
            Assert.Equal(new[] { "MessageBoxForm: 您输入的第 4 题试题【题型】信息不在当前学科题型支持范围，详细信息请参考日志！" }, Dialogs(() => Click("检查")));
            Assert.Equal("判断题\r", AddinHost.Word.Selection.Text);
        }

        [Fact]
        public void Check_SubjectWithoutKnowledgeStructure_AsksToGoOn()
        {
            Document(Good);
            ThisAddIn._currentSubject = new Subject { SubjectId = "99", SubjectName = "科学" };
            var seen = Dialogs(() => Click("检查"), f => { if (f is KnowledgeConfirmForm) f.Controls.OfType<Button>().First(b => b.Text == "终止上传").PerformClick(); return true; });
            Assert.Equal(1, seen.Count);
            Assert.StartsWith("KnowledgeConfirmForm: 初中科学\r\n没有知识点体系结构", seen[0]);
        }

        // Going on without a knowledge structure and ticking 以后不再提示 writes the subject to the ignore list, and the check goes on.
        [Fact]
        public void Check_SubjectWithoutKnowledgeStructure_GoOnAndStopAsking_ChecksTheQuestions()
        {
            Document(Good);
            ThisAddIn._currentSubject = new Subject { SubjectId = "99", SubjectName = "科学" };
            string ignore = Globals.ThisAddIn.AddinInfo.AppDataPath + "\\FenviRelReference.xml";
            try
            {
                var seen = Dialogs(() => Click("检查"), f =>
                {
                    if (f is KnowledgeConfirmForm)
                    {
                        f.Controls.OfType<CheckBox>().Single().Checked = true;
                        f.Controls.OfType<Button>().First(b => b.Text == "继续上传").PerformClick();
                    }
                    return true;
                });
                Assert.Equal(2, seen.Count);   // the knowledge question, then the check's own result
                Assert.Contains("id=\"99\"", System.IO.File.ReadAllText(ignore));
            }
            finally { System.IO.File.Delete(ignore); }
        }

        static List<Newtonsoft.Json.Linq.JObject> MyQuestions()
        {
            string err = "";
            var list = Newtonsoft.Json.Linq.JObject.Parse(GetWebMessage.WebMessage("http://" + TestServer.Address + "/evredor_yy/ypt/question/getQuestionMyList?pageSize=50", ref err, 10000))["list"];
            return list.Cast<Newtonsoft.Json.Linq.JObject>().ToList();
        }

        [Fact]
        public void Upload_QuestionMode_UploadsTheQuestionsAsMine()
        {
            Assert.Equal("", LoginTests.LogIn("teacher", "teacher123"));
            try
            {
                foreach (var q in Upload(Good, 3))
                {
                    string id = (string)q["question_id_char"], dir = System.IO.Path.Combine(TestServer.Data, "uploads", "down");
                    Assert.NotEqual("", (string)q["qt_name"]);
                    Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, "PaperPng", id.Substring(0, 2), id + "_QUESTION.png")), id);
                    Assert.True(System.IO.File.Exists(System.IO.Path.Combine(dir, "QuesPrimitive", id.Substring(0, 2), id + ".docx")), id);
                }
            }
            finally { LoginTests.LogOut(); }
        }

        // With cloud storage off the questions go to the server in the zip over plain HTTP.
        [Fact]
        public void Upload_QuestionMode_WithoutCloudStorage_UploadsTheQuestionsOverHttp()
        {
            Assert.Equal("", LoginTests.LogIn("teacher", "teacher123"));
            bool oss = SolroRa.Globals.ThisAddIn.UseAliyunOss;
            SolroRa.Globals.ThisAddIn.UseAliyunOss = false;
            try
            {
                Upload("【题型】填空题\r【题文】-9的相反数是____。\r【答案】9\r【解析】只有符号不同的两个数互为相反数。\r【知识点】1.2 有理数\r【难度】易\r", 1);
            }
            finally { SolroRa.Globals.ThisAddIn.UseAliyunOss = oss; LoginTests.LogOut(); }
        }

        // The second upload of the same question is told by isQuesExist that it is stored already: no new question.
        [Fact]
        public void Upload_SameDocumentAgain_SkipsTheStoredQuestions()
        {
            const string text = "【题型】填空题\r【题文】-7的绝对值是____。\r【答案】7\r【解析】负数的绝对值是它的相反数。\r【知识点】1.2 有理数\r【难度】易\r";
            Assert.Equal("", LoginTests.LogIn("teacher", "teacher123"));
            try { Upload(text, 1); Upload(text, 0); } finally { LoginTests.LogOut(); }
        }

        // A pasted source (试题出处) with quotes is written into question.json as JSON text: the upload goes through.
        [Fact]
        public void Upload_SourceWithQuotes_UploadsTheQuestion()
        {
            const string text = "【题型】填空题\r【题文】-7的相反数是____。\r【答案】7\r【解析】只有符号不同的两个数互为相反数。\r【知识点】1.2 有理数\r【难度】易\r";
            Assert.Equal("", LoginTests.LogIn("teacher", "teacher123"));
            try { Upload(text, 1, "2023年\"希望杯\"竞赛"); } finally { LoginTests.LogOut(); }
        }

        // Uploads the text through 上传 › 试题 and returns the questions it added to "my" questions (expected: their number).
        List<Newtonsoft.Json.Linq.JObject> Upload(string text, int expected, string source = null)
        {
            Document(text);
            var before = MyQuestions().Select(q => (string)q["question_id_char"]).ToList();
            int step = 0;
            DateTime deadline = DateTime.Now.AddSeconds(60);
            var seen = new List<string>();
            Dialogs(() => Click("上传"), f =>
            {
                if (!(f is UnionedCloudUploadForm)) return true;
                var tree = Find<TreeView>(f, "treeView1");
                if (step == 0)
                {
                    Find<RadioButton>(f, "rdbQuestion").Checked = true;
                    if (source != null) { Find<CheckBox>(f, "cbQuestionFrom").Checked = true; Find<TextBox>(f, "tbQuestionFrom").Text = source; }
                    step = 1;
                }
                else if (step == 1 && tree.Nodes.Count > 0) { tree.Nodes[0].Checked = true; Find<Button>(f, "button1").PerformClick(); step = 2; }
                return seen.Count > 2 || DateTime.Now > deadline;   // closed once the upload's closing message was shown
            }, seen);
            Assert.Contains(seen, s => s.StartsWith("MessageBoxForm: 已成功完成试题上传！"));
            var added = MyQuestions().Where(q => !before.Contains((string)q["question_id_char"])).ToList();
            Assert.Equal(expected, added.Count);
            return added;
        }
    }
}
