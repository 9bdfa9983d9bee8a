/*
 * Draws a custom border over a standard combo box each time it repaints, using a colour and line
 * style settable in code or the designer; changing either forces a repaint so the new border
 * shows.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace SolroRa.Views
{
    public class ComboBoxWithBorder : ComboBox
    {
        private Color _borderColor = SystemColors.ControlDark;
        private ButtonBorderStyle _borderStyle = ButtonBorderStyle.Solid;
        /// <summary>
        /// 0xF is the Win32 WM_PAINT message.
        /// </summary>
        private static int WM_PAINT = 0xF;

        protected override void WndProc(ref Message m)
        {
            // The base control paints first and the border is drawn after it, so the border sits
            // on top instead of being painted over.
            base.WndProc(ref m);
            if (m.Msg == WM_PAINT)
            {
                // Covers the whole control from (0,0) to Width×Height; the Graphics is created on
                // every paint and disposed right after drawing.
                Graphics g = Graphics.FromHwnd(Handle);
                Rectangle rect = new Rectangle(0, 0, Width, Height);
                ControlPaint.DrawBorder(g, rect, _borderColor, _borderStyle);
                g.Dispose();
            }
        }

        [Category("Appearance")]

        public Color BorderColor
        {
            get
            {
                return _borderColor;
            }
            set
            {
                _borderColor = value;
                // Invalidate queues a repaint, which arrives as WM_PAINT and redraws the border
                // with the new value.
                Invalidate();
            }
        }

        [Category("Appearance")]

        public ButtonBorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                _borderStyle = value;
                Invalidate();
            }
        }
    }
}
