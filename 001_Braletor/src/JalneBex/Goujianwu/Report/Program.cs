/***********************************************************************
* 文件名称: Program.cs
* 模块描述: 包含入口点的Main函数。
***********************************************************************/
using System;

namespace Braletor.JalneBex.Goujianwu.Report
{
    internal class Program
    {
        /// <summary>
        /// Maps the first argument to a report and turns every outcome into an exit code: 0 after
        /// handling, -1 for no argument or any thrown exception.
        /// </summary>
        private static int Main(string[] args)
        {
            try
            {
                // With no argument there is no action to choose, so -1 is returned.
                if (args.Length == 0)
                {
                    return -1;
                }

                GoujianwuReporter reporter = new GoujianwuReporter();

                // Matching ignores case, so "INSTALL" also reports an install; only args[0] is
                // read.
                if (args[0].Equals("install", StringComparison.InvariantCultureIgnoreCase))
                {
                    reporter.GoujianwuInstalled();
                }
                else if (args[0].Equals("uninstall", StringComparison.InvariantCultureIgnoreCase))
                {
                    reporter.GoujianwuUninstalled();
                }

                // An unrecognised first argument reports nothing yet still returns 0.
                return 0;
            }
            catch (Exception)
            {
                // Failures from the registry or feedback calls end here as exit code -1 instead of
                // an unhandled exception.
                return -1;
            }
        }
    }

}
