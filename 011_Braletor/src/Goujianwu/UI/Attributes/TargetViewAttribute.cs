using System;

namespace Braletor.Goujianwu.UI.Attributes
{
    /// <summary>
    /// Marks a view model with the view type it serves, so a view can find its view model.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class TargetViewAttribute : Attribute
    {
        public TargetViewAttribute(Type viewType)
        {
            ViewType = viewType;
        }

        public Type ViewType { get; }
    }
}
