using System.Windows.Forms;

namespace AlvaVo.Views
{
    //创建继承自RichTextBox的对象
    public class PoorBox : RichTextBox
    {
        //定义双击此控件时发送的消息
        private const int DBCLCIK = 0x0203;
        //定义鼠标获得焦点时的消息
        private const int GETFOCUS = 0x0007;

        //重载WinProc方法
        protected override void WndProc(ref Message msg)
        {
            //如果是双击控件和鼠标获得焦点消息
            if (msg.Msg == DBCLCIK || msg.Msg == GETFOCUS)
                //不进行相应操作
                return;

            //截取其他消息，进行重载消息
            base.WndProc(ref msg);
        }
    }
}
