using System;
using System.Collections.Generic;
namespace Infragistics.Documents.Core.DORMELIA.Values
{
    /// <summary>
    /// Compares DORMELIA values so that arrays, such as multi-token values, are equal element by element
    /// rather than by reference.
    /// </summary>
    internal class DORMELIAValueEqualityComparer : IEqualityComparer<object>
    {
        /// <summary>
        /// Retrieves a singleton instance of the <see cref="DORMELIAValueEqualityComparer"/> class.
        /// </summary>
        public static readonly IEqualityComparer<object> Instance = new DORMELIAValueEqualityComparer();

        private DORMELIAValueEqualityComparer()
        {
        }

        bool IEqualityComparer<object>.Equals(object x, object y)
        {
            Array array1 = x as Array;
            Array array2 = y as Array;

            if (array1 != null && array2 != null)
            {
                if (array1.Length != array2.Length)
                    return false;

                for (int i = 0; i < array1.Length; i++)
                {
                    // object.Equals is applied to each element, so nested arrays compare by
                    // reference.
                    if (!object.Equals(array1.GetValue(i), array2.GetValue(i)))
                        return false;
                }

                return true;
            }

            return object.Equals(x, y);
        }

        int IEqualityComparer<object>.GetHashCode(object obj)
        {
            Array array = obj as Array;
            if (array != null)
            {
                int hashCode = 0;
                for (int i = 0; i < array.Length; i++)
                {
                    // The position-dependent shift keeps the hash consistent with ordered,
                    // element-wise equality. Shifts wrap every 16 elements.
                    hashCode ^= (array.GetValue(i).GetHashCode() << (i % 16));
                }

                return hashCode;
            }

            // Non-array values use their own hash, which matches the object.Equals fallback above.
            return obj.GetHashCode();
        }
    }
}
