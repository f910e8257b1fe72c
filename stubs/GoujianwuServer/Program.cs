// GoujianwuServer (stand-in for the content server, see README.md): the entry point.
// Usage: GoujianwuServer.exe [port (default 5080)] [data folder (default: Data beside the program)]
using System;
using System.IO;

namespace GoujianwuServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            var port = args.Length > 0 && int.TryParse(args[0], out var p) ? p : 5080;
            var folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            if (!Directory.Exists(folder))
            {
                Console.Error.WriteLine("No data folder: " + folder);
                return 1;
            }
            var router = new Router();
            AccountHandlers.Register(router);
            ContentHandlers.Register(router);
            PrivateHandlers.Register(router);
            DowngradeHandlers.Register(router);
            MiscHandlers.Register(router);
            new Server(port, Db.Load(folder), router).Run();
            return 0;
        }
    }
}
