using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using SolroRa.Interfaces;

namespace SolroRa.Utils
{
    public class KeyboardHook
    {
        private delegate IntPtr HookProc(int nCode, IntPtr wParam, IntPtr lParam);
        [DllImport("user32.dll", SetLastError = true)]
        private static extern IntPtr SetWindowsHookEx(int idHook, HookProc lpfn, IntPtr hMod, uint dwThreadId);
        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);
        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, IntPtr wParam, IntPtr lParam);
        [DllImport("kernel32.dll")]
        private static extern uint GetCurrentThreadId();
        private const int WH_KEYBOARD = 2;

        private IntPtr hookId = IntPtr.Zero;
        private HookProc proc;   // kept alive while the hook is installed

        // Throws where the system has no keyboard hooks; callers catch and go on without.
        public void InitHook()
        {
            if (hookId != IntPtr.Zero) return;
            proc = HookCallback;
            // A hook of this (the host's UI) thread only: keys typed in other programs are not seen.
            hookId = SetWindowsHookEx(WH_KEYBOARD, proc, IntPtr.Zero, GetCurrentThreadId());
            if (hookId == IntPtr.Zero) throw new InvalidOperationException("SetWindowsHookEx failed: " + Marshal.GetLastWin32Error());
        }

        public void UnHook()
        {
            if (hookId == IntPtr.Zero) return;
            UnhookWindowsHookEx(hookId);
            hookId = IntPtr.Zero;
        }

        private IntPtr HookCallback(int nCode, IntPtr wParam, IntPtr lParam)
        {
            // wParam is the key code; bit 31 of lParam is clear when the key goes down.
            if (nCode >= 0 && ((long)lParam & 0x80000000) == 0)
            {
                int vk = (int)wParam;
                string code = null;
                if (vk >= (int)Keys.F1 && vk <= (int)Keys.F7) code = vk.ToString();
                else if (vk >= (int)Keys.D1 && vk <= (int)Keys.D4 && (Control.ModifierKeys & Keys.Control) != 0) code = (vk - (int)Keys.D0).ToString();
                if (code != null)
                {
                    AddinWordHelper.AddWordFromKey(ThisAddIn.itemName, code, ThisAddIn.subItemName);
                    return (IntPtr)1;   // the key is consumed
                }
            }
            return CallNextHookEx(hookId, nCode, wParam, lParam);
        }
    }
}
