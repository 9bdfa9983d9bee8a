/*
 * An ActiveX Flash control that drops right-button-down window messages before base handling, so
 * the control never receives right-button presses.
 */
using System.Windows.Forms;
using AxShockwaveFlashObjects;

namespace SolroRa.Utillity
{
    public class FlashRightKey : AxShockwaveFlash
    {
        protected override void WndProc(ref Message m)
        {
            //WM_RBUTTONDOWN 0x0204
            if (m.Msg == 0x0204 )
            {
                return;   // Trap WM_RBUTTONDOWN messages
            }
            base.WndProc(ref m);
        }
    }


}
