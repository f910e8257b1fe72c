/*
 * Required command-line options: the target process id (-p/--process) and the task id (-i/--id).
 */
using CommandLine;

namespace Braletor.Galrovio.UI
{
    public class CommandLineOptions
    {
        [Option(shortName: 'p', longName: "process", Required = true)]
        public int TargetProcessId { get; set; }

        [Option(shortName: 'i', longName: "id", Required = true)]
        public string TaskId { get; set; }
    }
}
