/*
 * Launches an external executable with the given arguments through the shell and blocks until it
 * exits, returning true on success and putting any failure text into the ref errMsg.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace ForOfficeDoc
{
	class ProcessUtil
	{
		public static Boolean StartProcess(string exePath, string parameters, ref string errMsg)
		{
			if (string.IsNullOrEmpty(exePath) || string.IsNullOrEmpty(parameters))
			{
				errMsg = "null parameters";
				return false;
			}
			if (!File.Exists(exePath))
			{
				errMsg = exePath + " 不存在";
				return false;
			}
			bool res = false;
            ProcessStartInfo proc = null;
			try
			{
                proc = new ProcessStartInfo(exePath);
				proc.WindowStyle = ProcessWindowStyle.Normal;
				proc.UseShellExecute = true;
				proc.Arguments = parameters;
				Process p = Process.Start(proc);
				// Blocks the caller until the child exits, so true means the process started and
				// ended, not that it succeeded.
				p.WaitForExit();
				res = true;
			}
			catch (Exception ex)
			{
				errMsg = ex.Message;
			}
			return res;
		}
	}
}
