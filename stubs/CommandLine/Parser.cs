// Stand-in for CommandLineParser 1.9.71 (CommandLine.Parser): fills an options object's [Option] properties from
// "-x value" / "--name value" arguments, a bool option being a switch without value ("-q"), and an option not given
// taking its DefaultValue; false on an unknown option, a missing or unconvertible value, or a missing required option.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace CommandLine
{
    public sealed class Parser
    {
        public static Parser Default { get; } = new Parser();

        public bool ParseArguments(string[] args, object options)
        {
            var optionProperties = options.GetType().GetProperties()
                .Select(property => (Property: property, Option: property.GetCustomAttribute<OptionAttribute>()))
                .Where(item => item.Option != null)
                .ToArray();
            foreach (var item in optionProperties.Where(item => item.Option.DefaultValue != null))
            {
                item.Property.SetValue(options, Convert.ChangeType(item.Option.DefaultValue, item.Property.PropertyType, CultureInfo.InvariantCulture));
            }
            var given = new HashSet<PropertyInfo>();
            for (var i = 0; i < args.Length; i++)
            {
                var arg = args[i];
                var match = optionProperties.FirstOrDefault(item =>
                    arg.StartsWith("--") ? arg.Substring(2) == item.Option.LongName : arg == "-" + item.Option.ShortName);
                if (match.Property != null && match.Property.PropertyType == typeof(bool))
                {
                    match.Property.SetValue(options, true);
                    given.Add(match.Property);
                    continue;
                }
                if (match.Property == null || i + 1 >= args.Length)
                {
                    return false;
                }
                try
                {
                    match.Property.SetValue(options, Convert.ChangeType(args[++i], match.Property.PropertyType, CultureInfo.InvariantCulture));
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is InvalidCastException)
                {
                    return false;
                }
                given.Add(match.Property);
            }
            return optionProperties.All(item => !item.Option.Required || given.Contains(item.Property));
        }
    }
}
