// Stand-in for CommandLineParser 1.9.71 (CommandLine.OptionAttribute): marks a property as the option -shortName / --longName.
using System;

namespace CommandLine
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class OptionAttribute : Attribute
    {
        public OptionAttribute(char shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public char ShortName { get; }

        public string LongName { get; }

        public bool Required { get; set; }

        /// <summary>The value an option not given takes (part 010).</summary>
        public object DefaultValue { get; set; }

        public string HelpText { get; set; }
    }
}
