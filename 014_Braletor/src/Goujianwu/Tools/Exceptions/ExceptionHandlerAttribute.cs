using System;

namespace Braletor.Goujianwu.Tools.Exceptions
{
    /// <summary>
    /// Placed on a method to handle one exception type with one message thrown while it runs.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor, AllowMultiple = true)]
    public abstract class ExceptionHandlerAttribute : Attribute
    {
        protected ExceptionHandlerAttribute(Type exceptionType, string message)
        {
            ExceptionType = exceptionType;
            Message = message;
        }

        public Type ExceptionType { get; }

        public string Message { get; }

        public bool Restart { get; set; }

        public abstract bool Handle(Exception exception);
    }
}
