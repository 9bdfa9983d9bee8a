using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using SolroRa.Views;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class StartTests
    {
        [Fact]
        public void AddinStartsInWord_ShowsItsRibbon_AndIsListedInComAddIns()
        {
            var app = AddinHost.Word;
            var addin = AddinHost.AddIn;
            Assert.Equal((int)OwnerType.word, addin.Owner);
            Assert.NotNull(addin.config);
            Assert.NotNull(addin.dataInterface);

            var tab = SolroRa.Globals.Ribbons.RibbonMain.Tabs.Single(t => t.Label == "学科Office工具");
            var groups = tab.Groups.Select(g => g.Label).ToList();
            Assert.Contains("切换学科", groups);
            Assert.Contains("云教学工具", groups);
            Assert.Contains("用户登录", groups);

            object index = 1;
            var comAddIn = app.COMAddIns.Item(ref index);
            Assert.Equal("SolroRa", comAddIn.Description);
            Assert.True(comAddIn.Connect);
            Assert.IsType<SolroRa.Utillity.AddInUtilities>(comAddIn.Object);
        }
    

        [Fact]
        public void MissingProductSettings_ShowTheRegistryError_AndBuildNoRibbon()
        {
            var app = AddinHost.Word;
            string shown = null;
            var timer = new Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                    if (f is DsMessageBox) { shown = string.Join(" ", ((DsMessageBox)f).Messtr.ToArray()); f.Close(); }
            };
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\RenbeTo", true))
            {
                string material = (string)key.GetValue("materialpath");
                key.DeleteValue("materialpath");
                timer.Start();
                try
                {
                    Assert.Empty(new SolroRa.RibbonMain().Tabs);
                }
                finally
                {
                    timer.Stop();
                    key.SetValue("materialpath", material);
                }
            }
            Assert.Contains("读取注册表信息错误", shown);
        }

        [Fact]
        public void ServiceAddressWithAPathAndATrailingSlash_KeepsItsPath()
        {
            var app = AddinHost.Word;
            string file = System.IO.Path.Combine(AddinHost.AppData, "DsProductReference.xml");
            string saved = System.IO.File.ReadAllText(file);
            try
            {
                var x = System.Xml.Linq.XDocument.Parse(saved);
                string addr = x.Root.Attribute("AddressIp").Value;
                x.Root.SetAttributeValue("AddressIp", "http://" + addr + "/cloud/");
                x.Root.SetAttributeValue("LoginIp", "http://" + addr + "/cloud/");
                x.Save(file);
                SolroRa.Globals.Ribbons.RibbonMain.GetXmlLoginMsg();
                Assert.Equal(addr + "/cloud", SolroRa.ThisAddIn.GlobalIP);
                Assert.Equal(addr + "/cloud", SolroRa.ThisAddIn._login_ip);
            }
            finally
            {
                System.IO.File.WriteAllText(file, saved);
                SolroRa.Globals.Ribbons.RibbonMain.GetXmlLoginMsg();
            }
        }
    }
}
