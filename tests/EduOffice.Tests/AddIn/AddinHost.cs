using System;
using System.IO;
using Microsoft.Office.Tools;
using Microsoft.Win32;
using Word = Microsoft.Office.Interop.Word;

namespace EduOffice.Tests.AddIn
{
    /// <summary>
    /// The add-in started once in this process the way the host example does it: the installer's part
    /// (settings files pointing at the cloud service stand-in, registry keys) in a temporary home, then
    /// the Word stand-in with a new document and ThisAddIn loaded through the VSTO start-up.
    /// </summary>
    internal static class AddinHost
    {
        private static readonly Lazy<Word.Application> word = new Lazy<Word.Application>(Start);

        /// <summary>The Word stand-in the add-in was loaded into.</summary>
        public static Word.Application Word { get { return word.Value; } }

        /// <summary>%APPDATA%\RenbeToProduct1.0 of the add-in.</summary>
        public static string AppData { get; private set; }

        public static SolroRa.ThisAddIn AddIn { get { return SolroRa.Globals.ThisAddIn; } }

        private static Word.Application Start()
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

            var app = new Word.Application();
            app.Documents.Add();
            var factory = new Microsoft.Office.Tools.Word.ApplicationFactory(app);
            HostRuntime.Load(new SolroRa.ThisAddIn(factory, factory), app, "SolroRa");
            // the tests call the update handlers themselves: the add-in's own timers must not run them meanwhile
            foreach (string name in new[] { "updateTimer", "dataUpdateTimer" })
                ((System.Timers.Timer)typeof(SolroRa.ThisAddIn).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(SolroRa.Globals.ThisAddIn)).Stop();
            return app;
        }
    }
}
