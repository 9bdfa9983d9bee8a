using System.Windows.Forms;

namespace SolroRa.Views
{
    public class DoubleBufferFlowLayoutPanel : FlowLayoutPanel
    {
        public DoubleBufferFlowLayoutPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
        }
    }

    public class DoubleBufferTableLayoutPanel : TableLayoutPanel
    {
        public DoubleBufferTableLayoutPanel()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, true);
            UpdateStyles();
        }
    }
}
