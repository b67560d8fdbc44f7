/*
 * Declares three internal attribute types for nullability and ref-safety annotations.
 * NullableAttribute keeps a byte array of flags, NullableContextAttribute keeps one flag byte and
 * RefSafetyRulesAttribute keeps a version number.
 */
namespace System.Runtime.CompilerServices
{
    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Property |
        AttributeTargets.Field |
        AttributeTargets.Event |
        AttributeTargets.Parameter |
        AttributeTargets.ReturnValue |
        AttributeTargets.GenericParameter,
        AllowMultiple = false,
        Inherited = false)]
    sealed partial class NullableAttribute : Attribute
    {
        /// <summary>
        /// A single byte is wrapped in a one-element array, so both constructors leave
        /// NullableFlags as an array.
        /// </summary>
        public NullableAttribute(byte value)
        {
            this.NullableFlags = new byte[] { value };
        }

        /// <summary>
        /// The array is stored as passed.
        /// </summary>
        public NullableAttribute(byte[] value)
        {
            this.NullableFlags = value;
        }
    }

    [AttributeUsage(
        AttributeTargets.Class |
        AttributeTargets.Struct |
        AttributeTargets.Method |
        AttributeTargets.Interface |
        AttributeTargets.Delegate,
        AllowMultiple = false,
        Inherited = false)]
    sealed partial class NullableContextAttribute : Attribute
    {
        public NullableContextAttribute(byte value)
        {
            Flag = value;
        }
    }

    [AttributeUsage(AttributeTargets.Module, AllowMultiple = false, Inherited = false)]
    sealed partial class RefSafetyRulesAttribute : Attribute
    {
        public RefSafetyRulesAttribute(int version)
        {
            this.Version = version;
        }
    }
}
