using System;

namespace Braletor.Goujianwu.Tools.Exceptions
{
    /// <summary>
    /// Carries a text to show the user in place of the exception message.
    /// </summary>
    public abstract class TranslationExceptionHandlerAttribute : ExceptionHandlerAttribute
    {
        protected TranslationExceptionHandlerAttribute(Type exceptionType, string message, string translation)
            : base(exceptionType, message)
        {
            Translation = translation;
        }

        public string Translation { get; }
    }
}
