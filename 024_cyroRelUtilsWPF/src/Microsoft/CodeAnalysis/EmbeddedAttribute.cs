namespace Microsoft.CodeAnalysis
{
    using System;

    /// <summary>
    /// Being internal and sealed, each assembly holds its own copy, and nothing derives from it.
    /// The suppressions hold because the type only marks other types and is never created by code.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1813:A class with only constant constructors, static methods, or properties should have a private constructor", Justification = "This attribute is not instantiated.")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1852:Type can be sealed", Justification = "This attribute is not instantiated.")]

    /// <summary>
    /// Indicate that a type has been embedded from another assembly. If the compiling assembly does not have
    /// internals visible to the declaring assembly, then the declaring assembly's copy of the attribute will
    /// be inaccessible. So they embed a copy.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
        /// <summary>
        /// The empty constructor is the only one, so the attribute takes no arguments.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2243:AttributeStringLiteralsShouldParseCorrectly", Justification = "This attribute is not instantiated.")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1852:Seal types if possible", Justification = "This attribute is not intended to be used by other assemblies.")]
        public EmbeddedAttribute()
        {
        }
    }
}
