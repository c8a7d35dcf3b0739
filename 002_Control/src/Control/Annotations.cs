/*
 * Declares marker attributes and flag enums that record metadata for code-analysis tools and have
 * no runtime behaviour. That metadata covers whether text needs localizing, which parameter is a
 * format string, which symbols are used implicitly, and which parameters name views, templates or
 * paths. Only three of the attributes keep a value: LocalizationRequired, StringFormatMethod and
 * BaseTypeRequired.
 */
using System;

namespace Control.Annotations
{
    /// <summary>
    /// Indicates that marked element should be localized or not
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false)]
    public sealed class LocalizationRequiredAttribute : Attribute
    {
        /// <summary>
        /// With no argument this constructor chains to the bool overload with true, so a bare
        /// [LocalizationRequired] means Required is true.
        /// </summary>
        public LocalizationRequiredAttribute() : this(true) { }

        public LocalizationRequiredAttribute(bool required)
        {
            Required = required;
        }

        [UsedImplicitly]
        public bool Required { get; private set; }

        /// <summary>
        /// Equality looks only at the type and the Required value, so two instances that both say
        /// true are equal. Null or any other type gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            var attribute = obj as LocalizationRequiredAttribute;
            return attribute != null && (attribute.Required == Required);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }

    /// <summary>
    /// The constructor argument is the name of the parameter that holds the format string, not the
    /// format string itself.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class StringFormatMethodAttribute : Attribute
    {
        public StringFormatMethodAttribute(string formatParameterName)
        {
            FormatParameterName = formatParameterName;
        }

        [UsedImplicitly]
        public string FormatParameterName { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public sealed class InvokerParameterNameAttribute : Attribute { }

    /// <summary>
    /// The class applies BaseTypeRequired to itself, which limits its own use to attribute classes.
    /// AllowMultiple lets several instances stack, one base type each.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    [BaseTypeRequired(typeof(Attribute))]
    public sealed class BaseTypeRequiredAttribute : Attribute
    {
        public BaseTypeRequiredAttribute(Type baseType)
        {
            // The constructor takes a single type, so BaseTypes always holds exactly one element.
            BaseTypes = new[] { baseType };
        }

        public Type[] BaseTypes { get; private set; }
    }

    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default is 0x1 | 0x2 | 0x4 = 0x7. It can appear before the members it combines because
        /// C# resolves enum constants by value, not by order.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
        Access = 0x0001,
        Assign = 0x0002,
        InstantiatedWithFixedConstructorSignature = 0x0004,
        InstantiatedNoFixedConstructorSignature = 0x0008,
    }

    [Flags]
    public enum ImplicitUseTargetFlags
    {
        Default = Itself,
        Itself = 0x0001,
        Members = 0x0002,
        /// <summary>
        /// WithMembers is 0x1 | 0x2 = 0x3, which covers the symbol and its members.
        /// </summary>
        WithMembers = Itself | Members,
    }

    /// <summary>
    /// Because MeansImplicitUse is applied here, any symbol marked PublicAPI also counts as used.
    /// </summary>
    [MeansImplicitUse]
    public sealed class PublicAPIAttribute : Attribute
    {
        public PublicAPIAttribute() { }

        /// <summary>
        /// The comment argument is accepted but not stored anywhere.
        /// </summary>
        public PublicAPIAttribute(string comment) { }
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = true)]
    public sealed class InstantHandleAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method, Inherited = true)]
    public sealed class PureAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcMasterAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcModelTypeAttribute : Attribute { }
    /// <summary>
    /// AspMvcPartialView and AspMvcView derive from PathReferenceAttribute, so they mark values as
    /// view names and as paths together.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcPartialViewAttribute : PathReferenceAttribute { }
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public sealed class AspMvcSupressViewErrorAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcDisplayTemplateAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class AspMvcEditorTemplateAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter)]
    public sealed class AspMvcViewAttribute : PathReferenceAttribute { }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Parameter)]
    public sealed class AspMvcActionSelectorAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter, Inherited = true)]
    public sealed class RazorSectionAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked symbol is used implicitly (e.g. via reflection), so it is not reported as unused
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = true)]
    public sealed class UsedImplicitlyAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked attribute makes the symbols it is applied to count as used implicitly
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class MeansImplicitUseAttribute : Attribute { }

    /// <summary>
    /// Indicates that the marked parameter or method holds a path to a file or folder
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public class PathReferenceAttribute : Attribute { }
}
