/*
 * Defines the command-line switches for the upgrade program; the parser fills these properties
 * from the arguments before Main acts on them.
 */
using CommandLine;

namespace Braletor.Goujianwu.Upgrade
{
    public class CommandLineOptions
    {
        [Option('a', "after", DefaultValue = "")]
        public string After { get; set; }

        [Option('q', "quiet", DefaultValue = false, HelpText = "Whether to check upgrade silently")]
        public bool Quiet { get; set; }

        /// <summary>
        /// The default of -1 means no version was passed, and Main then skips all upgrade work.
        /// </summary>
        [Option('v', "version", DefaultValue = -1)]
        public int RevitVersion { get; set; }
    }
}
