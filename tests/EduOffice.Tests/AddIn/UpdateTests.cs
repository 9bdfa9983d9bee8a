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

        private static string Settings(string name) { return Path.Combine(AddIn.AddinInfo.AppDataPath, name); }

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
            File.WriteAllText(Path.Combine(UpdateDir, "index.txt"), version + ":" + name + ":" + Md5(zip) + "\n");
        }

        private static byte[] Zip(string entry, string text)
        {
            string dir = TestDir.New(), zip = Path.Combine(TestDir.New(), "p.zip");
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, entry)));
            File.WriteAllText(Path.Combine(dir, entry), text);
            SolroRa.Utils.ZipUtils.CompressMulti(new System.Collections.Generic.List<string> { dir }, zip, false, "");
            return File.ReadAllBytes(zip);
        }

        private static string Md5(byte[] data) { return string.Concat(MD5.Create().ComputeHash(data).Select(b => b.ToString("x2"))); }

        // An attribute of the product settings file.
        private static string Product(string xpath, string name)
        {
            var doc = new XmlDocument();
            doc.Load(Settings("DsProduct_Office.xml"));
            return ((XmlElement)doc.SelectSingleNode(xpath)).GetAttribute(name);
        }

        // Runs the add-in update timer {checks} times against package {version} (the add-in file set to "old" before each):
        // the add-in file and the recorded version after it.
        private static string[] UpdateTo(string version, byte[] zip, int checks = 1)
        {
            Directory.CreateDirectory(AddinDir);
            string settings = File.ReadAllText(Settings("DsProduct_Office.xml")), installed = AddIn.AddinInfo.UpdateVersionCode;
            try
            {
                Serve(version, zip);
                for (int i = 0; i < checks; i++)
                {
                    File.WriteAllText(Path.Combine(AddinDir, "readme.txt"), "old");
                    RunTimerHandler("Elapsed");
                }
                return new[] { File.ReadAllText(Path.Combine(AddinDir, "readme.txt")), Product("/DsProduct", "UpdateVersion") };
            }
            finally
            {
                File.WriteAllText(Settings("DsProduct_Office.xml"), settings);
                AddIn.AddinInfo.UpdateVersionCode = installed;
                Serve("1.0", Zip("readme.txt", "1.0"));
            }
        }

        [Fact]
        public void AutomaticUpdate_UnpacksANewerPackageIntoTheAddinFolder_AndRecordsItsVersion()
        {
            Assert.Equal(new[] { "new", "1.1" }, UpdateTo("1.1", Zip("readme.txt", "new")));
        }

        [Fact]
        public void AutomaticUpdate_ASecondCheckAfterTheInstall_DoesNotInstallThePackageAgain()
        {
            Assert.Equal(new[] { "old", "1.1" }, UpdateTo("1.1", Zip("readme.txt", "new"), 2));
        }

        [Fact]
        public void AutomaticUpdate_RecordsItsVersion_WhenTheProductFileHasAnXmlDeclaration()
        {
            string product = Settings("DsProduct_Office.xml"), settings = File.ReadAllText(product);
            try
            {
                File.WriteAllText(product, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + settings);
                Assert.Equal(new[] { "new", "1.1" }, UpdateTo("1.1", Zip("readme.txt", "new")));
            }
            finally
            {
                File.WriteAllText(product, settings);
            }
        }

        [Fact]
        public void ProductInfo_IsRead_WhenTheProductFileHasAnXmlDeclaration()
        {
            string product = Settings("DsProduct_Office.xml"), settings = File.ReadAllText(product), err = "";
            var info = AddIn.AddinInfo;
            int count = info.ProductInfos.Count;
            try
            {
                File.WriteAllText(product, "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n" + settings);
                Assert.Equal(0, info.GetProductInfo(ref err));
                Assert.Equal(Product("/DsProduct", "UpdateVersion"), info.UpdateVersionCode);
                Assert.True(info.ProductInfos.Count > count);
            }
            finally
            {
                File.WriteAllText(product, settings);
                info.ProductInfos.RemoveRange(count, info.ProductInfos.Count - count);
            }
        }

        [Fact]
        public void AutomaticUpdate_DoesNothing_ForTheInstalledVersion()
        {
            Assert.Equal(new[] { "old", "1.0" }, UpdateTo("1.0", Zip("readme.txt", "new")));
        }

        [Fact]
        public void AutomaticUpdate_LeavesTheOldFiles_WhenThePackageIsBroken()
        {
            Assert.Equal(new[] { "old", "1.0" }, UpdateTo("1.2", Encoding.ASCII.GetBytes("PK\x05\x06" + new string('\0', 18)))); // a zip with no entries
        }

        // Runs the data update timer; the settings files it changes are put back afterwards.
        private static void DataUpdate(Action before, Action after)
        {
            string[] files = { "DsProduct_Office.xml", "DsStructureForOffice.xml" };
            string[] saved = files.Select(f => File.ReadAllText(Settings(f))).ToArray();
            try
            {
                before();
                RunTimerHandler("DataUpdateElapsed");
                after();
            }
            finally
            {
                for (int i = 0; i < files.Length; i++) File.WriteAllText(Settings(files[i]), saved[i]);
            }
        }

        [Fact]
        public void DataUpdate_InstallsNewerSchemeStructuresAndIcons_AndRecordsTheirTimestamp()
        {
            DataUpdate(() => { }, () =>
            {
                var structures = new XmlDocument();
                structures.Load(Settings("DsStructureForOffice.xml"));
                Assert.Equal("1.1 正数和负数", structures.SelectSingleNode("/StructData/root[@STRUCTURE_ID_CHAR='2101']/@STRUCTURE_NAME").Value);
                Assert.Equal("20260101000000", Product("/DsProduct/product[@scheme_id='S32']", "structurets"));
                Assert.True(File.Exists(Path.Combine(AddIn.AddinInfo.ResourcePath, "Office", "eduoffice", "S21", "2101.png")));
                Assert.Empty(Directory.GetFiles(AddinHost.AppData, "*.bak"));
            });
        }

        [Fact]
        public void DataUpdate_InstallsAStructureWhoseItemsHaveANullField()
        {
            string json = Path.Combine(TestServer.Data, "down", "OfficeJson", "eduoffice", "S21", "json.txt"), served = File.ReadAllText(json);
            try
            {
                DataUpdate(() => File.WriteAllText(json, served.Replace("\"LEVEL\"", "\"REMARK\": null, \"LEVEL\"").Replace("1.1 正数和负数", "1.1 正数与负数")), () =>
                {
                    var structures = new XmlDocument();
                    structures.Load(Settings("DsStructureForOffice.xml"));
                    Assert.Equal("1.1 正数与负数", structures.SelectSingleNode("/StructData/root[@STRUCTURE_ID_CHAR='2101']/@STRUCTURE_NAME").Value);
                });
            }
            finally
            {
                File.WriteAllText(json, served);
            }
        }

        [Fact]
        public void DataUpdate_RestoresTheCopiesAnInterruptedUpdateLeft()
        {
            string product = Settings("DsProduct_Office.xml");
            DataUpdate(() =>
            {
                File.WriteAllText(product + ".bak", File.ReadAllText(product).Replace("xkid=\"21\"", "xkid=\"99\""));
                File.WriteAllText(product, "<broken");
            }, () =>
            {
                Assert.Equal("99", Product("/DsProduct/product[@scheme_id='S21']", "xkid"));
                Assert.False(File.Exists(product + ".bak"));
            });
        }

        [Fact]
        public void ManualUpdate_OpensWhenTheCheckFindsANewerVersion_AndInstallsThePackageOnConfirm()
        {
            string office = Path.Combine(TestServer.Data, "renbeto", "update", "data", "office");
            string settings = File.ReadAllText(Settings("DsProduct_Office.xml")), index = File.ReadAllText(Path.Combine(office, "1.0", "index.txt"));
            byte[] zip = Zip(Path.Combine("AlvaVoX86", "manual.txt"), "1.2");
            File.WriteAllBytes(Path.Combine(office, "manual", "p.zip"), zip);
            File.WriteAllText(Path.Combine(office, "manual", "version.txt"), "office:1.0:1.2:p.zip:" + Md5(zip) + ":x");
            File.WriteAllText(Path.Combine(office, "1.0", "index.txt"), "office:1.0:1.2");
            using (var key = Microsoft.Win32.Registry.ClassesRoot.CreateSubKey(@"Word.Application\CurVer")) key.SetValue("", "Word.Application.16");
            try
            {
                AddIn.FirstTimeOfficeUpdate = true; // the form opens at the first check
                RunTimerHandler("Elapsed");
                var form = (SolroRa.Views.UpdateForm)WaitFor(() => System.Windows.Forms.Application.OpenForms.OfType<SolroRa.Views.UpdateForm>().FirstOrDefault());
                var confirm = form.Controls.Find("dsButton2", true)[0];
                Assert.Equal("发现新版本，是否要升级到最新版本V1.2？", WaitFor(() => confirm.Visible ? form.Controls.Find("label2", true)[0].Text : null));
                form.Invoke(new Action(() => ((System.Windows.Forms.Button)confirm).PerformClick()));
                WaitFor(() => AddIn.HasEduOfficeUpdate ? null : "done");
                form.Invoke(new Action(form.Close));
                Assert.Equal("1.2", File.ReadAllText(Path.Combine(AddinDir, "manual.txt")));
                Assert.Equal("1.2", Product("/DsProduct", "OfficeVersion"));
            }
            finally
            {
                File.WriteAllText(Settings("DsProduct_Office.xml"), settings);
                File.WriteAllText(Path.Combine(office, "1.0", "index.txt"), index);
            }
        }

        private static object WaitFor(Func<object> get)
        {
            for (int i = 0; i < 300; i++, System.Threading.Thread.Sleep(100))
            {
                object o = get();
                if (o != null) return o;
            }
            throw new TimeoutException();
        }
    }
}
