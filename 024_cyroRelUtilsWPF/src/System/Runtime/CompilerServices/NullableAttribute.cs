namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Indicates the default nullability of reference types within a scope.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method | AttributeTargets.Interface | AttributeTargets.Delegate,
                    AllowMultiple = false,
                    Inherited = false)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Performance", "CA1814:Prefer jagged arrays over multidimensional", Justification = "Necessary to build.")]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed partial class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NullableContextAttribute"/> class.
        /// </summary>
        /// <param name="a">The reference type nullability info.</param>
        public NullableContextAttribute(byte a)
        {
            // A single byte gives the nullability that applies across the whole annotated scope.
            Flag = a;
        }
    }

    /// <summary>
    /// Which reference types are nullable.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue | AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.GenericParameter,
                    AllowMultiple = false,
                    Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NullableAttribute"/> class.
        /// </summary>
        /// <param name="a">The reference type nullability info.</param>
        public NullableAttribute(byte a)
        {
            // The single byte is wrapped in a one-element array, so both constructors give
            // NullableFlags the same shape.
            NullableFlags = new[] { a };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="NullableAttribute"/> class.
        /// </summary>
        /// <param name="a">The reference type nullability info for generic types.</param>
        public NullableAttribute(byte[] a)
        {
            // The caller's array is stored itself, not a copy, so later changes to it show
            // through. For generic types it carries one entry per nested type.
            NullableFlags = a;
        }
    }

    /// <summary>
    /// Indicates that the compiler has emitted ref safety rules.
    /// </summary>
    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    [System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    internal sealed partial class RefSafetyRulesAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RefSafetyRulesAttribute"/> class.
        /// </summary>
        /// <param name="a">The ref safety rules version.</param>
        public RefSafetyRulesAttribute(int a)
        {
            // The number marks which ref safety rules the module was built under.
            Version = a;
        }
    }
}
