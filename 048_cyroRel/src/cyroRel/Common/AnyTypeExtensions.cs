/*
 * Extension methods wrap any object as an AnyType and unwrap it, falling back to defaultValue for
 * a null AnyType.
 */
namespace cyroRel.Common
{
    public static class AnyTypeExtensions
    {
        public static AnyType ToAnyType(this object values)
        {
            return new AnyType { Values = values };
        }
        /// <summary>
        /// A non-null AnyType whose Values is null yields null, not defaultValue.
        /// </summary>
        public static object FromAnyType(this AnyType value, object defaultValue = default)
        {
            return value == null ? defaultValue : value.Values;
        }
    }
}
