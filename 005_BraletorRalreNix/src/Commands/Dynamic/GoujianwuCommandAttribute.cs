/*
 * Marks a command class with a type name that the factory lowercases and uses to find that class
 * for a JSON config.
 */
using System;

namespace Braletor.RalreNix.Commands.Dynamic
{
    internal class GoujianwuCommandAttribute : Attribute
    {
        internal GoujianwuCommandAttribute(string type)
        {
            CommandType = type;
        }

        internal string CommandType { get; }
    }
}
