/*
 * Writes every log entry to standard output through Console.WriteLine, with no level prefix, so
 * debug, error and info entries look the same. The Format variants use Console's composite
 * formatting, so "{0} of {1}" with 3 and 5 prints "3 of 5".
 */
using System;
using Braletor.Goujianwu.Tools.Logger.Interfaces;

namespace Braletor.Goujianwu.Core
{
    public class ConsoleLogger : ILog
    {
        public string LogFile { get; }

        public void Debug(object log)
        {
            Console.WriteLine(log);
        }

        public void DebugFormat(string format, params object[] objects)
        {
            // A placeholder index past the supplied arguments makes Console.WriteLine throw
            // FormatException.
            Console.WriteLine(format, objects);
        }

        public void Error(object log)
        {
            Console.WriteLine(log);
        }

        public void ErrorFormat(string format, params object[] objects)
        {
            Console.WriteLine(format, objects);
        }

        public void Info(object log)
        {
            Console.WriteLine(log);
        }

        public void InfoFormat(string format, params object[] objects)
        {
            Console.WriteLine(format, objects);
        }
    }
}
