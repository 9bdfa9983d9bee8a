// Stand-in for AxShockwaveFlashObjects.AxShockwaveFlash, a browser-plug-in player control: a plain control that shows which movie it was given and plays nothing (not the real library).
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AxShockwaveFlashObjects
{
    public class AxShockwaveFlash : Control, ISupportInitialize
    {
        private string _movie = "";

        public AxShockwaveFlash()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
            BackColor = Color.White;
        }

        // Kept as given by the designer resources; there is no plug-in to hand it to.
        public AxHost.State OcxState { get; set; }

        public string Movie
        {
            get { return _movie; }
            set { _movie = value ?? ""; Invalidate(); }
        }

        public void BeginInit() { }
        public void EndInit() { }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            string text = _movie.Length == 0 ? "" : "[" + Path.GetFileName(_movie.Replace('\\', '/')) + "]";
            TextRenderer.DrawText(e.Graphics, text, Font, ClientRectangle, SystemColors.GrayText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
}
