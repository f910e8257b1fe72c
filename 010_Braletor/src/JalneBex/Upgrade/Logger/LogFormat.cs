/*
 * An ordered list of LogPart values that decides which bracketed fields a log entry contains and
 * in what order. DefaultFormat is built once on first access and then shared, giving Kind, Time,
 * Type, then Content. Parts is a mutable list, so AddPart or Reset on the shared default changes
 * the output of every Logger<T> that was created with a null format.
 */
using System.Collections.Generic;
using System.Linq;

namespace Braletor.JalneBex.Upgrade.Logger
{
    internal class LogFormat
    {
        private static LogFormat _default;

        internal LogFormat()
        {
            Parts = new List<LogPart>();
        }

        internal static LogFormat DefaultFormat
        {
            get
            {
                if (_default != null)
                {
                    return _default;
                }

                _default = new LogFormat();
                _default.AddPart(LogPart.Kind);
                _default.AddPart(LogPart.Time);
                _default.AddPart(LogPart.Type);
                _default.AddPart(LogPart.Content);
                return _default;
            }
        }

        internal List<LogPart> Parts { get; }

        public override string ToString()
        {
            // Renders the layout itself rather than an entry; the default format gives
            // [Kind][Time][Type][Content].
            return string.Join("", Parts.Select(part => "[" + System.Enum.GetName(typeof(LogPart), part) + "]"));
        }

        /// <summary>
        /// Adds the part.
        /// </summary>
        /// <param name="part">The part.</param>
        internal void AddPart(LogPart part)
        {
            Parts.Add(part);
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        internal void Reset()
        {
            Parts.Clear();
        }
    }
}
