/*
 * Writes info-level log4net messages, gated by a static debug switch that each call can override.
 */
namespace SolroRa.Utillity
{
    /// <summary>
    /// 日志,输出日志使用log4net
    /// </summary>
    internal class InfoLog

    {
        public static string debugflag = "1";
        /// <summary>
        /// 日志输出
        /// </summary>
        /// <param name="flag"></param>
        public static void write(string info,bool flag=false)
        {
            // Any debugflag value other than "1" drops calls unless flag is true.
            if(debugflag.Equals("1") || flag)
            {
                Log.Info(info);
            }
        }
         /// <summary>
         /// The logger's category is the InfoLog type.
         /// </summary>
         private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
    }

}
