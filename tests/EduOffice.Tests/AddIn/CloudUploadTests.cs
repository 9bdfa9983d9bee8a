using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using SolroRa;
using SolroRa.Interface;
using SolroRa.Views;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    /// <summary>Unified upload, legacy paper/lesson upload and cloud save, driven from the ribbon controls with the dialogs answered on a timer.</summary>
    public class CloudUploadTests
    {
        static readonly List<string> Shown = new List<string>();
        static readonly List<Timer> Timers = new List<Timer>();

        // Answers the modal dialogs in turn: each step is tried on every open form until it returns true; message texts are kept in Shown.
        static void Answer(params Func<Form, bool>[] steps)
        {
            var queue = new Queue<Func<Form, bool>>(steps);
            var timer = new Timer { Interval = 300 };
            Timers.Add(timer);
            int ticks = 0;
            timer.Tick += (s, e) =>
            {
                if (++ticks > 300) // a minute and a half: give up and close the dialogs so that the test ends
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) f.Close();
                    queue.Clear();
                }
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).ToList())
                {
                    string text = Message(f);
                    if (text != null && !Shown.Contains(text)) Shown.Add(text);
                    if (queue.Count > 0 && queue.Peek()(f)) { queue.Dequeue(); break; }
                }
                if (queue.Count == 0) timer.Dispose();
            };
            timer.Start();
        }

        static string Message(Form f)
        {
            var field = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            return field == null ? null : (string)field.GetValue(f);
        }

        static Func<Form, bool> Ok(string part)
        {
            return f => { if (Message(f) == null || !Message(f).Contains(part)) return false; Press(Get<Button[]>(f, "buttons")[0]); return true; };
        }

        // Clicks after the timer tick returns: a modal dialog opened inside the tick would stop the ticks.
        static void Press(Button b) { b.BeginInvoke((Action)b.PerformClick); }

        static T Get<T>(object o, string name) { return (T)o.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o); }

        static void Click(RibbonControl c) { typeof(RibbonControl).GetMethod("PerformClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, null); }

        static RibbonControl Control(string label)
        {
            var tab = SolroRa.Globals.Ribbons.RibbonMain.Tabs.First();
            return tab.Groups.SelectMany(g => g.Items).Concat(RibbonMain.loginChangeStateBtnList.Cast<RibbonControl>()).First(c => c.Label == label);
        }

        // Signs in through the ribbon's sign-in dialog; the returned action signs out again.
        static IDisposable SignIn(string user = "teacher")
        {
            Assert.NotNull(AddinHost.Word);
            var login = SolroRa.Globals.Ribbons.RibbonMain.Tabs.First().Groups.First(g => g.Label == "用户登录").Items[0];
            Answer(f =>
            {
                if (!(f is CloudLoginForm)) return false;
                f.Controls.Find("textBoxName", true)[0].Text = user;
                f.Controls.Find("textBoxPwd", true)[0].Text = user + "123";
                Press((Button)f.Controls.Find("btnLogin", true)[0]);
                return true;
            });
            Click(login);
            Assert.True(SolroRa.Globals.ThisAddIn.is_Login);
            var subjects = SolroRa.Globals.Ribbons.RibbonMain.Tabs.First().Groups.First(g => g.Label == "切换学科").Items.OfType<RibbonGallery>().First();
            if (subjects.Items.Count == 0) return new SignOut(login);
            subjects.SelectedItem = subjects.Items.First(i => i.Label == "初中数学"); // the user picks the subject
            Click(subjects);
            return new SignOut(login);
        }

        class SignOut : IDisposable
        {
            readonly RibbonControl login;
            public SignOut(RibbonControl login) { this.login = login; }
            public void Dispose()
            {
                foreach (var t in Timers) t.Dispose(); // steps left over by a failed test
                Timers.Clear();
                Answer(f => { if (!(f is LoginMessageBoxButtons)) return false; Press(Get<Button>(f, "btnOk")); return true; });
                Click(login);
            }
        }

        static string Server(string op)
        {
            string msg = string.Empty;
            return GetWebMessage.WebMessage("http://" + TestServer.Address + "/evredor_yy/" + op, ref msg, 10000);
        }

        [Theory]
        [InlineData("rdbResource", "资源上传已完成", "ypt/personal/getResourceMyList")]
        [InlineData("rdbBeiKe", "备课上传已完成", "ypt/personal/getResourceMyList")]
        [InlineData("rdbPaper", "试卷上传已完成", "ypt/papers/getPaperMyList")]
        public void UnifiedUpload_SavesTheDocument_UploadsAndRegistersIt_InTheMyList(string kind, string done, string myList)
        {
            string title = "upload-" + kind + "-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (SignIn("teacher2")) // teacher's own lists stay as seeded for the other tests
            {
                var form = Upload(kind, done, title, tree => tree.Nodes[0].Nodes[0]); // 第一章 under the edition root
                Assert.Equal(100, Get<ProgressBar>(form, "progressBarUpload").Value);
                Assert.Contains(title, Server(myList));
                Assert.Contains("\"2100\"", Server("ypt/resource/getPersonXdkm"));
            }
        }

        // A lesson category whose name is shortened with "..." on its radio button is still the one registered.
        [Fact]
        public void UnifiedUpload_LessonOfACategoryWithALongName_RegistersThatCategory()
        {
            Assert.NotNull(TestServer.Address); // starts the stand-in
            var types = CloudServer.Api.S.Arr("beike_types");
            var longType = new Newtonsoft.Json.Linq.JObject { ["id"] = "9", ["type_name"] = "课堂教学设计与反思资料汇编" };
            types.Insert(0, longType); // the first category is the one checked by default
            string title = "upload-longbk-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            try
            {
                using (SignIn("teacher2"))
                {
                    Upload("rdbBeiKe", "备课上传已完成", title, tree => tree.Nodes[0].Nodes[0]);
                    var item = CloudServer.Api.S.All("resources").First(r => (string)r["resource_title"] == title);
                    Assert.Equal("9", (string)item["bk_type"]);
                }
            }
            finally { types.Remove(longType); }
        }

        [Fact]
        public void UnifiedUpload_PaperOfACategoryWithALongName_RegistersThatCategory()
        {
            Assert.NotNull(TestServer.Address); // starts the stand-in
            var types = CloudServer.Api.S.Arr("paper_app_types");
            var longType = new Newtonsoft.Json.Linq.JObject { ["id"] = "9", ["type_name"] = "第一学期期末统一检测卷" };
            types.Insert(0, longType);
            string title = "upload-longsj-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            try
            {
                using (SignIn("teacher2"))
                {
                    Upload("rdbPaper", "试卷上传已完成", title, tree => tree.Nodes[0].Nodes[0]);
                    var item = CloudServer.Api.S.All("papers").First(r => (string)r["paper_name"] == title);
                    Assert.Equal("9", (string)item["paper_app_type"]);
                }
            }
            finally { types.Remove(longType); }
        }

        // Uploads the document through 上传 to the node chosen in the form's chapter tree and waits for the closing message.
        static UnionedCloudUploadForm Upload(string kind, string done, string title, Func<TreeView, TreeNode> node)
        {
            AddinHost.Word.ActiveDocument.Content.Text = "第一课 正数和负数";
            UnionedCloudUploadForm form = null;
            Answer(f =>
            {
                form = f as UnionedCloudUploadForm;
                if (form == null) return false;
                Get<RadioButton>(form, kind).Checked = true;
                return true;
            }, f =>
            {
                var tree = Get<TreeView>(form, "dsTreeView1");
                if (f != form || tree.Nodes.Count == 0 || tree.Nodes[0].Nodes.Count == 0) return false;
                foreach (TreeNode n in tree.Nodes) n.Checked = false;
                node(tree).Checked = true;
                Get<TextBox>(form, "textBox2").Text = title;
                Press(Get<Button>(form, "button3"));
                return true;
            }, Ok(done));
            Click(Control("上传"));
            Assert.Contains(done + "！\r\r", Shown);
            return form;
        }

        [Fact]
        public void UnifiedUpload_WithoutAChapter_IsCaughtByTheForm()
        {
            using (SignIn("teacher2"))
            {
                Answer(f =>
                {
                    var tree = f is UnionedCloudUploadForm ? Get<TreeView>(f, "dsTreeView1") : null;
                    if (tree == null || tree.Nodes.Count == 0) return false;
                    foreach (TreeNode n in tree.Nodes) { n.Checked = false; foreach (TreeNode c in n.Nodes) c.Checked = false; }
                    Press(Get<Button>(f, "button3"));
                    return true;
                }, Ok("选择上传节点"), f => { if (!(f is UnionedCloudUploadForm)) return false; f.Close(); return true; });
                Click(Control("上传"));
            }
            Assert.Contains("请在“章节目录”中选择上传节点！", Shown);
        }

        [Theory]
        [InlineData("resource", 701, "false", "7d3c5b7a9e8f4a2b8c6d4e2f0a1b3c5d", "云保存示例 资源", "资源文档保存成功！", "ypt/personal/getResourceMyList")]
        [InlineData("paper", 902, "true", "7e1d3c5b7a6f2b0c6d4e2f0a1b3c5d7e", "云保存示例 试卷", "试卷文档保存成功！", "ypt/papers/getPaperMyList")]
        public void CloudSave_OfADocumentOpenedFromTheCloud_UploadsTheNewVersion(string type, int id, string oss, string oldFileId, string title, string done, string myList)
        {
            using (SignIn("teacher2")) // the owner of items 701 and 902
            {
                var c = CloudLoginForm.cookie;
                string json = "{\"cookie\":{\"server\":\"http://" + TestServer.Address + "\",\"person_id\":\"" + c.Person_id + "\",\"identity_id\":\"" + c.Identity
                    + "\",\"token\":\"" + c.Token + "\",\"person_name\":\"" + Uri.EscapeDataString(c.Person_name) + "\"},\"ossConfig\":{\"osspath\":\"http://" + TestServer.Address
                    + "/\",\"cloudupload\":\"" + oss + "\",\"file_id\":\"" + oldFileId + "\",\"filename\":\"" + title + ".docx\",\"materialDownPath\":\"down/Material/\"},"
                    + "\"opInfo\":{\"type\":\"edit\",\"resourcetype\":\"" + type + "\",\"ownerid\":\"" + c.Person_id + "\",\"resourceid\":" + id
                    + ",\"paper_id_char\":\"p902\"},\"logininfo\":{\"nowsum\":1,\"allowsum\":3,\"maclist\":[\"" + CloudLoginForm.GetMacAddressByNetworkInformation() + "\"]}}";
                // the chapter the user chose last time, which the cloud save reads for the stage and subject
                Server("ypt/resource/savePersonXdkm?stage_name=5Yid5Lit&subject_name=5pWw5a2m&pid_str=MjEwMCw=&stage_id=2&subject_id=21&scheme_id=S21&structure_id=2101&is_root=0");
                var original = AddinHost.Word.ActiveDocument;
                var doc = AddinHost.Word.Documents.Add();
                doc.Content.Text = "云端文档 第二版";
                doc.SaveAs(Path.Combine(TestDir.New(), title + ".docx"));
                doc.CustomXMLParts.Add("<MiveTix info=\"dsoffice://" + Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) + "\" />");
                try
                {
                    Answer(f =>
                    {
                        if (!(f is UnionedCloudUploadForm) || !Get<RadioButton>(f, "rdbCloudSave").Checked) return false;
                        Press(Get<Button>(f, "btnUpload"));
                        return true;
                    }, Ok(done), f => { if (!(f is UnionedCloudUploadForm)) return false; f.Close(); return true; });
                    Click(Control("上传"));
                    Assert.Contains(done, Shown);
                    Assert.True(SolroRa.Globals.ThisAddIn.msc_match);
                    Assert.Contains("mark=\"upload\"", doc.CustomXMLParts[1].XML);
                    Assert.DoesNotContain(oldFileId, Server(myList));
                }
                finally
                {
                    doc.Close();
                    original.Activate();
                }
            }
        }

        [Fact]
        public void LegacyLessonUpload_UploadsThroughTheCloudUploadForm()
        {
            string title = "legacy-" + Guid.NewGuid().ToString("N").Substring(0, 6);
            using (SignIn("teacher2"))
            {
                Answer(f =>
                {
                    var tree = f is CloudUpLoad ? Get<TreeView>(f, "treeView1") : null;
                    if (tree == null || tree.Nodes.Count == 0) return false;
                    tree.SelectedNode = tree.Nodes[0];
                    Get<TextBox>(f, "textBoxName").Text = title;
                    Press(Get<Button>(f, "buttonUpload"));
                    return true;
                }, Ok("备课上传已完成"));
                Click(Control("备课上传"));
                Assert.Contains(title, Server("ypt/personal/getResourceMyList"));
            }
        }

        [Fact]
        public void LegacyPaperUpload_WithoutAStorageAccessId_IsRefusedWithRM001()
        {
            using (SignIn())
            {
                var oss = SolroRa.Globals.ThisAddIn.ossClient;
                string id = oss.OSSAccessKeyId;
                oss.OSSAccessKeyId = "";
                try
                {
                    Answer(Ok("RM001"));
                    Click(Control("试卷上传"));
                }
                finally
                {
                    oss.OSSAccessKeyId = id;
                }
            }
            Assert.Contains("错误代码RM001：连接云存储服务器身份验证异常，详细信息请参见日志！", Shown);
        }

        [Fact]
        public void UnifiedUpload_WithoutUploadRights_IsDisabledAndRefused()
        {
            bool refused = false;
            using (SignIn("guest"))
            {
                Assert.False(Control("上传").Enabled);
                Answer(f => { if (!(f is DsAlertNoCrmForm)) return false; refused = true; f.Close(); return true; });
                Click(Control("上传"));
            }
            Assert.True(refused);
        }
    }
}
