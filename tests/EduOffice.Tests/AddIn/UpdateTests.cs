using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    // The add-in's update jobs, driven through the handlers its timers call.
    public class UpdateTests
    {
        private static SolroRa.ThisAddIn AddIn { get { return AddinHost.Word != null ? AddinHost.AddIn : null; } }
        private static string UpdateDir { get { return Path.Combine(TestServer.Data, "renbeto", "update", "data", "office", "update"); } }
        private static string AddinDir { get { return AddIn.AddinInfo.AddInPath; } }

        private static void RunTimerHandler(string name)
        {
            using (var timer = new System.Timers.Timer(1000))
                typeof(SolroRa.ThisAddIn).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(AddIn, new object[] { timer, null });
        }

        // Serves update package {version} with the given zip bytes.
        private static void Serve(string version, byte[] zip)
        {
            string name = "office_update_" + version + ".zip";
            File.WriteAllBytes(Path.Combine(UpdateDir, name), zip);
            string md5 = string.Concat(MD5.Create().ComputeHash(zip).Select(b => b.ToString("x2")));
            File.WriteAllText(Path.Combine(UpdateDir, "index.txt"), version + ":" + name + ":" + md5 + "\n");
        }

        private static byte[] Zip(string entry, string text)
        {
            string dir = TestDir.New(), zip = Path.Combine(TestDir.New(), "p.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, entry)));
            File.WriteAllText(Path.Combine(dir, entry), text);
            SolroRa.Utils.ZipUtils.CompressMulti(new System.Collections.Generic.List<string> { dir }, zip, false, "");
            return File.ReadAllBytes(zip);
        }

        private static string RecordedVersion()
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(AddinHost.AppData, "DsProduct_Office.xml"));
            return doc.DocumentElement.GetAttribute("UpdateVersion");
        }

        // Runs the add-in update timer against package {version}: the add-in file and the recorded version after it.
        private static string[] UpdateTo(string version, byte[] zip)
        {
            Directory.CreateDirectory(AddinDir);
            File.WriteAllText(Path.Combine(AddinDir, "readme.txt"), "old");
            string settings = File.ReadAllText(Path.Combine(AddinHost.AppData, "DsProduct_Office.xml"));
            try
            {
                Serve(version, zip);
                RunTimerHandler("Elapsed");
                return new[] { File.ReadAllText(Path.Combine(AddinDir, "readme.txt")), RecordedVersion() };
            }
            finally
            {
                File.WriteAllText(Path.Combine(AddinHost.AppData, "DsProduct_Office.xml"), settings);
                Serve("1.0", Zip("readme.txt", "1.0"));
            }
        }

        [Fact]
        public void AutomaticUpdate_UnpacksANewerPackageIntoTheAddinFolder_AndRecordsItsVersion()
        {
            Assert.Equal(new[] { "new", "1.1" }, UpdateTo("1.1", Zip("readme.txt", "new")));
        }

        [Fact]
        public void AutomaticUpdate_DoesNothing_ForTheInstalledVersion()
        {
            Assert.Equal(new[] { "old", "1.0" }, UpdateTo("1.0", Zip("readme.txt", "new")));
        }

        [Fact]
        public void AutomaticUpdate_LeavesTheOldFiles_WhenThePackageIsBroken()
        {
            Assert.Equal(new[] { "old", "1.0" }, UpdateTo("1.2", Encoding.UTF8.GetBytes("not a zip")));
        }
    }
}
