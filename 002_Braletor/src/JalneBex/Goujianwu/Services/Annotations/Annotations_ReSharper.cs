/*
 * Declares attribute types with no behaviour of their own. Each either stores its constructor
 * arguments in properties with private setters, or carries nothing at all. The AttributeUsage on
 * each type limits where it may be placed. Several are repeatable on a class or an assembly, so
 * one target can hold many instances. String parameters are marked [NotNull], but that mark is
 * only a declaration: nothing here rejects a null at runtime, and a null is stored like any other
 * value.
 */
using System;



#pragma warning disable 1591
// ReSharper disable UnusedMember.Local
// ReSharper disable MemberCanBePrivate.Local
// ReSharper disable UnusedMember.Global
// ReSharper disable UnusedType.Global
// ReSharper disable ClassNeverInstantiated.Global
// ReSharper disable RedundantNameQualifier

// ReSharper disable CheckNamespace

namespace Braletor.JalneBex.Goujianwu.Services.Annotations
{
    /// <summary>
    ///     Индикатор доступа к коллекции
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Constructor)]
    public sealed class CollectionAccessAttribute : System.Attribute
    {
        /// <summary>
        /// Keeps the access kind exactly as passed. The private setter fixes it once the attribute
        /// is built.
        /// </summary>
        public CollectionAccessAttribute(CollectionAccessType collectionAccessType)
        {
            CollectionAccessType = collectionAccessType;
        }

        public CollectionAccessType CollectionAccessType { get; private set; }
    }

    /// <summary>
    ///     Индикатор класса проверки, предотвращающий отображение предупреждений по коду
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class AssertionMethodAttribute : System.Attribute
    {
    }

    /// <summary>
    /// Applies only to parameters, unlike the method-level marker above it, and holds the condition
    /// kind given at construction.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AssertionConditionAttribute : System.Attribute
    {
        public AssertionConditionAttribute(AssertionConditionType conditionType)
        {
            ConditionType = conditionType;
        }

        public AssertionConditionType ConditionType { get; private set; }
    }

    /// <summary>
    ///     Индикатор принудительного завершения работы приложения
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    [Obsolete("Use [ContractAnnotation('=> halt')] instead")]
    public sealed class TerminatesProgramAttribute : System.Attribute
    {
    }

    /// <summary>
    /// Method-only marker with no state. Its presence on a method is the whole signal.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class LinqTunnelAttribute : System.Attribute
    {
    }

    /// <summary>
    /// Parameter-only marker that holds nothing.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class NoEnumerationAttribute : System.Attribute
    {
    }

    /// <summary>
    ///     Индикатор шаблона регулярного выражения
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RegexPatternAttribute : System.Attribute
    {
    }

    /// <summary>
    ///     Индикатор класса, сохраняющего порядок элемента
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Struct | AttributeTargets.Enum)]
    public sealed class NoReorderAttribute : System.Attribute
    {
    }

    /// <summary>
    ///     XAML attribute. Indicates the type that has ItemsSource property and should be treated
    ///     as ItemsControl-derived type, to enable inner items <see cref="T:System.Windows.DataTemplate"/>-scope completion.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class XamlItemsControlAttribute : System.Attribute
    {
    }


    /// <summary>
    ///     XAML attribute. Indicates the property of some <see cref="T:System.Windows.Data.BindingBase"/>-derived type, that
    ///     is used to bind some item of <see cref="T:System.Windows.Controls.ItemsControl"/>-derived type. This annotation will
    ///     enable the <see cref="T:System.Windows.DataTemplate"/>-scope specific completion on such properties.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class XamlItemBindingOfItemsControlAttribute : System.Attribute
    {
    }


    /// <summary>
    /// AllowMultiple lets one class carry several instances, each pairing one TagName with one
    /// ControlType.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class AspChildControlTypeAttribute : System.Attribute
    {
        /// <summary>
        /// Both arguments are stored verbatim. Because [NotNull] is only a mark, a null tag name or
        /// type is accepted without error.
        /// </summary>
        public AspChildControlTypeAttribute([NotNull] string tagName, [NotNull] System.Type controlType)
        {
            TagName = tagName;
            ControlType = controlType;
        }

        [NotNull]
        public string TagName { get; private set; }

        [NotNull]
        public System.Type ControlType { get; private set; }
    }

    /// <summary>
    /// Has the same targets as the next attribute (methods and properties). The two differ only by
    /// type, so tools tell them apart by which one is present.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class AspDataFieldAttribute : System.Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class AspDataFieldsAttribute : System.Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AspMethodPropertyAttribute : System.Attribute
    {
    }

    /// <summary>
    /// Repeatable on a class, so each required attribute name gets its own instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class AspRequiredAttributeAttribute : System.Attribute
    {
        public AspRequiredAttributeAttribute([NotNull] string attribute)
        {
            Attribute = attribute;
        }

        [NotNull]
        public string Attribute { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class AspTypePropertyAttribute : System.Attribute
    {
        /// <summary>
        /// The only constructor requires the flag, so every use must state true or false
        /// explicitly.
        /// </summary>
        public AspTypePropertyAttribute(bool createConstructorReferences)
        {
            CreateConstructorReferences = createConstructorReferences;
        }

        public bool CreateConstructorReferences { get; private set; }
    }


    /// <summary>
    /// Assembly-level and repeatable, with one instance per namespace name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorImportNamespaceAttribute : System.Attribute
    {
        public RazorImportNamespaceAttribute([NotNull] string name)
        {
            Name = name;
        }

        [NotNull]
        public string Name { get; private set; }
    }

    /// <summary>
    /// Assembly-level and repeatable. Each instance pairs a type name with a field name, both given
    /// as plain strings rather than Type objects.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorInjectionAttribute : System.Attribute
    {
        public RazorInjectionAttribute([NotNull] string type, [NotNull] string fieldName)
        {
            Type = type;
            FieldName = fieldName;
        }

        [NotNull]
        public string Type { get; private set; }

        [NotNull]
        public string FieldName { get; private set; }
    }

    /// <summary>
    /// Assembly-level and repeatable, with one directive string per instance.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class RazorDirectiveAttribute : System.Attribute
    {
        public RazorDirectiveAttribute([NotNull] string directive)
        {
            Directive = directive;
        }

        [NotNull]
        public string Directive { get; private set; }
    }

    /// <summary>
    /// This and the remaining attributes are stateless markers that differ only in their allowed
    /// targets. Two more accept only methods, the layout marker accepts a property, and the last
    /// accepts a parameter.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorHelperCommonAttribute : System.Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class RazorLayoutAttribute : System.Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteLiteralMethodAttribute : System.Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class RazorWriteMethodAttribute : System.Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class RazorWriteMethodParameterAttribute : System.Attribute
    {
    }
}
