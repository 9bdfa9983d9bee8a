/*
 * Forwards notifications to delegates set by the owner: a string goes to DelegateNotify and a
 * MessageIcomet goes to DelegateNotifyEx. Each delegate is started with BeginInvoke without
 * waiting, and a null delegate is skipped.
 */
using SolroRa.Entities;
using SolroRa.Utils;
using SolroRa.Utillity;
using static SolroRa.Utils.DeleUtils;

namespace SolroRa.Notify
{
    public class DsCometNotifier : CometNotifier
    {
        //调用WebMessageBox传递信息需用到的委托
        public DeleNotify DelegateNotify;

        //调用云客户端主窗体中菜单控制、wordGen相关操作所需用到的委托
        public DeleNotifyEx DelegateNotifyEx;

        /// <summary>
        /// Returns false in every case, so the result never shows whether anything was delivered.
        /// </summary>
        public override bool Notify(string notifyContent)
        {
            bool result = false;

            if (DelegateNotify != null)
            {
                DelegateNotify.BeginInvoke(notifyContent, null, null);
            }

            return result;
        }

        /// <summary>
        /// Also returns false every time, whether or not DelegateNotifyEx is set.
        /// </summary>
        public override bool Notify(MessageIcomet message)
        {
            bool result = false;

            //用于控制主窗口菜单的委托
            if (DelegateNotifyEx != null)
            {
                DelegateNotifyEx.BeginInvoke(message, null, null);
            }
            
            return result;
        }
    }
}
