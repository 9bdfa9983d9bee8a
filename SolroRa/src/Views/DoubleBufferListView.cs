/*
 * ListView subclass that turns on double buffering and all-painting-in-WM_PAINT when it is
 * constructed, so redraws go through an off-screen buffer.
 */
using System.Windows.Forms;
namespace SolroRa.Views
{
    /// <summary>
    /// 自定义带双缓冲的LISTVIEW(防止控件闪烁)   
    /// </summary>
    public class DoubleBufferListView : ListView
    {
        /// <summary>   
        /// AllPaintingInWmPaint:忽略 WM_ERASEBKGND窗口消息以减少闪烁   
        /// OptimizedDoubleBuffer:双缓冲    
        /// DoubleBuffer:在缓冲区上绘制，不直接绘制至屏幕(无闪烁)   
        /// </summary>   
        public DoubleBufferListView()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint
                                   | ControlStyles.DoubleBuffer
                                   | ControlStyles.OptimizedDoubleBuffer, true);
            // UpdateStyles applies the new style bits to the control.
            UpdateStyles();
        }
    }
}
