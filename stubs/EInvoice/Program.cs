// Stand-in for the e-invoice platform (the DZFPQZ e-invoice web service), not the real service:
// started as a process. mono EInvoiceStandIn.exe [--port N] --app APPID=CONTENTKEY [--app …]
// prints the two service URLs (…/services/DZFPService, …/services/DZFPJsonService) and answers
// on 127.0.0.1 until it is stopped (Ctrl+C).
using System;
using System.Collections.Generic;
using System.Threading;

namespace EInvoiceStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = 0;
            var keys = new Dictionary<string, string>();
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (args[i] == "--app" && args[i + 1].Contains("="))
                    keys[args[i + 1].Substring(0, args[i + 1].IndexOf('='))] = args[i + 1].Substring(args[i + 1].IndexOf('=') + 1);
            }
            if (keys.Count == 0)
            {
                Console.Error.WriteLine("usage: mono EInvoiceStandIn.exe [--port N] --app APPID=CONTENTKEY [--app APPID=CONTENTKEY]");
                return 2;
            }
            var stop = new ManualResetEvent(false);
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            using (var service = new EInvoiceService(port, keys) { Log = Console.WriteLine })
            {
                Console.WriteLine(service.ServiceUrl);
                Console.WriteLine(service.JsonServiceUrl);
                stop.WaitOne();
            }
            return 0;
        }
    }
}
