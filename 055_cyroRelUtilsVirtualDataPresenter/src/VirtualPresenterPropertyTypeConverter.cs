/*
 * Maps between the presenter's logical property types and .NET types in both directions.
 * ElementTypeToPropertyType picks a concrete type for each listed enum member and otherwise falls
 * back to object. PropertyTypeToElementType unwraps nullables, reports enums and Guid as strings,
 * and otherwise falls back to ObjectValue. The two maps are not inverses, so a round trip can
 * change the type.
 */
using System;
using cyroRel.Utils;

namespace cyroRel.Utils.VirtualDataPresenter
{
    public class VirtualPresenterPropertyTypeConverter : IVirtualPresenterPropertyTypeConverter
    {
        /// <summary>
        /// Provides a default reasonable effort conversion of <see cref="VirtualPresenterPropertyType"/> to a real .NET <see cref="Type"/>.
        ///  VirtualPresenterPropertyType data presenter applications <b>MUST NOT</b> rely this method internally, but
        ///  should provide concrete implementation
        /// </summary>
        public Type ElementTypeToPropertyType(VirtualPresenterPropertyType elementType)
        {
            // None, Bool and ObjectValue have no case and reach the default, so Bool maps to
            // object while BooleanValue maps to bool.
            switch (elementType)
            {
                case VirtualPresenterPropertyType.StringValue:
                    return typeof(string);
                case VirtualPresenterPropertyType.IntValue:
                    return typeof(int);
                case VirtualPresenterPropertyType.BooleanValue:
                    return typeof(bool);
                case VirtualPresenterPropertyType.LongValue:
                    return typeof(long);
                case VirtualPresenterPropertyType.ShortValue:
                    return typeof(short);
                case VirtualPresenterPropertyType.DoubleValue:
                    return typeof(double);
                case VirtualPresenterPropertyType.DecimalValue:
                    return typeof(decimal);
                case VirtualPresenterPropertyType.SingleValue:
                    return typeof(float);
                case VirtualPresenterPropertyType.DateTimeValue:
                    return typeof(DateTime);
                case VirtualPresenterPropertyType.DateTimeOffsetValue:
                    return typeof(DateTimeOffset);
                case VirtualPresenterPropertyType.ByteValue:
                    return typeof(byte);
                // Any unlisted value, including a number cast to the enum that names no member,
                // yields object instead of throwing.
                default:
                    return typeof(object);
            }
        }
        
        /// <summary>
        /// Complementary <see cref="ElementTypeToPropertyType"/>
        /// </summary>
        public VirtualPresenterPropertyType PropertyTypeToElementType(Type elementType)
        {
            // A null type is treated as unknown rather than rejected.
            if (elementType == null)
            {
                return VirtualPresenterPropertyType.ObjectValue;
            }
            // GetUnderlyingType returns null for types that are not Nullable<T>, so only those are
            // unwrapped; for example, int? becomes int and then maps to IntValue.
            var underlyingType = Nullable.GetUnderlyingType(elementType);
            if (underlyingType != null)
            {
                elementType = underlyingType;
            }
            // Enums map to StringValue whatever their underlying integer type.
            if (elementType.IsEnum)
            {
                Enum.GetUnderlyingType(elementType);
                return VirtualPresenterPropertyType.StringValue;
            }
            // Matching uses exact type equality, so unlisted types such as uint, sbyte, char or
            // TimeSpan reach ObjectValue.
            if (typeof(string) == elementType){return VirtualPresenterPropertyType.StringValue;}
            if (typeof(int) == elementType){return VirtualPresenterPropertyType.IntValue;}
            if (typeof(bool) == elementType){return VirtualPresenterPropertyType.BooleanValue;}
            if (typeof(long) == elementType){return VirtualPresenterPropertyType.LongValue;}
            if (typeof(short) == elementType){return VirtualPresenterPropertyType.ShortValue;}
            if (typeof(double) == elementType){ return VirtualPresenterPropertyType.DoubleValue;}
            if (typeof(decimal) == elementType){return VirtualPresenterPropertyType.DecimalValue;}
            if (typeof(float) == elementType){return VirtualPresenterPropertyType.SingleValue;}
            if (typeof(DateTime) == elementType){ return VirtualPresenterPropertyType.DateTimeValue;}
            if (typeof(DateTimeOffset) == elementType){return VirtualPresenterPropertyType.DateTimeOffsetValue;}
            if (typeof(byte) == elementType){ return VirtualPresenterPropertyType.ByteValue;}
            // Guid has no logical type of its own, so converting the result back yields string,
            // not Guid.
            if (typeof(Guid) == elementType){return VirtualPresenterPropertyType.StringValue;}
            // Any other type, object included, maps to ObjectValue, which
            // ElementTypeToPropertyType turns back into object.
            return VirtualPresenterPropertyType.ObjectValue;
        }
    }
}
