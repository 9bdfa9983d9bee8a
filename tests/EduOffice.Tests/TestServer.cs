using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace EduOffice.Tests
{
    /// <summary>The cloud service stand-in, started once in this process on a free loopback port with a copy of its data.</summary>
    internal static class TestServer
    {
        private static readonly Lazy<string> address = new Lazy<string>(Start);

        /// <summary>"127.0.0.1:port"</summary>
        public static string Address { get { return address.Value; } }

        /// <summary>The stand-in's data folder (a copy; tests may change the files it serves).</summary>
        public static string Data { get { return address.Value != null ? data : null; } }
        private static string data;

        private static string Start()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            data = TestDir.New();
            Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data"), data);
            new Thread(() => CloudServer.Api.Main(new[] { "--port", port.ToString(), "--data", data })) { IsBackground = true }.Start();
            for (int i = 0; i < 100; i++)
            {
                try
                {
                    using (new TcpClient("127.0.0.1", port)) return "127.0.0.1:" + port;
                }
                catch (SocketException)
                {
                    Thread.Sleep(100);
                }
            }
            throw new InvalidOperationException("cloud service stand-in did not start");
        }

        private static void Copy(string from, string to)
        {
            foreach (string dir in Directory.GetDirectories(from, "*", SearchOption.AllDirectories))
                Directory.CreateDirectory(dir.Replace(from, to));
            foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                File.Copy(file, file.Replace(from, to), true);
        }
    }
}
