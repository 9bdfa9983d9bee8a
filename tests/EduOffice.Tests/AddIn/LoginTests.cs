using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Office.Tools.Ribbon;
using SolroRa;
using SolroRa.Interface;
using SolroRa.Views;
using Xunit;

namespace EduOffice.Tests.AddIn
{
    public class LoginTests
    {
        internal static T Get<T>(object o, string field)
        {
            return (T)o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(o);
        }

        // Runs act on the first shown dialog of type T once the calling code's modal loop shows it.
        internal static Timer OnDialog<T>(Action<T> act) where T : Form
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                T f = Application.OpenForms.OfType<T>().LastOrDefault(x => x.Visible);
                if (f == null) return;
                timer.Dispose();
                act(f);
            };
            timer.Start();
            return timer;
        }

        internal static void Click(string handler, object sender)
        {
            typeof(RibbonMain).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance)
                .Invoke(Globals.Ribbons.RibbonMain, new[] { sender, null });
        }

        internal static RibbonSplitButton LoginButton { get { return (RibbonSplitButton)RibbonMain.loginTBtnList[0]; } }

        // Signs in through the ribbon's login button and the dialog, as a user does; returns the dialog's message.
        internal static string LogIn(string user, string pwd)
        {
            var app = AddinHost.Word;
            string message = null;
            OnDialog<CloudLoginForm>(f =>
            {
                Get<TextBox>(f, "textBoxName").Text = user;
                Get<TextBox>(f, "textBoxPwd").Text = pwd;
                Timer box = OnDialog<Form>(b => b.Close()); // a refusal's message box
                Get<Button>(f, "btnLogin").PerformClick();
                box.Dispose();
                message = Get<Label>(f, "labelMsg").Text;
                if (f.Visible) f.Close();
            });
            Click("loginBtnStatic_Click", LoginButton);
            return message;
        }

        internal static void LogOut()
        {
            OnDialog<LoginMessageBoxButtons>(f => Get<Button>(f, "btnOk").PerformClick());
            Click("loginBtnStatic_Click", LoginButton);
        }

        static RibbonControl Control(string label)
        {
            return RibbonMain.loginChangeStateBtnList.Cast<RibbonControl>().First(c => c.Label == label);
        }

        [Fact]
        public void LogIn_FillsSubjectsAndEnablesLicensedModules_LogOut_ResetsTheRibbon()
        {
            Assert.Equal("", LogIn("teacher", "teacher123"));
            try
            {
                Assert.Equal(new[] { "初中数学", "高中物理" }, RibbonMain.switchBtn.Items.Select(i => i.Label));
                Assert.Equal(RibbonMain.switchBtn.Items[0].Label, RibbonMain.switchBtn.Label);
                Assert.Equal("张老师", LoginButton.Label);
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(ThisAddIn.SaveFilePath, "teacher.jpg"))); // the avatar
                Assert.True(Control("资源库").Enabled);
                Assert.Equal("退出", LoginButton.Items[0].Label);
            }
            finally
            {
                LogOut();
            }
            Assert.Null(GetWebMessage.Cookiemsg);
            Assert.Equal("用户登录", LoginButton.Label);
            Assert.Equal("登录", LoginButton.Items[0].Label);
            Assert.False(Control("资源库").Enabled);
            Assert.Equal(0, AddinHost.AddIn.CustomTaskPanes.Count);
        }
    
        [Fact]
        public void UserWithoutModules_GetsTheButtonsDisabled()
        {
            LogIn("guest", "guest123");
            try
            {
                Assert.Equal("李同学", LoginButton.Label);
                Assert.False(Control("资源库").Enabled);
                Assert.False(Control("上传").Enabled);
            }
            finally
            {
                LogOut();
            }
        }

        [Theory]
        [InlineData("teacher", "wrong", "用户名或密码错误")]
        [InlineData(" ", "teacher123", "请输入用户名！")]
        public void RefusedSignIn_ShowsTheFormsMessage_AndLeavesTheRibbonSignedOut(string user, string pwd, string message)
        {
            Assert.Equal(message, LogIn(user, pwd));
            Assert.Null(GetWebMessage.Cookiemsg);
            Assert.Equal("用户登录", LoginButton.Label);
        }
    }
}
