/*
 * Reports an install or uninstall event chosen by the first command-line argument, and initializes
 * the app with the shared container before any report is sent. The exit code is 0 on completion
 * and -1 when no argument is given or anything throws.
 */
using System;
using Braletor.Goujianwu.Shell;
using Braletor.Goujianwu.Tools.IoC;

namespace Braletor.Goujianwu.Internal
{
    internal class Program
    {
        private static int Main(string[] args)
        {
            try
            {
                if (args.Length == 0)
                {
                    return -1;
                }

                var app = new GoujianwuApp("Reporter", "1111");
                app.Initialize(SimpleContainer.Container);

                var reporter = new GoujianwuReporter();

                // Matching ignores case, so "INSTALL" also works; any other word sends nothing and
                // still returns 0.
                if (args[0].Equals("install", StringComparison.InvariantCultureIgnoreCase))
                {
                    reporter.GoujianwuInstalled();
                }
                else if (args[0].Equals("uninstall", StringComparison.InvariantCultureIgnoreCase))
                {
                    reporter.GoujianwuUninstalled();
                }

                return 0;
            }
            catch (Exception)
            {
                return -1;
            }
        }
    }
}
