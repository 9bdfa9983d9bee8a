/*
 * A TreeView that changes only window-level behaviour: background erase messages are dropped, and
 * an extended style bit is added when the window is created.
 */
using System.Windows.Forms;

namespace SolroRa.Interfaces
{
    class DSTreeView : TreeView
    {
        protected override void WndProc(ref Message m)
        {
            const int WM_ERASEBKGND = 0x0014;
            // Returning before the base handler means the background is never erased before
            // painting.
            if (m.Msg == WM_ERASEBKGND)
                return;
            base.WndProc(ref m);
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x02000000;
                return cp;
            }
        }
    }
}
