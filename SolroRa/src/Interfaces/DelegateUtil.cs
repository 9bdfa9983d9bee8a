/*
 * Declares only delegate types, used as callback signatures for progress, formatting, logging and
 * snapshot reporting. Seven of the eight return an int and take a message, an error text or
 * counters; ShowPaperTypeDelegate returns void. The class has no state or methods of its own.
 */
using System.Windows.Forms;

namespace SolroRa.Interfaces
{
    /// <summary>
    /// 委托类
    /// </summary>
    public class DelegateUtil
    {
        /// <summary>
        /// 显示快照过程
        /// </summary>
        /// <param name="maxValue"></param>
        /// <param name="curValue"></param>
        /// <returns></returns>
        public delegate int DeleShowProgress(int maxValue, int curValue);

        public delegate int DeleFormat(string message);

        public delegate int DeleWriteLog(string message);

        public delegate int DeleSnapWord(string message);

        public delegate int DeleSnapWordFail(string errMsg);

        public delegate int DeleUpdateSnapProcess(int nCurrentIndex, EnumUpdateSnapProcessType updateSnapProcessType);

        /// <summary>
        /// The only signature that needs the WinForms ProgressBar, which is why
        /// System.Windows.Forms is imported.
        /// </summary>
        public delegate int DeleUpdateProgressEx(ProgressBar pb, int value, int type);

        public delegate void ShowPaperTypeDelegate(bool show);
       
    }
}
