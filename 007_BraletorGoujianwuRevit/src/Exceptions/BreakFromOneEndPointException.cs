/*
 * Exception type that carries only a message; callers tell this failure apart from others by its
 * type.
 */
using System;

namespace Braletor.Goujianwu.Revit.Exceptions
{
    public class BreakFromOneEndPointException : Exception
    {
        public BreakFromOneEndPointException(string message) : base(message)
        {
        }
    }
}
