/*
 * Declares two tooling marker attributes. One stores the HTML attribute name given to its
 * constructor in a read-only property. The other carries no data and may be placed on methods and
 * parameters.
 */
using System;
// ReSharper disable CheckNamespace


namespace Braletor.JalneBex.Goujianwu.Services.Annotations
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public sealed class HtmlAttributeValueAttribute : System.Attribute
    {
        public HtmlAttributeValueAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class RazorSectionAttribute : System.Attribute
    {
    }
}
