// Replacement of the vendor's API server: the console program. Serves the data in data.json
// beside it on the address HttpConnection.xml names until stopped (Ctrl+C).
using System;
using System.IO;
using System.Threading;
using HttpService;

namespace ApiServer
{
    public static class Program
    {
        public static void Main()
        {
            using (var server = new Server(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data.json")))
            {
                server.Start();
                Console.WriteLine("Serving on " + Constant.BusinessServerAddress + "/ (Ctrl+C stops).");
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (s, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }
        }
    }
}
