using System.Collections;
using System.IO;
using System.Linq;
using System.Xml;
using DsOfficeExchangeDll.com.evredor.Action;
using DsOfficeExchangeDll.com.evredor.Bean;
using DsOfficeExchangeDll.com.evredor.Util;
using Newtonsoft.Json.Linq;
using Xunit;

namespace EduOffice.Tests.Exchange
{
    public class CheckLicenseTests
    {
        private readonly string _dir = TestDir.New();

        public CheckLicenseTests()
        {
            ParaConfig.FilePath = _dir;
            File.WriteAllText(Path.Combine(_dir, "DsProduct_Office.xml"),
                "<DsProduct><product id='K1' offlineCount='2'/><product id='K2' offlineCount='0'/>" +
                "<product id='K3' offlineCount='-1'/><product id='K4' offlineCount='5'/></DsProduct>");
        }

        private static ArrayList Products()
        {
            return new ArrayList
            {
                new ProductBean { KeyN = "K1" }, new ProductBean { KeyN = "K2" },
                new ProductBean { KeyN = "K3" }, new ProductBean { KeyN = "K4", CloudVersion = "true" }
            };
        }

        private string Count(string key)
        {
            var doc = new XmlDocument();
            doc.Load(Path.Combine(_dir, "DsProduct_Office.xml"));
            return doc.SelectSingleNode("DsProduct/product[@id='" + key + "']").Attributes["offlineCount"].Value;
        }

        [Fact]
        public void RefusedReply_FallsToOfflineCounter()
        {
            var reply = JObject.Parse("{\"is_success\":\"0\",\"version\":\"1.0\",\"message\":\"未注册\"}");
            var list = CheckLicense.Check(Products(), reply).Cast<ProductBean>().ToList();

            Assert.All(list, p => Assert.StartsWith("网络验证失败：未注册", p.ErrorMessage));
            Assert.Contains("本地许可文件不存在！", list[0].ErrorMessage);
            Assert.Equal(new[] { 1, 0, 1, 0 }, list.Select(p => p.CheckResult));
            Assert.Equal(3, list[0].CheckType);
            Assert.Equal(1, list[0].OfflineCount);
            Assert.Contains("离线使用次数为0次！", list[1].ErrorMessage);
            Assert.Equal(ParaConfig.OfflineCount - 1, list[2].OfflineCount);
            Assert.Equal(new[] { "1", "0", (ParaConfig.OfflineCount - 1).ToString(), "5" }, new[] { "K1", "K2", "K3", "K4" }.Select(Count));
        }

        [Fact]
        public void ReplyOfAnotherVersion_IsRefusedOnline()
        {
            var reply = JObject.Parse("{\"is_success\":\"1\",\"version\":\"0.9\",\"message\":\"\",\"itembeanMap\":{\"K1\":{\"is_success\":1,\"is_anonymous\":\"0\",\"message\":\"\"}}}");
            var p = (ProductBean)CheckLicense.Check(Products(), reply)[0];

            Assert.StartsWith("DLL与许可文件版本不匹配！", p.ErrorMessage);
            Assert.Equal(3, p.CheckType);
        }

        [Fact]
        public void NullReply_LicenceFileWithoutKey_IsRefused()
        {
            File.WriteAllText(Path.Combine(_dir, ParaConfig.LocalLicenseFile), "注册码如下，请不要进行修改\r\nQUJDREVGR0g=,x");
            var list = CheckLicense.Check(Products(), null).Cast<ProductBean>().ToList();

            Assert.All(list, p => Assert.Equal(0, p.CheckResult));
            Assert.All(list, p => Assert.Contains("本地验证程序异常！", p.ErrorMessage));
            Assert.Equal("2", Count("K1"));
        }

        [Fact]
        public void ResetOfflineCount_RestoresFullCount()
        {
            CheckLicense.ResetOfflineCount("K2");
            Assert.Equal("-1", Count("K2"));
        }
    }
}
