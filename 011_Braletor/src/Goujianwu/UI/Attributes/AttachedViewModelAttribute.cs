/*
 * Marks a type with the view model type given to its constructor, which is readable afterwards
 * through ViewModelType.
 */
using System;

namespace Braletor.Goujianwu.UI.Attributes
{
    public class AttachedViewModelAttribute : Attribute
    {
        public AttachedViewModelAttribute(Type viewModelType)
        {
            ViewModelType = viewModelType;
        }

        public Type ViewModelType { get; }
    }
}
