using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using EduOffice.Tests.AddIn;
using ForOfficeDoc;
using Xunit;

namespace EduOffice.Tests.OfficeDoc
{
    /// <summary>
    /// ForOfficeDoc's first copy, made once in this process the way Main makes it: Form1 with the start
    /// parameter (a Word document of the cloud service stand-in). It keeps UDP port 8888 for the life of the process.
    /// </summary>
    internal static class DocHost
    {
        public static readonly string Word = Param("1d3c5b7a9e8f4a2b8c6d4e2f0a1b3c5d", "教案.docx", "word", 101);

        private static readonly Lazy<Form1> form = new Lazy<Form1>(() =>
        {
            // The installer's part first: Mono's registry at the test home (AddinUtil reads it when a document closes)
            // with the add-in registered, so ForOfficeDoc's Word and PowerPoint load it.
            Assert.NotNull(AddinHost.Home);
            Program.argparam = Word;
            return new Form1();
        });

        public static Form1 Form { get { return form.Value; } }

        /// <summary>The dsoffice:// parameter of a document of the stand-in (the JSON of ConfigInfo, in base64).</summary>
        public static string Param(string fileId, string fileName, string fileType, int resourceId)
        {
            string json = "{\"cookie\":{\"server\":\"http://" + TestServer.Address + "/\"},\"ossConfig\":{\"file_id\":\"" + fileId
                + "\",\"filename\":\"" + fileName + "\",\"materialDownPath\":\"down/Material/\"},\"opInfo\":{\"filetype\":\"" + fileType
                + "\",\"resourceid\":" + resourceId + "}}";
            return "dsoffice://" + Convert.ToBase64String(Encoding.UTF8.GetBytes(json)) + "/";
        }

        /// <summary>Form1's open tasks.</summary>
        public static appitem[] Tasks
        {
            get { return ((List<appitem>)typeof(Form1).GetField("TasksLst", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form)).ToArray(); }
        }

        /// <summary>The task of a parameter, once Form1's worker has opened it (null after 10 s).</summary>
        public static appitem WaitFor(string param)
        {
            for (int i = 0; i < 100; i++, Thread.Sleep(100))
            {
                appitem task = Tasks.FirstOrDefault(t => t.Content == param);
                if (task != null) return task;
            }
            return null;
        }
    }
}
