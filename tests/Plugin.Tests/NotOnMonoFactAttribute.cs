using System;
using Xunit;

namespace Plugin.Tests
{
    /// <summary>
    /// A test skipped under Mono, which has no WPF (PresentationCore, PresentationFramework): for code paths that load
    /// a WPF type. The reason names the type.
    /// </summary>
    public sealed class NotOnMonoFactAttribute : FactAttribute
    {
        public NotOnMonoFactAttribute(string wpfType)
        {
            if (Type.GetType("Mono.Runtime") != null) Skip = "Mono has no WPF: this path loads " + wpfType;
        }
    }
}
