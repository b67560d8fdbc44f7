/*
 * Helpers for enum values: they list an enum's members, test flag combinations against a mask, and
 * read an attribute placed on a member. The flag helpers convert values with Convert.ToInt32, so
 * they work on the int bit pattern. The mask helpers return a fixed answer for a null argument or
 * for two different enum types instead of comparing bits.
 */
using System;
using System.Collections.Generic;
using System.Linq;


namespace Nornenia.Unify.Common
{
    public static class EnumExtensions
    {
        public static Dictionary<int, string> GetEnumList<T>()
        {
            Type enumType = typeof(T);

            //// Can't use type constraints on value types, so have to do check like this
            if (enumType.IsEnum == false) throw new Exception("Type parameter should be of enum type");

            // Cast<int> unboxes each value, so T must have int as its underlying type. Keys are
            // the values and entries are the member names.
            return Enum.GetValues(enumType).Cast<int>().ToDictionary(v => v, v => Enum.GetName(enumType, v));
        }

        public static bool HasNoFlag(this Enum flagsEnumValue)
        {
            return Convert.ToInt32(flagsEnumValue).Equals(0);
        }

        public static bool HasAnyFlag(this Enum flagsEnumValue)
        {
            return !flagsEnumValue.HasNoFlag();
        }

        // '.Any()' vs '.IsAny()'
        // '==' is not supported for apple-to-orange comparisons e.g. 'myType.HasFlag(MyType.Someflag) == true'
        // 'myType.Any(MyType.Someflag) == true' is not elegant enough. It is boolean by its nature. 
        public static bool IsAny<T>(this T enumValue, params T[] expectedEnumValues)
        {
            // Compares the boxed values with object.Equals; an empty list of expected values gives
            // false.
            return expectedEnumValues.Any(a => Equals(enumValue, a));
        }

        public static bool IsInMask(this Enum enumFlagValue, Enum enumFlagMask)
        {
            if (enumFlagValue == null)
                return false;
            if (enumFlagMask == null)
                return true;
            if (enumFlagValue.GetType() != enumFlagMask.GetType())
                return false;
            var enumFlagValueInt = Convert.ToInt32(enumFlagValue);
            if (enumFlagValueInt.Equals(0))
                return false;
            int enumFlagMaskInt = Convert.ToInt32(enumFlagMask);
            // True when every set bit of the value is also in the mask. Mask 0110 with value 0100
            // gives 0110, which equals the mask, so true; value 1100 gives 1110, so false. A zero
            // value is never in the mask, and a null mask accepts any value.
            return (enumFlagValueInt | enumFlagMaskInt) == enumFlagMaskInt;
        }

        public static bool IsOutOfMask(this Enum enumFlagValue, Enum enumFlagMask)
        {
            if (enumFlagValue == null)
                return false;
            if (enumFlagMask == null)
                return false;
            if (enumFlagValue.GetType() != enumFlagMask.GetType())
                return true;
            var enumFlagValueInt = Convert.ToInt32(enumFlagValue);
            if (enumFlagValueInt.Equals(0))
                return false;
            int enumFlagMaskInt = Convert.ToInt32(enumFlagMask);

            // OR-ing with the inverted mask leaves it unchanged only if the value has no bit
            // inside the mask. With mask 0110, value 1000 gives true and value 0010 gives false.
            return (enumFlagValueInt | ~enumFlagMaskInt) == ~enumFlagMaskInt;
        }

        public static bool HasSingleBitSet(this Enum enumFlagValue)
        {
            if (enumFlagValue == null)
                return false;
            var enumFlagValueInt = Convert.ToInt32(enumFlagValue);
            // v & (v - 1) clears the lowest set bit, so the result is zero only when one bit is
            // set: 8 & 7 is 0, true; 6 & 5 is 4, false.
            return (enumFlagValueInt != 0) && ((enumFlagValueInt & (enumFlagValueInt - 1)) == 0);
        }

        public static int GetOutOfBound(this Enum enumFlagValue, Enum enumFlagMask)
        {
            if (enumFlagValue == null)
                return 0;
            if (enumFlagMask == null)
                return 0;
            var enumFlagValueInt = Convert.ToInt32(enumFlagValue);
            if (enumFlagValue.GetType() != enumFlagMask.GetType())
                return 0;
            int enumFlagMaskInt = Convert.ToInt32(enumFlagMask);
            // Returns the value's bits outside the mask: value 1110 with mask 0110 gives 1000,
            // which is 8.
            return enumFlagValueInt & ~enumFlagMaskInt;
        }

        public static int GetInBound(this Enum enumFlagValue, Enum enumFlagMask)
        {
            if (enumFlagValue == null)
                return 0;
            var enumFlagValueInt = Convert.ToInt32(enumFlagValue);
            // Unlike GetOutOfBound, a null or mismatched mask returns the whole value rather than
            // 0. Otherwise value 1110 with mask 0110 gives 0110, which is 6.
            if (enumFlagMask == null)
                return enumFlagValueInt;
            if (enumFlagValue.GetType() != enumFlagMask.GetType())
                return enumFlagValueInt;
            int enumFlagMaskInt = Convert.ToInt32(enumFlagMask);
            return enumFlagValueInt & enumFlagMaskInt;
        }

        public static TAttribute GetAttributeOfType<TAttribute>(this Enum value)
            where TAttribute : Attribute
        {
            var type = value.GetType();
            // ToString gives the member name. A combined flags value or an undefined number has no
            // member with that text, so null is returned.
            var memInfo = type.GetMember(value.ToString()).FirstOrDefault();

            if (memInfo == null)
                return default(TAttribute);

            return Attribute.GetCustomAttribute(memInfo, typeof(TAttribute)) as TAttribute;
        }
    }
}
