using System;
using System.Diagnostics;
using System.IO;

namespace SolroRa.Utils
{
    public class DsProcess
    {
        // The name may carry ".exe" ("ForOfficeDoc.exe" or "ForOfficeDoc").
        public static bool IsProcessRun(string name)
        {
            return Process.GetProcessesByName(Path.GetFileNameWithoutExtension(name)).Length > 0;
        }

        // Ends every process of that name; 0 when none is left running.
        public static int DsKillProcess(string name)
        {
            int ret = 0;
            foreach (Process p in Process.GetProcessesByName(Path.GetFileNameWithoutExtension(name)))
            {
                try { p.Kill(); p.WaitForExit(5000); }
                catch (Exception ex) { Utillity.InfoLog.write("结束进程失败 " + name + ": " + ex.Message, true); ret = 1; }
            }
            return ret;
        }

        public static Process ProcessStart(string path, string arguments)
        {
            return Process.Start(new ProcessStartInfo(path, arguments) { WorkingDirectory = Path.GetDirectoryName(path) });
        }
    }
}
