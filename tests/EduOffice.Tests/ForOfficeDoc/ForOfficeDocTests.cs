using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using ForOfficeDoc;
using Xunit;

namespace EduOffice.Tests.OfficeDoc
{
    public class ForOfficeDocTests
    {
        [Fact]
        public void StartParameter_OpensWordAndPowerPointDocuments_WithMiveTixPart()
        {
            appitem word = DocHost.WaitFor(DocHost.Word);
            Assert.Contains("正数和负数", word.Docu.Content.Text);
            Assert.Equal(DocHost.Word, word.Docu.CustomXMLParts[1].SelectSingleNode("/MiveTix/@info").NodeValue);

            string ppt = DocHost.Param("5b7a9f1e3d2c8e6f2a0b8c6d4e5f7a9b", "课件.pptx", "ppt", 102);
            DocHost.Form.WorkerThreadSnapProc(ppt);
            appitem slides = DocHost.WaitFor(ppt);
            Assert.Equal(Enum_apptype.Apptype_ppt, slides.Apptype);
            Assert.True(slides.Pres.Slides.Count > 0);
            Assert.Equal(ppt, slides.Pres.CustomXMLParts[1].SelectSingleNode("/MiveTix/@info").NodeValue);
        }

        [Fact]
        public void BadParameter_OpensNothing()
        {
            int before = DocHost.Tasks.Length;
            DocHost.Form.WorkerThreadSnapProc("dsoffice://not base64!");
            DocHost.Form.WorkerThreadSnapProc("dsoffice://" + Convert.ToBase64String(Encoding.UTF8.GetBytes("{\"cookie\":{}}")));
            Assert.Equal(before, DocHost.Tasks.Length);
        }

        [Fact]
        public void SecondStart_HandsItsParameterToTheFirstOverUdp_SameDocumentOpensOnce()
        {
            Assert.NotNull(DocHost.Form);
            string word = DocHost.Param("9e1d3c5b7a6f2b0c6d4e2f0a1b3c5d7e", "练习.docx", "word", 104);
            MethodInfo main = typeof(Form1).Assembly.EntryPoint;
            main.Invoke(null, new object[] { new[] { word } });
            Assert.NotNull(DocHost.WaitFor(word));

            main.Invoke(null, new object[] { new[] { word } });
            Thread.Sleep(1500);
            Assert.Single(DocHost.Tasks, t => t.Content == word);
        }

        [Fact]
        public void Timer_DropsTaskWhoseDocumentWasClosed()
        {
            string ppt = DocHost.Param("6c8b0a2f4e3d9f7a3b1c9d7e5f6a8b0c", "练习.pptx", "ppt", 103);
            DocHost.Form.WorkerThreadSnapProc(ppt);
            appitem task = DocHost.WaitFor(ppt);
            task.Pres.Close();
            typeof(Form1).GetMethod("timer1_Tick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(DocHost.Form, new object[] { null, EventArgs.Empty });
            Assert.DoesNotContain(task, DocHost.Tasks);
        }

        [Fact]
        public void AddinCheck_FindsTheAddinItsWordLoadedFromTheRegistry()
        {
            Assert.NotNull(DocHost.WaitFor(DocHost.Word));
            var app = (Microsoft.Office.Interop.Word.Application)typeof(Form1).GetField("_appWord", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(DocHost.Form);
            bool enabled = false;
            string err = "";
            Assert.Equal(0, AddinUtil.IsAddinEnabled(app, "solrora", ref enabled, ref err, false));
            Assert.True(enabled);
            Assert.Equal(0, AddinUtil.IsAddinEnabled(app, "AlvaVo", ref enabled, ref err, false));
            Assert.False(enabled);
        }
    }
}
