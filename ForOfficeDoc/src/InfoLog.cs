/*
 * Writes informational log4net messages for the whole program, controlled by one global switch.
 */
using log4net;
using System;

namespace ForOfficeDoc
{
    class InfoLog
    {
        /// <summary>
        /// The logger is named after the InfoLog type, so log4net configuration for that name
        /// controls the output.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Any value other than "1" suppresses messages unless the caller passes flag true.
        /// </summary>
        public static string Debugflag = "1";

        /// <summary>
        /// 写log,如果Info.config里的Debugflag=1则写入，否则跳过
        /// </summary>
        /// <param name="info">写入的信息</param>
        /// <param name="flag">true则必须写入log,false则按log开关决定是否写log</param>
        public static void WriteLog(string info, bool flag = false)
        {
            if (Debugflag.Equals("1") || flag)
            {
                Log.Info(info);
            }
        }
    }
}
