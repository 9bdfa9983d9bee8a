using System;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public class DownLoadFileMessage : Form
    {
        public static bool Is_Show;

        public DownLoadFileMessage(string text = "资源文件下载失败，请稍后重试！")
        {
            Label label1 = new Label { Text = text, Location = new System.Drawing.Point(15, 15), Size = new System.Drawing.Size(300, 40) };
            Button ok = new Button { Text = "确定", Location = new System.Drawing.Point(240, 60), Size = new System.Drawing.Size(75, 25) };
            ok.Click += (s, e) => Close();
            Controls.Add(label1);
            Controls.Add(ok);
            AcceptButton = ok;
            ClientSize = new System.Drawing.Size(330, 95);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "提示";
        }

        protected override void OnShown(EventArgs e) { Is_Show = true; base.OnShown(e); }
        protected override void OnFormClosed(FormClosedEventArgs e) { Is_Show = false; base.OnFormClosed(e); }
    }
}
