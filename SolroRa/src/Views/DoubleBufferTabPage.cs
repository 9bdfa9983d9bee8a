/*
 * A TabPage whose constructor switches on double buffering and WM_PAINT-only painting, reducing
 * redraw flicker.
 */
using System.Windows.Forms;

namespace SolroRa.Views
{
    public class DoubleBufferTabPage : TabPage
    {
        public DoubleBufferTabPage()
        {
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer, true);
            this.UpdateStyles();
        }
    }
}
