using System.Linq;
using System.Net;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using SolroRa;
using SolroRa.Utillity;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class AutomationTests
    {
        [Fact]
        public void WebPage_SignsInWithItsToken_AndClosesTheActiveWindowsPanes()
        {
            object index = 1;
            var utilities = (AddInUtilities)AddinHost.Word.COMAddIns.Item(ref index).Object;
            // the web page signed in on the service and hands its token over
            string token = (string)JObject.Parse(new WebClient().DownloadString(
                "http://" + TestServer.Address + "/evredor_yy/login/doLogin?user=teacher&pwd=teacher123"))["token"];
            utilities.StartFromALIWeb("teacher", token);
            try
            {
                Assert.Equal("张老师", LoginTests.LoginButton.Label);
                Assert.Equal(new[] { "初中数学", "高中物理" }, RibbonMain.switchBtn.Items.Select(i => i.Label));
                AddinHost.AddIn.CustomTaskPanes.Add(new UserControl(), "资源库");
                utilities.ClosePane();
                Assert.Equal(0, AddinHost.AddIn.CustomTaskPanes.Count);
            }
            finally
            {
                LoginTests.LogOut();
            }
        }
    }
}
