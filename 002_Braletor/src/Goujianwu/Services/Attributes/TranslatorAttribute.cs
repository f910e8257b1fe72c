using System;
using Braletor.Goujianwu.Core.Interfaces;

namespace Braletor.Goujianwu.Services.Attributes
{
    /// <summary>
    /// Names the language pair a translator serves; TranslatorFactory registers the marked
    /// translator types under their pair.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class TranslatorAttribute : Attribute
    {
        public TranslatorAttribute(Language source, Language target)
        {
            Source = source;
            Target = target;
        }

        public Language Source { get; }

        public Language Target { get; }
    }
}
