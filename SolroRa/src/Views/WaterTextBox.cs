/*
 * A TextBox subclass that draws a hint string over an empty, unfocused box and, when BorderStyle
 * is FixedSingle, redraws the one-pixel frame in a configurable color. Both overlays are drawn in
 * WndProc after the native control has handled the paint message, so they sit on top of what it
 * drew. Setting any of the three properties invalidates the control, so the next paint uses the
 * new value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace SolroRa.Views
{
    /// <summary>
    /// 代码中实现了水印功能和边框功能。
    /// </summary>
    [ToolboxBitmap(typeof(TextBox))]
    public class WaterTextBox : TextBox
    {
        private string _waterText;
        private Color _waterColor;
        [DllImport("user32.dll")]
        private static extern IntPtr GetWindowDC(IntPtr hWnd);
        [DllImport("user32.dll")]
        private static extern int ReleaseDC(IntPtr hWnd,IntPtr hDC);
        private const Int32 WM_SETFOCUS = 0x0007;
        private const Int32 WM_LBUTTONDOWN = 0x0201;
        private const Int32 WM_LBUTTONUP = 0x0202;
        private const Int32 WM_LBUTTONDBLCLK = 0x0203;
        private const Int32 WM_RBUTTONDOWN = 0x0204;
        private const Int32 WM_RBUTTONUP = 0x0205;
        private const Int32 WM_RBUTTONDBLCLK = 0x0206;
        private const Int32 WM_KEYDOWN = 0x100;
        private const Int32 WM_KEYUP = 0x101;
        private Color _BorderColor = Color.FromArgb(160, 160, 160);

        [Description("水印文字"), Category("Skin")]
        public string WaterText
        {
            get { return this._waterText; }
            // Invalidate queues a repaint so the new hint shows without waiting for another cause
            // to redraw.
            set { this._waterText = value; this.Invalidate(); }
        }
        [Description("水印的颜色"), Category("Skin")]
        public Color WaterColor
        {
            get { return this._waterColor; }
            set { this._waterColor = value; this.Invalidate(); }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPaint(ref Message ptr)
        {
            using (var graphics = Graphics.FromHwnd(this.Handle))
            {
                // The hint needs an empty Text, a non-empty hint and no focus; once the box gains
                // focus, the next native repaint no longer adds the overlay.
                if ((this.Text.Length == 0) && !string.IsNullOrEmpty(this._waterText) && (!this.Focused))
                {
                    TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter;
                    if (this.RightToLeft == RightToLeft.Yes)
                    {
                        // In right-to-left layout the hint is right-aligned, keeping the ellipsis
                        // and vertical centering.
                        flags |= TextFormatFlags.Right | TextFormatFlags.RightToLeft;
                    }
                    using (Font font = new Font("宋体", 8.5F))
                    {
                        TextRenderer.DrawText(graphics, this._waterText, font, this.ClientRectangle, this._waterColor, flags);
                    }
                }
            }
        }

        [Description("获得或设置控件的边框颜色"),
        Category("外观"),
        DefaultValue(typeof(Color), "#A0A0A0")]
        public Color BorderColor
        {
            get
            {
                return _BorderColor;
            }
            set
            {
                _BorderColor = value;
                Invalidate();
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void WndProc(ref Message m)
        {
            // The base call runs first so the native painting finishes before the overlays are
            // drawn; reversing the order would let the native painting cover them.
            base.WndProc(ref m);
            if (m.Msg == (int)0xf)
            {
                OnPaint(ref m);
            }
            if ((m.Msg == 0xf || m.Msg == 0x133) && Environment.OSVersion.Platform == PlatformID.Win32NT)//WM_PAINT || WM_CTLCOLOREDIT (user32 only on Windows)
            {
                // A window DC includes the non-client area, where the frame lies.
                IntPtr hDC = GetWindowDC(m.HWnd);
                Int32 intHDC = hDC.ToInt32();
                // A zero handle means no DC was obtained, so drawing and release are both skipped.
                if (intHDC == 0) { return; }

                if (BorderStyle == BorderStyle.FixedSingle)
                {
                    using (Pen pen = new Pen(this._BorderColor, 1))
                    {
                        using (Graphics g = Graphics.FromHdc(hDC))
                        {
                            g.SmoothingMode = SmoothingMode.AntiAlias;
                            // Width - 1 and Height - 1 keep the one-pixel pen inside the window:
                            // at width 100 the right edge lands on x = 99.
                            g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
                        }
                    }
                }
                m.Result = IntPtr.Zero;
                // Every DC obtained from GetWindowDC above is released here once drawing ends.
                ReleaseDC(m.HWnd, hDC);
            }
        }
    }
}
