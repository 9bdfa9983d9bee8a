using System.Linq;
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
    }
}
