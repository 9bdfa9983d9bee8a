using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Office.Tools.Ribbon;
using SolroRa;
using SolroRa.SqlLiteUtil;
using SolroRa.Views;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class MediaEditTests
    {
        static void SetProxy(bool on, string ip, string port)
        {
            LoginTests.OnDialog<SetProxyIpForm>(f =>
            {
                LoginTests.Get<CheckBox>(f, "checkBox1").Checked = on;
                LoginTests.Get<TextBox>(f, "textBoxIp").Text = ip;
                LoginTests.Get<TextBox>(f, "textBoxPort").Text = port;
                LoginTests.Get<Button>(f, "btnOk").PerformClick();
            });
            LoginTests.Click("setProxyIPBtn_Click", null);
        }

        [Fact]
        public void ProxySettings_AreSavedToTheSettingsFile_AndTheNextDownloadGoesThroughTheProxy()
        {
            var app = AddinHost.Word;
            var proxy = new TcpListener(IPAddress.Loopback, 0);
            proxy.Start();
            string port = ((IPEndPoint)proxy.LocalEndpoint).Port.ToString(), download = ThisAddIn.GlobalDownLoadIP;
            try
            {
                SetProxy(true, "127.0.0.1", port);
                var xml = new XmlDocument();
                xml.Load(Path.Combine(AddinHost.AppData, "DsProductReference.xml"));
                Assert.Equal("true", xml.DocumentElement.GetAttribute("IsProxy"));
                Assert.Equal(port, xml.DocumentElement.GetAttribute("ProxyPort"));
                ThisAddIn._is_proxy = "";
                Globals.Ribbons.RibbonMain.GetXmlLoginMsg(); // as at the next start
                Assert.Equal("true", ThisAddIn._is_proxy);

                Task<string> request = Task.Run(() =>
                {
                    using (TcpClient c = proxy.AcceptTcpClient())
                        return new StreamReader(c.GetStream()).ReadLine();
                });
                // loopback requests never use a proxy: the download address names a host of the reserved .test
                // domain, which nothing resolves; the request reaches only the proxy stand-in on 127.0.0.1
                ThisAddIn.GlobalDownLoadIP = "http://cloud.test/";
                AddinHost.AddIn.dataInterface.GetResourceUrl("ab" + Guid.NewGuid().ToString("N"));
                Assert.True(request.Wait(10000));
                Assert.StartsWith("GET http://cloud.test/", request.Result);
                Assert.Contains("/down/Thumbs/ab/", request.Result);
            }
            finally
            {
                ThisAddIn.GlobalDownLoadIP = download;
                SetProxy(false, "", "");
                proxy.Stop();
            }
            Assert.Equal("false", ThisAddIn._is_proxy);
        }

        [Fact]
        public void OfflineResources_SwitchTheGalleryToTheCachedProducts_AndBack()
        {
            var app = AddinHost.Word;
            var box = (RibbonCheckBox)RibbonMain.xkBtnTemp[0];
            box.Checked = true;
            LoginTests.Click("xkBtn_Click", box);
            Assert.True(RibbonMain.isCacheFlag);
            Assert.NotNull(DSSqlLiteHelper.structureDataTable);
            Assert.Equal(new[] { "初中数学", "高中物理" }, RibbonMain.switchBtn.Items.Select(i => i.Label));
            Assert.Equal("初中数学", RibbonMain.switchBtn.Label);
            Assert.Contains("1.1 正数和负数", RibbonMain.loginChangeXKGJStateBtnList.Cast<RibbonControl>().Select(b => b.Label));

            box.Checked = false;
            LoginTests.Click("xkBtn_Click", box);
            Assert.False(RibbonMain.isCacheFlag);
            Assert.False(box.Checked);
            Assert.Equal("学科名称", RibbonMain.switchBtn.Label);
        }

        [Fact]
        public void MediaPlayback_TogglesTheDocumentsFormsDesignMode()
        {
            var doc = AddinHost.Word.ActiveDocument;
            var box = (RibbonCheckBox)ThisAddIn.bfCheckList[0];
            box.Checked = false;
            LoginTests.Click("presBtn_Click", box);
            Assert.True(doc.FormsDesign);
            box.Checked = true;
            LoginTests.Click("presBtn_Click", box);
            Assert.False(doc.FormsDesign);
        }
    }
}
