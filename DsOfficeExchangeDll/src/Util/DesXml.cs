using System;
using System.IO;
using System.Text;
using System.Xml;

namespace DsOfficeExchangeDll.com.evredor.Util
{
    /// <summary>
    /// 解密后的许可信息：root 与 root/item[@keyn]
    /// </summary>
    public class DesXml
    {
        public string Keyn;
        public bool Licenseflag;
        public string Errstr = "";
        public string Dt = "";

        /// <summary>
        /// 产品证书：keyn 与到期日 dt，过期则不通过
        /// </summary>
        public DesXml(XmlNode item)
        {
            Keyn = Attr(item, "keyn");
            Dt = Attr(item, "dt");
            DateTime end;
            if (!DateTime.TryParse(Dt, out end))
            {
                Errstr = "证书到期日无效！";
            }
            else if (end.Date < DateTime.Now.Date)
            {
                Errstr = "证书已过期！";
            }
            Licenseflag = Errstr == "";
        }

        /// <summary>
        /// 检查许可文件基本信息
        /// </summary>
        public static bool CheckBaseInfo(XmlNode root, out string errstr)
        {
            errstr = "";
            if (root == null || root.SelectNodes("item").Count == 0)
            {
                errstr = "许可文件内容无效！";
            }
            return errstr == "";
        }

        /// <summary>
        /// 在本地许可文件头上记录验证时间
        /// </summary>
        public static void UpdateLastTime(string time)
        {
            string fileName = ParaConfig.FilePath + "\\" + ParaConfig.LocalLicenseFile;
            string mark = "注册码如下，请不要进行修改";
            string str = File.ReadAllText(fileName, Encoding.UTF8);
            int i = str.IndexOf(mark, StringComparison.Ordinal);
            File.WriteAllText(fileName, "上次验证时间：" + time + "\r\n" + str.Substring(str.LastIndexOf('\n', Math.Max(i - 1, 0)) + 1), Encoding.UTF8);
        }

        private static string Attr(XmlNode node, string name)
        {
            return node.Attributes == null || node.Attributes[name] == null ? "" : node.Attributes[name].Value;
        }
    }
}
