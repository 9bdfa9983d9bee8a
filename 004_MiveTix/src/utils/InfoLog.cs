namespace MiveTix.utils
{
    /// <summary>
    /// 日志,输出日志使用log4net
    /// </summary>
    internal class InfoLog

    {
        public static string Debugflag = "1";
        /// <summary>
        /// 日志输出
        /// </summary>
        /// <param name="flag"></param>
        public static void WriteLog(string info,bool flag=false)
        {
            if(Debugflag.Equals("1") || flag)
            {
                Log.Info(info);
            }
        }
         private static readonly log4net.ILog Log = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
    }

}
