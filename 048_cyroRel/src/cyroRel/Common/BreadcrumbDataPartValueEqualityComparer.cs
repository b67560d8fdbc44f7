/*
 * Compares breadcrumb part values by item URI, deleted state and ordered parts, with a hash that
 * agrees with that comparison.
 */
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Common
{
    public class BreadcrumbDataPartValueEqualityComparer : IEqualityComparer<BreadcrumbData.PartValue?>
    {
        /// <summary>
        /// A null value or null parts array falls back to null members and an empty array, so null
        /// parts equal empty parts, and parts must match element by element in the same order.
        /// </summary>
        public bool Equals(BreadcrumbData.PartValue? x, BreadcrumbData.PartValue? y)
        {
            if (!EqualityComparer<string>.Default.Equals(x?.ItemUri, y?.ItemUri))
                return false;
            if (!EqualityComparer<BreadcrumbDataDeletedValues?>.Default.Equals(x?.IsDeleted, y?.IsDeleted))
                return false;
            if (!(x?.BreadcrumbParts ?? new string[] { }).SequenceEqual(y?.BreadcrumbParts ?? new string[] { }))
                return false;
            return true;
        }

        public int GetHashCode(BreadcrumbData.PartValue? obj)
        {
            // Parts are left out of the hash, so values that differ only in parts hash alike while
            // Equals still tells them apart.
            return
                Rol(SafeGetHashCode(obj?.ItemUri), 0) ^
                Rol(SafeGetHashCode(obj?.IsDeleted), 1);
        }


        private static int SafeGetHashCode(object obj)=>  cyroRel.Utils.CommonHelper.SafeGetHashCode(obj);
        private static int Rol(int value, int count)
        {
            return cyroRel.Utils.CommonHelper.ROL(value, count);
        }
    }
}
