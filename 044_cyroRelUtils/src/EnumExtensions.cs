/*
 * Works with enum values as raw bit patterns. ToNumber widens any enum to ulong, masking signed
 * types to their own width, and the mask, flag and split helpers compare those numbers. The mask
 * helpers return early, each with its own fixed answer, for a null value, a null mask or two
 * different enum types. Other helpers list an enum's members as a dictionary, parse strings into
 * enums and OR together the single-bit members of a flags enum.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace cyroRel.Utils
{
    public static class EnumExtensions
    {
        public static Dictionary<int, string> GetEnumList<TEnum>()
        {
            return GetEnumList<TEnum, int>();
        }

        public static Dictionary<TEnumBase, string> GetEnumList<TEnum, TEnumBase>()
        {
            Type enumType = typeof(TEnum);
            if (enumType.IsEnum == false)
            {
                throw new Exception($"Type parameter should be of enum type but got type {enumType.FormatValue()}");
            }

            // Keys are the boxed values unboxed as TEnumBase, which must match the enum's
            // underlying type. An enum with two names for one value produces a duplicate key,
            // which makes ToDictionary throw.
            return Enum.GetValues(enumType).Cast<TEnumBase>().ToDictionary(v => v, v => Enum.GetName(enumType, v));
        }

        public static bool HasNoFlag(this Enum flagsEnumValue)
        {
            // A null value yields false here, because the lifted comparison of null with 0 is
            // false. HasAnyFlag therefore returns true for null.
            return flagsEnumValue?.ToNumber() == 0x00UL;
        }

        public static bool HasAnyFlag(this Enum flagsEnumValue)
        {
            return HasNoFlag(flagsEnumValue) == false;
        }

        public static bool IsAny<T>(this T value, params T[] expectedValues) =>
         expectedValues.Any(a => Equals(value, a));

        public static bool IsInMask(this Enum enumFlagValue, Enum enumFlagMask)
        {
            if (enumFlagValue == null)
            {
                return false;
            }

            // if mask is not given, anything is allowed
            if (enumFlagMask == null)
            {
                return true;
            }

            // Values of different enum types never count as inside each other's mask.
            if (enumFlagValue.GetType() != enumFlagMask.GetType())
            {
                return false;
            }

            var flagsValue = enumFlagValue.ToNumber();
            if (flagsValue == 0x00UL)
            {
                return false; // Flags value are set to 0, but mask is set - is invalid
            }
            var flagsMask = enumFlagMask.ToNumber();

            // True when every bit of the value lies in the mask. Value 0b0101 with mask 0b0111 ORs
            // to 0b0111, which equals the mask; value 0b1000 ORs to 0b1111 and fails.
            return (flagsValue | flagsMask) == flagsMask;
        }

        public static bool IsOutOfMask(this Enum enumFlagValue, Enum enumFlagMask)
        {
            if (enumFlagValue == null)
            {
                return false;
            }

            // if mask is not given, nothing is out of bounce
            if (enumFlagMask == null)
            {
                return false;
            }

            // Unlike in IsInMask, a type mismatch counts as out of mask.
            if (enumFlagValue.GetType() != enumFlagMask.GetType())
            {
                return true;
            }

            var flagsValue = enumFlagValue.ToNumber();
            if (flagsValue == 0x00UL)
            {
                return false; // Flags value are set to 0, but mask is set - is invalid
            }

            // Inverting the mask makes the same subset test ask whether the value avoids every
            // mask bit. With mask 0b0011, value 0b0100 passes, while 0b0110 fails because it
            // shares bit 0b0010.
            var flagsMask = (~enumFlagMask.ToNumber());

            return (flagsValue | flagsMask) == flagsMask;
        }

        public static bool HasSingleBitSet(this Enum enumFlagValue)
        {
            if (enumFlagValue == null)
            {
                return false;
            }
            var flagsValue = enumFlagValue.ToNumber();

            // x & (x - 1) clears the lowest set bit, so the result is zero only for powers of two:
            // 8 & 7 is 0, while 6 & 5 is 4.
            return flagsValue != 0UL && (flagsValue & (flagsValue - 1)) == 0UL;
        }

        public static ulong GetOutOfBound(this Enum enumFlagValue, Enum enumFlagMask)
        {
            if (enumFlagValue == null)
            {
                return 0x00;
            }

            // if mask is not given, nothing is out of bounce
            if (enumFlagMask == null)
            {
                return 0x00;
            }

            if (enumFlagValue.GetType() != enumFlagMask.GetType())
            {
                return 0x00;
            }

            var flagsValue = enumFlagValue.ToNumber();
            var mask = enumFlagMask.ToNumber();

            // Returns the value bits that the mask does not cover; value 0b0110 with mask 0b0011
            // gives 0b0100.
            return flagsValue & (~mask);
        }

        public static ulong GetInBound(this Enum enumFlagValue, Enum enumFlagMask)
        {
            if (enumFlagValue == null)
            {
                return 0x00;
            }

            var flagsValue = enumFlagValue.ToNumber();

            // if mask is not given, nothing is out of bounce
            if (enumFlagMask == null)
            {
                // Without a usable mask, the whole value counts as in bound, which is the opposite
                // default to GetOutOfBound.
                return flagsValue;
            }

            if (enumFlagValue.GetType() != enumFlagMask.GetType())
            {
                return flagsValue;
            }

            var mask = enumFlagMask.ToNumber();

            return flagsValue & mask;
        }

        public static ulong ToNumber(this Enum enumValue)
        {
            if (enumValue == null)
            {
                throw new ArgumentNullException(nameof(enumValue));
            }

            var typeUnderlying = enumValue.GetType().GetEnumUnderlyingType();

            if ((typeUnderlying == typeof(byte))
             || (typeUnderlying == typeof(ushort))
             || (typeUnderlying == typeof(uint))
             || (typeUnderlying == typeof(ulong)))
            {
                return Convert.ToUInt64(enumValue, CultureInfo.InvariantCulture);
            }

            // Signed bases are masked to their own width so negative values do not sign-extend:
            // sbyte -1 becomes 0xFF (255) and int -1 becomes 0xFFFFFFFF. Long keeps all 64 bits,
            // so -1 becomes ulong.MaxValue.
            if (typeUnderlying == typeof(sbyte))
            {
                return (ulong)(Convert.ToInt64(enumValue, CultureInfo.InvariantCulture) & byte.MaxValue);
            }

            if (typeUnderlying == typeof(short))
            {
                return (ulong)(Convert.ToInt64(enumValue, CultureInfo.InvariantCulture) & ushort.MaxValue);
            }

            if (typeUnderlying == typeof(int))
            {
                return (ulong)(Convert.ToInt64(enumValue, CultureInfo.InvariantCulture) & uint.MaxValue);
            }

            if (typeUnderlying == typeof(long))
            {
                return (ulong)Convert.ToInt64(enumValue, CultureInfo.InvariantCulture);
            }

            throw new InvalidOperationException(
                $"Cannot convert enum {enumValue.GetType()} of base type {typeUnderlying} to ulong.");
        }

        public static bool HasAny(this Enum self, params Enum[] values)
        {
            if (self == null)
            {
                // A null value matches only when no candidates are given.
                if ((values == null) || (values.Length == 0))
                {
                    // null == any empty enum
                    return true;
                }

                return false;
            }

            return values.Any(a => Equals(self, a));
        }

        /// <summary>
        /// The struct constraint limits T to value types before this overload delegates with
        /// typeof(T). Enum.Parse throws if the text matches no member.
        /// </summary>
        public static T ParseEnum<T>(this String value, Boolean ignoreCase = false) where T : struct =>
            value.ParseEnum<T>(typeof(T), ignoreCase);

        public static T ParseEnum<T>(this String value, Type enumType, Boolean ignoreCase = false) =>
            (T)Enum.Parse(enumType, value, ignoreCase);

        public static IEnumerable<Enum> SplitFlags(this Enum self)
        {
            // As an iterator, this body runs only when enumeration starts, so a null value throws
            // then rather than at the call.
            var selfNumber = self.ToNumber();

            var nvps = Enum.GetValues(self.GetType()).Cast<Enum>().Select(a => (e: a, v: a.ToNumber())).ToArray();
            var nps = nvps.Where(a => a.v == 0).ToArray();

            // A zero value yields only the first zero-valued member. With no such member, nothing
            // is yielded, because no other member passes the test below.
            if ((selfNumber == 0x00) && nps.Any())
            {
                yield return nps.First().e;
                yield break;
            }

            foreach (var nv in nvps)
            {
                // Every member whose bits all lie in the value is yielded, including composite and
                // zero-valued members. For None=0, Read=1, Write=2, ReadWrite=3 and value 3, all
                // four come out.
                if ((selfNumber | nv.v) == selfNumber)
                {
                    yield return nv.e;
                }
            }
        }

        public static long GetSignedSingleBitsSet<TFlagsEnum>()
        {
            var underlayingType = typeof(TFlagsEnum).GetEnumUnderlyingType();
            // The query is lazy, so the type check below runs before any member is converted. The
            // result ORs the single-bit members; for example, members 1, 2, 4 and 6 give 7.
            var all = Enum.GetValues(typeof(TFlagsEnum)).Cast<Enum>().Where(n => n.HasSingleBitSet());
            if (!(typeof(sbyte).Equals(underlayingType) ||
                typeof(short).Equals(underlayingType) ||
                typeof(int).Equals(underlayingType) ||
                typeof(long).Equals(underlayingType)))
            {
                throw new InvalidOperationException("This Method only works with enums based on singed types.");
            }

            long result = 0L;
            all.Select(Convert.ToInt64).ForEach(n => result |= n);

            return result;
        }

        public static ulong GetUnsignedSingleBitsSet<TFlagsEnum>()
        {
            var underlayingType = typeof(TFlagsEnum).GetEnumUnderlyingType();
            var all = Enum.GetValues(typeof(TFlagsEnum)).Cast<Enum>().Where(n => n.HasSingleBitSet());
            // Mirrors the signed version: here every signed base is rejected, and the single-bit
            // members are ORed as ulong.
            if ((typeof(sbyte).Equals(underlayingType) ||
                typeof(short).Equals(underlayingType) ||
                typeof(int).Equals(underlayingType) ||
                typeof(long).Equals(underlayingType)))
            {
                throw new InvalidOperationException("This Method only works with enums based on unsinged types.");
            }

            ulong result = 0UL;
            all.Select(Convert.ToUInt64).ForEach(n => result |= n);

            return result;
        }
    }
}
