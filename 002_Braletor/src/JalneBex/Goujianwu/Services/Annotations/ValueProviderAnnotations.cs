using System;

// ReSharper disable once CheckNamespace

namespace Braletor.JalneBex.Goujianwu.Services.Annotations
{
    /// <summary>
    /// A parameter name attribute used to control invokers using reflection.
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Parameter)]
    public sealed class InvokerParameterNameAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvokerParameterNameAttribute"/> class.
        /// </summary>
        public InvokerParameterNameAttribute()
        {
        }
    }

    /// <summary>
    /// Indicates whether the marked element should be localized.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationRequiredAttribute"/> class that requires localization.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationRequiredAttribute"/> class.
        /// </summary>
        /// <param name="required">Whether localization is required.</param>
        public LocalizationRequiredAttribute(bool required)
        {
            // The parameterless constructor passes true, so a bare attribute means localization is
            // required.
            Required = required;
        }

        /// <summary>
        /// Gets a value indicating whether localization is required.
        /// </summary>
        public bool Required { get; private set; }
    }

    /// <summary>
    /// Indicates that the value of the marked type (or its derivatives)
    /// cannot be compared using '==' or '!=' operators.
    /// There is only exception to compare with <c>null</c>, it is permitted.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface)]
    public sealed class CannotApplyEqualityOperatorAttribute : Attribute
    {
    }

    /// <summary>
    /// When applied to a target attribute, specifies a requirement for any type marked
    /// with the target attribute to implement or inherit specific type or types.
    /// 
    /// Use this annotation <c>[BaseTypeRequired(typeof(IComponent)]</c> to ensure that all inheritors of a marked type are components.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseTypeRequiredAttribute"/>.
        /// </summary>
        /// <param name="baseType">Specifies which types are required.</param>
        public BaseTypeRequiredAttribute([NotNull] Type baseType)
        {
            // The attribute applies to itself with typeof(Attribute), so any type marked with it
            // must be an attribute.
            BaseType = baseType;
        }
        /// <summary>
        /// Gets the value of the <see cref="BaseType"/> property.
        /// </summary>
        [NotNull] public Type BaseType { get; private set; }
    }

    /// <summary>
    /// Indicates the parameter value is used immediately within the annotated method,
    /// that is, it is not saved somewhere for later invocation.
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Parameter)]
    public sealed class InstantHandleAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates the method is pure, that is, it does not have any side-effects.
    /// The return value of this method is essential and it makes no sence to invoke such method and leave it's result unused.
    /// </summary>
    [AttributeUsageAttribute(AttributeTargets.Method)]
    public sealed class PureAttribute : Attribute
    {
    }

    /// <summary>
    /// Indicates that the marked method is used as a source template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class SourceTemplateAttribute : Attribute
    {
    }

    #region ASP.NET MVC attributes

    /// <summary>
    /// ASP.NET MVC attribute. If applied to an MVC controller parameter, indicates that 
    /// the parameter is used as an MVC master in the controller's action.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. If applied to an MVC controller parameter, indicates that
    /// the parameter is treated as a model type in the controller's action.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a method of the MVC controller or a custom 
    /// helper extension method, indicates that the method returns a path to 
    /// a partial view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a class or a method, indicates that
    /// view errors should not be reported for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSuppressViewErrorAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to an MVC controller parameter, indicates that 
    /// the parameter is used as a Display Template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to an MVC controller parameter, indicates that 
    /// the parameter is used as an Editor Template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to an MVC controller parameter, indicates that 
    /// the parameter is used as a Template.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcTemplateAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. If applied to a method or an MVC controller parameter, indicates that 
    /// it refers to an MVC view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to an MVC controller parameter, indicates that 
    /// the parameter is used as an ASP.NET MVC view component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcViewComponentAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. When applied to a method of the MVC controller or a custom 
    /// helper extension method, indicates that the method returns a path to 
    /// a view component view.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewComponentViewAttribute : Attribute { }

    /// <summary>
    /// ASP.NET MVC attribute. Indicates that the marked parameter or property is an 
    /// ASP.NET MVC action selector. If the parameter or the property value corresponds
    /// to some controller's action, the IDE will indicate those actions that are unreachable by
    /// routing when controller's action list would be rendered.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property)]
    public sealed class AspMvcActionSelectorAttribute : Attribute { }
    #endregion
}
