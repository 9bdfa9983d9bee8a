// Stand-in for the XPander panel controls (WindowsListViewXpanelList.XPanderPanel, WindowsForms.XPanderPanelList): stacked panels with a clickable caption, one expanded at a time (not the real library).
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using WindowsListViewXpanelList;

namespace WindowsListViewXpanelList
{
    public enum PanelStyle { Default, Office2007, Gray, ListViewVS2008 }

    public enum CaptionStyle { Normal, Flat, Win2000, RoundedCorners }

    // Colours the panel paints its caption and border with.
    public class PanelColors
    {
        public Color BackColor { get; set; } = SystemColors.Control;
        public Color BorderColor { get; set; } = Color.FromArgb(184, 184, 184);
        public Color InnerBorderColor { get; set; } = SystemColors.Window;
        public Color CaptionText { get; set; } = SystemColors.ControlText;
        public Color CaptionSelectedText { get; set; } = SystemColors.ControlText;
        public Color CaptionCloseIcon { get; set; } = SystemColors.ControlText;
        public Color CaptionExpandIcon { get; set; } = SystemColors.ControlText;
        public Color CaptionGradientBegin { get; set; } = Color.FromArgb(252, 252, 252);
        public Color CaptionGradientMiddle { get; set; } = Color.FromArgb(248, 248, 248);
        public Color CaptionGradientEnd { get; set; } = SystemColors.ButtonFace;
        public Color CaptionCheckedGradientBegin { get; set; } = Color.FromArgb(153, 204, 255);
        public Color CaptionCheckedGradientMiddle { get; set; } = Color.FromArgb(153, 204, 255);
        public Color CaptionCheckedGradientEnd { get; set; } = Color.FromArgb(153, 204, 255);
        public Color CaptionPressedGradientBegin { get; set; } = Color.FromArgb(153, 204, 255);
        public Color CaptionPressedGradientMiddle { get; set; } = Color.FromArgb(153, 204, 255);
        public Color CaptionPressedGradientEnd { get; set; } = Color.FromArgb(153, 204, 255);
        public Color CaptionSelectedGradientBegin { get; set; } = Color.FromArgb(194, 224, 255);
        public Color CaptionSelectedGradientMiddle { get; set; } = Color.FromArgb(194, 224, 255);
        public Color CaptionSelectedGradientEnd { get; set; } = Color.FromArgb(194, 224, 255);
        public Color FlatCaptionGradientBegin { get; set; } = Color.FromArgb(248, 248, 248);
        public Color FlatCaptionGradientEnd { get; set; } = Color.FromArgb(252, 252, 252);
    }

    public class XPanderPanel : Panel
    {
        private bool _expand, _hover;
        private int _captionHeight = 25;
        private Image _image;

        public XPanderPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            CustomColors = new PanelColors();
            CaptionFont = new Font(SystemFonts.CaptionFont, FontStyle.Bold);
            Padding = new Padding(1, _captionHeight, 1, 1);
        }

        public event EventHandler<EventArgs> ExpandClick;

        public PanelColors CustomColors { get; private set; }
        public Font CaptionFont { get; set; }
        public PanelStyle PanelStyle { get; set; }
        public CaptionStyle CaptionStyle { get; set; }
        public string ToolTipTextCloseIcon { get; set; }
        public string ToolTipTextExpandIconPanelCollapsed { get; set; }
        public string ToolTipTextExpandIconPanelExpanded { get; set; }

        public int CaptionHeight
        {
            get { return _captionHeight; }
            set { _captionHeight = value; Padding = new Padding(1, value, 1, 1); Parent?.PerformLayout(); Invalidate(); }
        }

        public Image Image
        {
            get { return _image; }
            set { _image = value; Invalidate(); }
        }

        // Expanding one panel of an XPanderPanelList collapses the others.
        public bool Expand
        {
            get { return _expand; }
            set
            {
                if (_expand == value) return;
                _expand = value;
                if (value && Parent != null)
                    foreach (Control c in Parent.Controls)
                        if (c != this && c is XPanderPanel) ((XPanderPanel)c).Expand = false;
                Parent?.PerformLayout();
                Invalidate();
            }
        }

        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (e.Button != MouseButtons.Left || e.Y >= _captionHeight) return;
            Expand = true;
            ExpandClick?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            bool hover = e.Y < _captionHeight;
            if (hover != _hover) { _hover = hover; Invalidate(new Rectangle(0, 0, Width, _captionHeight)); }
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            if (_hover) { _hover = false; Invalidate(new Rectangle(0, 0, Width, _captionHeight)); }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            var caption = new Rectangle(0, 0, Math.Max(1, Width), Math.Max(1, _captionHeight));
            PanelColors c = CustomColors;
            Color begin = _expand ? c.CaptionCheckedGradientBegin : _hover ? c.CaptionSelectedGradientBegin : c.CaptionGradientBegin;
            Color end = _expand ? c.CaptionCheckedGradientEnd : _hover ? c.CaptionSelectedGradientEnd : c.CaptionGradientEnd;
            if (CaptionStyle == CaptionStyle.Flat) { begin = c.FlatCaptionGradientBegin; end = c.FlatCaptionGradientEnd; }
            using (var brush = new LinearGradientBrush(caption, begin, end, LinearGradientMode.Vertical))
                g.FillRectangle(brush, caption);
            int x = 4;
            if (_image != null)
            {
                int h = Math.Min(_image.Height, _captionHeight - 4);
                int w = _image.Height == 0 ? 0 : _image.Width * h / _image.Height;
                g.DrawImage(_image, x, (_captionHeight - h) / 2, w, h);
                x += w + 4;
            }
            TextRenderer.DrawText(g, Text, CaptionFont ?? Font, new Rectangle(x, 0, Width - x, _captionHeight),
                _hover ? c.CaptionSelectedText : c.CaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
            using (var pen = new Pen(c.BorderColor))
                g.DrawRectangle(pen, 0, 0, Width - 1, Height - 1);
        }
    }
}

namespace WindowsForms
{
    // Lays out its XPanderPanels top to bottom: collapsed ones show their caption only, the expanded one takes the rest.
    public class XPanderPanelList : Panel
    {
        private int _captionHeight = 25;

        public XPanderPanelList()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        public CaptionStyle CaptionStyle { get; set; }
        public PanelStyle PanelStyle { get; set; }
        public PanelColors PanelColors { get; set; }
        public Color GradientBackground { get; set; }
        public bool ShowBorder { get; set; } = true;

        public int CaptionHeight
        {
            get { return _captionHeight; }
            set { _captionHeight = value; PerformLayout(); }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            PerformLayout();
        }

        protected override void OnControlRemoved(ControlEventArgs e)
        {
            base.OnControlRemoved(e);
            PerformLayout();
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int count = 0, captions = 0;
            foreach (Control c in Controls)
                if (c is XPanderPanel && c.Visible) { count++; captions += ((XPanderPanel)c).CaptionHeight; }
            int y = 0;
            foreach (Control c in Controls)
            {
                var p = c as XPanderPanel;
                if (p == null || !p.Visible) continue;
                p.Dock = DockStyle.None;
                int h = p.Expand ? Math.Max(p.CaptionHeight, ClientSize.Height - captions + p.CaptionHeight) : p.CaptionHeight;
                p.SetBounds(0, y, ClientSize.Width, h);
                y += h;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ShowBorder)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
        }
    }
}
