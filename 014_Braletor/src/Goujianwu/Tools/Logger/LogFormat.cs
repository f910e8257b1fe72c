using System;
using System.Collections.Generic;
using System.Linq;

namespace Braletor.Goujianwu.Tools.Logger
{
    /// <summary>
    /// Address the logger content format
    /// </summary>
    internal class LogFormat
    {
        private static LogFormat _default;

        /// <summary>
        /// Internal constructor
        /// </summary>
        internal LogFormat()
        {
            Parts = new List<LogPart>();
        }

        /// <summary>
        /// The parsed content need to be included in the logger
        /// </summary>
        internal List<LogPart> Parts { get; }

        /// <summary>
        /// The default logger content
        /// <example>
        /// [Kind][Time][Type][Content]
        /// </example>
        /// </summary>
        internal static LogFormat DefaultFormat
        {
            get
            {
                // Built once and shared, so Reset or AddPart on it changes every logger that uses
                // the default.
                if (_default != null) return _default;

                _default = new LogFormat();
                _default.AddPart(LogPart.Kind);
                _default.AddPart(LogPart.Time);
                _default.AddPart(LogPart.Type);
                _default.AddPart(LogPart.Content);

                return _default;
            }
        }

        /// <summary>
        /// Add the part element parsed in the logger content
        /// </summary>
        /// <param name="part"><see cref="LogPart"/></param>
        internal void AddPart(LogPart part)
        {
            Parts.Add(part);
        }

        /// <summary>
        /// Reset the parsed elements
        /// </summary>
        internal void Reset()
        {
            Parts.Clear();
        }

        /// <inheritdoc />
        public override string ToString()
        {
            // Lists the parts in order, for example "[Kind][Time][Type][Content]" for the default.
            return string.Join("",
                               Parts.Select(part => $"[{Enum.GetName(typeof(LogPart), part)}]"));
        }
    }
}
