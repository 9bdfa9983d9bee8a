// Stand-in for WindowsLoadingControls.LoadingCircle: a circle of spokes that turns on a timer while Active (not the real library).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WindowsLoadingControls
{
    public class LoadingCircle : Control
    {
        private const int Spokes = 12;
        private readonly Timer _timer = new Timer { Interval = 80 };
        private int _position;

        public LoadingCircle()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            Size = new Size(60, 60);
            ForeColor = Color.DarkGray;
            _timer.Tick += (s, e) => { _position = (_position + 1) % Spokes; Invalidate(); };
        }

        public bool Active
        {
            get { return _timer.Enabled; }
            set { _timer.Enabled = value; Invalidate(); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            float cx = Width / 2f, cy = Height / 2f, outer = Math.Min(cx, cy) - 2, inner = outer / 2;
            for (int i = 0; i < Spokes; i++)
            {
                // The spoke at the current position is darkest; the ones behind it fade out.
                int age = (_position - i + Spokes) % Spokes;
                int alpha = Active ? 255 - age * 200 / Spokes : 80;
                double a = 2 * Math.PI * i / Spokes;
                using (var pen = new Pen(Color.FromArgb(alpha, ForeColor), Math.Max(2, outer / 6)) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                    e.Graphics.DrawLine(pen, cx + (float)(inner * Math.Cos(a)), cy + (float)(inner * Math.Sin(a)), cx + (float)(outer * Math.Cos(a)), cy + (float)(outer * Math.Sin(a)));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
