/*
 * An ordered list of LogPart values that Logger<T> walks to build each line. DefaultFormat is
 * created on first access and then shared. Its order is Kind, Time, Type, Content.
 */
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Goujianwu.Upgrade.Logger
{
    internal class LogFormat
    {
        private static LogFormat _default;

        internal List<LogPart> Parts { get; }

        internal LogFormat()
        {
            Parts = new List<LogPart>();
        }

        internal static LogFormat DefaultFormat
        {
            get
            {
                if (_default != null)
                    return _default;

                // Every logger created without a format points at this one instance, so calling
                // Reset or AddPart on it changes all of their layouts.
                _default = new LogFormat();
                _default.AddPart(LogPart.Kind);
                _default.AddPart(LogPart.Time);
                _default.AddPart(LogPart.Type);
                _default.AddPart(LogPart.Content);
                return _default;
            }
        }

        public override string ToString()
        {
            // Describes the layout rather than a message; for the default format it returns
            // [Kind][Time][Type][Content].
            return string.Join("", Parts.Select(part => "[" + typeof(LogPart).GetEnumName(part) + "]"));
        }

        internal void AddPart(LogPart part)
        {
            Parts.Add(part);
        }

        internal void Reset()
        {
            Parts.Clear();
        }
    }
}
