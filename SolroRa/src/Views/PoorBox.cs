/*
 * RichTextBox subclass whose WndProc drops two window messages before the default handling sees
 * them.
 */
using System.Windows.Forms;

namespace SolroRa.Views
{
    /// <summary>
    /// 试题绑定窗体的富文本框控件，继承于RichTextBox
    /// 阻止用户对控件进行双击操作处理事件，屏蔽了双击效果
    /// </summary>
    public class PoorBox : RichTextBox
    {
        /// <summary>
        /// 515 is WM_LBUTTONDBLCLK and 7 is WM_SETFOCUS, so left double-clicks and focus
        /// notifications never reach RichTextBox.
        /// </summary>
        private const int DBCLCIK = 515;
        private const int GETFOCUS = 7;
        protected override void WndProc(ref Message msg)
        {
            if (msg.Msg == DBCLCIK || msg.Msg == GETFOCUS)
            {
                return;
            }
            else
            {
                base.WndProc(ref msg);
            }
        }

    }
}
