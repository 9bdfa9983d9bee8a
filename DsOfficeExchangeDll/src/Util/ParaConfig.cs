using System;
using System.Collections;
using System.IO;

namespace DsOfficeExchangeDll.com.evredor.Util
{
    /// <summary>
    /// 参数配置
    /// </summary>
    public class ParaConfig
    {
        /// <summary>DLL版本，须与服务器许可信息的版本一致</summary>
        public static string Version = "1.0";

        /// <summary>验证过程日志</summary>
        public static ArrayList LogList = new ArrayList();

        /// <summary>产品配置文件目录</summary>
        public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RenbeToProduct1.0");

        /// <summary>本地许可文件</summary>
        public static string LocalLicenseFile = "DsLicense.txt";

        /// <summary>产品配置文件</summary>
        public static string OfficeXml = "DsProduct_Office.xml";

        /// <summary>离线使用的总次数</summary>
        public static int OfflineCount = 30;

        /// <summary>网络请求超时（毫秒）</summary>
        public static int TimeOut = 10000;

        /// <summary>本地资源库连接字符串</summary>
        public static string DbPath = "Data Source=" + Path.Combine(FilePath, "DsOffice.db");

        /// <summary>产品类型</summary>
        public static string ProductType = "office";
    }
}
