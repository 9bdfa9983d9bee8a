using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using SolroRa.AlnoTro;
using SolroRa.Interface;
using SolroRa.Utillity;

namespace SolroRa.Views
{
    public partial class CloudLoginForm : Form
    {
        /// <summary>Cookie of the signed-in user (null when signed out).</summary>
        public static CookieMsg cookie;
        /// <summary>Login name of the last sign-in (names the cached avatar).</summary>
        public static string s_login_name = string.Empty;
        /// <summary>"succ" after a successful sign-in, "fail" after a refused one.</summary>
        public string loginReturn = string.Empty;
        /// <summary>Display name of the signed-in user.</summary>
        public string CurrentName = string.Empty;

        public CloudLoginForm()
        {
            InitializeComponent();
            try
            {
                Dictionary<string, string> user = SolroRa.Interfaces.GetXmlMessage.GetUser();
                string v;
                if (user.TryGetValue("LogInName", out v)) textBoxName.Text = v;
                if (user.TryGetValue("KeepPW", out v) && v == "1")
                {
                    checkBoxKeep.Checked = true;
                    if (user.TryGetValue("LoginPassWord", out v)) textBoxPwd.Text = v;
                }
            }
            catch (Exception ex)
            {
                InfoLog.write("读取登录信息出错：" + ex.Message, true);
            }
        }

        /// <summary>MAC address of the first working network card, as "00-1A-2B-3C-4D-5E" (empty if none).</summary>
        public static string GetMacAddressByNetworkInformation()
        {
            try
            {
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .Where(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6)
                    .OrderBy(n => n.OperationalStatus == OperationalStatus.Up ? 0 : 1)
                    .FirstOrDefault();
                if (nic == null) return string.Empty;
                return string.Join("-", nic.GetPhysicalAddress().GetAddressBytes().Select(b => b.ToString("X2")));
            }
            catch (Exception ex)
            {
                InfoLog.write("获取MAC地址出错：" + ex.Message, true);
                return string.Empty;
            }
        }

        /// <summary>Signs in with the name and token handed over by the web page (no dialog).</summary>
        public void LoginThreadFromWeb(string user_name, string auth_token)
        {
            string error = string.Empty;
            string url = RibbonMain.protocol + ThisAddIn.GlobalIP + "/evredor_yy/login/doLogin?random_num=292181&user="
                + Uri.EscapeDataString(user_name ?? "") + "&token=" + Uri.EscapeDataString(auth_token ?? "")
                + "&sys_type=2&user_mac=" + GetMacAddressByNetworkInformation();
            CookieMsg msg = GetWebMessage.GetCookieMessageForAddinUtil(url, ref error);
            if (!Accept(msg, user_name))
            {
                InfoLog.write("网页登录失败：" + (msg != null ? msg.info : error), true);
            }
        }

        internal void btnLogin_Click(object sender, EventArgs e)
        {
            string name = textBoxName.Text.Trim(), pwd = textBoxPwd.Text;
            labelMsg.Text = string.Empty;
            if (name.Length == 0)
            {
                labelMsg.Text = "请输入用户名！";
                textBoxName.Focus();
                return;
            }
            if (pwd.Length == 0)
            {
                labelMsg.Text = "请输入密码！";
                textBoxPwd.Focus();
                return;
            }
            btnLogin.Enabled = false;
            Cursor = Cursors.WaitCursor;
            try
            {
                string error = string.Empty;
                CookieMsg msg = GetWebMessage.GetCookieMessage(Uri.EscapeDataString(name), Uri.EscapeDataString(pwd), GetMacAddressByNetworkInformation(), ref error);
                if (Accept(msg, name))
                {
                    SolroRa.Interfaces.GetXmlMessage.ChangeXmlMsg(name, checkBoxKeep.Checked ? pwd : "", checkBoxKeep.Checked ? "1" : "0");
                    ThisAddIn._userMsg_name = name;
                    DialogResult = DialogResult.OK;
                    Close();
                    return;
                }
                labelMsg.Text = msg == null ? "无法连接服务器：" + error : (string.IsNullOrEmpty(msg.info) ? "用户名或密码错误！" : msg.info);
            }
            finally
            {
                btnLogin.Enabled = true;
                Cursor = Cursors.Default;
            }
        }

        /// <summary>Keeps the cookie of a successful sign-in and sets loginReturn.</summary>
        private bool Accept(CookieMsg msg, string name)
        {
            if (msg == null || string.Equals(msg.Success, "false", StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(msg.Person_id))
            {
                loginReturn = "fail";
                return false;
            }
            if (msg.UserCrmInfo == null) msg.UserCrmInfo = new CrmInfo();
            if (msg.UserCrmInfo.Products == null) msg.UserCrmInfo.Products = new List<CrmProduct>();
            cookie = msg;
            s_login_name = name;
            CurrentName = string.IsNullOrEmpty(msg.Person_name) ? name : msg.Person_name;
            loginReturn = "succ";
            InfoLog.write("登录成功：" + name, true);
            return true;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }
    }

    /// <summary>Sign-in dialog of the school-platform tabs (RibbonMain.LoginAndEdit.cs); Loginflag tells a successful sign-in.</summary>
    public class UserLogin : CloudLoginForm
    {
        public bool Loginflag
        {
            get { return string.Equals(loginReturn, "succ", StringComparison.OrdinalIgnoreCase); }
        }
    }
}
