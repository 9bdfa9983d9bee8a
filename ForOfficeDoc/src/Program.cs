/*
 * Starts the app only when given an argument, after setting up file logging. The first running
 * copy shows Form1, while a later copy sends its first argument as UTF-8 over UDP to port 8888 on
 * the local host name and exits.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Net.Sockets;
using System.Text;

namespace ForOfficeDoc
{
    static class Program
    {
        public static string argparam;
        public static bool IsStartApplication = false;

        /// <summary>
        /// 程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {            
            // log4net (InfoLog): ForOfficeDoc.log beside the exe
            log4net.Appender.FileAppender log = new log4net.Appender.FileAppender();
            log.File = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ForOfficeDoc.log");
            log.LockingModel = new log4net.Appender.FileAppender.MinimalLock();
            log.Layout = new log4net.Layout.PatternLayout("%date [%thread] %message%newline");
            log.ActivateOptions();
            log4net.Config.BasicConfigurator.Configure(log);
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // With no argument the process exits right after the logging setup, so a bare launch
            // does nothing.
            if (args.Length <= 0)
            {               
                return;
            }
            argparam = args[0];
            bool createnew;
            // The mutex is requested as owned, and createnew is false when another process already
            // holds the name.
            Mutex mutex = new Mutex(true, Application.ProductName, out createnew);
            // Under Mono a named mutex is seen by its own process only: a taken UDP port 8888 also means the first copy runs.
            try { using (Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp)) { s.ExclusiveAddressUse = true; s.Bind(new System.Net.IPEndPoint(System.Net.IPAddress.Any, 8888)); } }
            catch (SocketException) { createnew = false; }
            if (createnew)
            {
                Application.Run(new Form1());
                // Released only after the form closes, so later copies see the mutex taken for the
                // whole run.
                mutex.ReleaseMutex();
            }
            else
            {
                UdpClient client = new UdpClient();
                argparam = args[0];
                byte[] buffer = Encoding.UTF8.GetBytes(argparam);

                // The argument goes out as a single datagram, and nothing waits for a reply.
                client.Send(buffer, buffer.Length,System.Net.Dns.GetHostName(), 8888);
            }
        }
    }
}
