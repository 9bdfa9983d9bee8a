using System;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public partial class SetProxyIpForm : Form
    {
        /// <summary>True after closing when saving the settings failed.</summary>
        public bool proxyFlag;

        public SetProxyIpForm()
        {
            InitializeComponent();
            checkBox1.Checked = string.Equals(ThisAddIn._is_proxy, "true", StringComparison.OrdinalIgnoreCase);
            textBoxIp.Text = ThisAddIn._proxy_ip;
            textBoxPort.Text = ThisAddIn._proxy_port;
            checkBox1_CheckedChanged(null, null);
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            textBoxIp.Enabled = textBoxPort.Enabled = checkBox1.Checked;
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string ip = textBoxIp.Text.Trim(), port = textBoxPort.Text.Trim();
            if (checkBox1.Checked)
            {
                int p;
                if (!Regex.IsMatch(ip, @"^((25[0-5]|2[0-4]\d|1?\d?\d)\.){3}(25[0-5]|2[0-4]\d|1?\d?\d)$"))
                {
                    MessageBox.Show("请输入正确的代理服务器IP地址！", "提示");
                    return;
                }
                if (!int.TryParse(port, out p) || p < 1 || p > 65535)
                {
                    MessageBox.Show("请输入正确的代理服务器端口（1-65535）！", "提示");
                    return;
                }
            }
            string flag = checkBox1.Checked ? "true" : "false";
            proxyFlag = SolroRa.Interfaces.GetXmlMessage.ChangeXmlProxy(ip, port, flag) != 0;
            if (!proxyFlag)
            {
                ThisAddIn._proxy_ip = ip;
                ThisAddIn._proxy_port = port;
                ThisAddIn._is_proxy = flag;
            }
            Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            proxyFlag = false;
            Close();
        }
    }
}
