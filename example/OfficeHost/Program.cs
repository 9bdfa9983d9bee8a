// The host example: starts the Word or PowerPoint stand-in, which loads the add-ins registered for it (run.sh registers the add-in), and shows its window.
// Usage: OfficeHost.exe word|ppt [file]
using System;
using System.IO;
using Microsoft.Office.Core;
using Microsoft.Office.Tools;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace OfficeHost
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string host = args.Length > 0 ? args[0] : "word";
            string file = args.Length > 1 ? Path.GetFullPath(args[1]) : null;
            object app;
            if (host == "ppt")
            {
                var ppt = new PowerPoint.Application();
                if (file != null) ppt.Presentations.Open(file); else ppt.Presentations.Add();
                app = ppt;
            }
            else
            {
                var word = new Word.Application();
                if (file != null) word.Documents.Open(file); else word.Documents.Add();
                app = word;
            }
            if (app is PowerPoint.Application) ((PowerPoint.Application)app).Visible = MsoTriState.msoTrue;
            else ((Word.Application)app).Visible = true;
            System.Windows.Forms.Application.Run(HostWindow.Of(app));
        }
    }
}
