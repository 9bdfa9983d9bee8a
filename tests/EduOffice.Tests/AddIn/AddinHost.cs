using System;
using System.IO;
using Microsoft.Win32;
using Word = Microsoft.Office.Interop.Word;
using PowerPoint = Microsoft.Office.Interop.PowerPoint;

namespace EduOffice.Tests.AddIn
{
    /// <summary>
    /// The add-in started once in this process the way the host example does it: the installer's part
    /// (settings files pointing at the cloud service stand-in, registry keys, the add-in registered for
    /// Word and PowerPoint from this output folder) in a temporary home, then the Word (or the PowerPoint)
    /// stand-in, which loads the add-in when it starts, with a new document.
    /// </summary>
    internal static class AddinHost
    {
        private static readonly Lazy<string> home = new Lazy<string>(Install);
        private static readonly Lazy<Word.Application> word = new Lazy<Word.Application>(() => Started(() => { var app = new Word.Application(); app.Documents.Add(); return app; }));
        private static readonly Lazy<PowerPoint.Application> ppt = new Lazy<PowerPoint.Application>(() => Started(() => { var app = new PowerPoint.Application(); app.Presentations.Add(); return app; }));

        /// <summary>The Word stand-in the add-in was loaded into.</summary>
        public static Word.Application Word { get { return word.Value; } }

        /// <summary>The PowerPoint stand-in the add-in was loaded into (a test class uses this or Word, not both).</summary>
        public static PowerPoint.Application Ppt { get { return ppt.Value; } }

        /// <summary>The temporary home of the installer's part (done on first use).</summary>
        public static string Home { get { return home.Value; } }

        /// <summary>%APPDATA%\RenbeToProduct1.0 of the add-in.</summary>
        public static string AppData { get; private set; }

        public static SolroRa.ThisAddIn AddIn { get { return SolroRa.Globals.ThisAddIn; } }

        private static string Install()
        {
            string home = TestDir.New();
            // run.sh points both at a temporary folder for the whole test process; plain `dotnet test` gets them here
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("XDG_CONFIG_HOME")))
                Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "config"));
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("MONO_REGISTRY_PATH")))
                Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(home, "registry"));
            AppData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RenbeToProduct1.0");
            Directory.CreateDirectory(Path.Combine(AppData, "Material"));
            foreach (string file in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "settings")))
                File.WriteAllText(Path.Combine(AppData, Path.GetFileName(file)), File.ReadAllText(file).Replace("127.0.0.1:18080", TestServer.Address));
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\RenbeTo"))
            {
                key.SetValue("AppData", AppData);
                key.SetValue("materialpath", Path.Combine(AppData, "Material"));
            }
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\RenbeTo\AddIn"))
                key.SetValue("path", Path.Combine(home, "addin"));
            foreach (string host in new[] { "Word", "PowerPoint" })
                using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Office\" + host + @"\Addins\SolroRa"))
                {
                    key.SetValue("Description", "SolroRa");
                    key.SetValue("LoadBehavior", 3);
                    key.SetValue("Manifest", new Uri(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SolroRa.vsto")).AbsoluteUri + "|vstolocal");
                }
            return home;
        }

        private static T Started<T>(Func<T> start)
        {
            _ = Home;
            T app = start();
            // the tests call the update handlers themselves: the add-in's own timers must not run them meanwhile
            foreach (string name in new[] { "updateTimer", "dataUpdateTimer" })
                ((System.Timers.Timer)typeof(SolroRa.ThisAddIn).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SolroRa.Globals.ThisAddIn)).Stop();
            return app;
        }
    }
}
