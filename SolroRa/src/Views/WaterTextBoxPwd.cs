/*
 * A TextBox that, after normal message handling, draws watermark text when it is empty and
 * unfocused, and redraws a one-pixel border over the whole window. Mouse moves and left
 * double-clicks are dropped before the base handler sees them. Setting the border colour,
 * watermark text or watermark colour invalidates the control, and the WM_PAINT that follows runs
 * both drawings.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace SolroRa.Views
{
    /// <summary>
    ///  带水印的密码框
    /// <para>2015-1-9</para>
    /// </summary>
    [ToolboxBitmapAttribute(typeof(TextBox))]
    public class WaterTextBoxPwd : System.Windows.Forms.TextBox
    {
        #region 水印

        /// <summary>
        /// GetWindowDC covers the whole window, including the non-client frame, so drawing at 0,0
        /// reaches the outer edge. Each DC obtained this way is released with ReleaseDC.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        private const int WM_SETFOCUS = 0x0007;
        private const int WM_LBUTTONDOWN = 0x0201;
        private const int WM_LBUTTONUP = 0x0202;
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        private const int WM_RBUTTONUP = 0x0205;
        private const int WM_RBUTTONDBLCLK = 0x0206;
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_KEYUP = 0x0101;

        private System.Drawing.Color _BorderColor = System.Drawing.Color.FromArgb(0XA0, 0XA0, 0XA0);

        /// <summary>
        /// The attribute matches the field's initial value, so the designer does not serialize the
        /// default colour.
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Color), "#A0A0A0")]
        [Category("外观")]
        [Description("获得或设置控件的边框颜色")]
        public System.Drawing.Color BorderColor
        {
            get { return _BorderColor; }
            set
            {
                _BorderColor = value;
                this.Invalidate();//重绘
            }
        }

        private string _WaterText;
        [Description("水印文字"), Category("Skin")]
        public string WaterText
        {
            get { return _WaterText; }
            set
            {
                _WaterText = value;//设置属性后自动重绘
                this.Invalidate();
            }
        }

        private System.Drawing.Color _WaterColor;
        [Description("水印的颜色"), Category("Skin")]
        public System.Drawing.Color WaterColor
        {
            get { return _WaterColor; }
            set
            {
                _WaterColor = value; //设置属性后自动重绘
                this.Invalidate();
            }
        }




        private void DrawWaterText(ref Message ptr)
        {
            using (Graphics g = CreateGraphics())//创建GDI+画板
            {
                //控件中没有文本且水印文本不为空，这才绘制水印文字
                if (this.Text.Length == 0 && !string.IsNullOrEmpty(_WaterText) && !Focused)
                {
                    // EndEllipsis cuts watermark text that is too wide for the client area and
                    // ends it with an ellipsis, while VerticalCenter places the single line in the
                    // middle.
                    TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                    }
                    // A new font is built and disposed on each paint that draws the watermark.
                    using (Font font = new Font("宋体", 8.5f))
                    {
                        TextRenderer.DrawText(g, _WaterText, font, this.ClientRectangle, _WaterColor, flags);//绘制文本
                    }
                }
            }
        }

        protected override void WndProc(ref Message m)
        {
            //鼠标移动时不做处理(WM_MOUSEMOVE)
            if (m.Msg == 0x0200)
            {
                return;
            }
            //当双击时不做处理(体验不好)
            if (m.Msg == WM_LBUTTONDBLCLK)
            {
                return;
            }
            // Base handling runs first so the system's own painting is finished before the
            // watermark and border are drawn over it.
            base.WndProc(ref m);//继续执行系统消息处理机制
            if (m.Msg == 15)//WM_PAINT消息
            {
                DrawWaterText(ref m);
            }
            if (m.Msg == 15 || m.Msg == 307) //WM_PAINT消息或WM_CTLCOLOREDIT消息
            {
                IntPtr dc = GetWindowDC(m.HWnd);
                // If no window DC is available, the message keeps the base result and no border is
                // drawn.
                if (dc.ToInt32() == 0)
                {
                    return;
                }
                if (this.BorderStyle == BorderStyle.FixedSingle)//设置系统自带边框样式为单一实线
                {
                    Pen p = new Pen(_BorderColor, 1);
                    Graphics g = Graphics.FromHdc(dc);
                    g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    // DrawRectangle covers width+1 pixels, so for a 120x22 control it spans 0..119
                    // and 0..21, the last pixel column and row of the window.
                    g.DrawRectangle(p, 0, 0, this.Width - 1, this.Height - 1);//画边框
                    g.Dispose();
                    p.Dispose();
                }

                // This replaces whatever result the base handler returned for these messages with
                // zero.
                m.Result = IntPtr.Zero;
                ReleaseDC(m.HWnd, dc);
            }
        }
        #endregion
    }

}
