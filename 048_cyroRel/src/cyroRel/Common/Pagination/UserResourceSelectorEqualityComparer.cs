/*
 * Compares user-resource selectors by SelectorType and SelectorItem, treating two nulls as equal
 * and one null as unequal. Its hash matches UserResourceSelector.GetHashCode, and a null selector
 * hashes to 0.
 */
using System.Xml.Schema;
using Nornenia.Unify.Common;
using ProtoBuf;
using cyroRel.Utils;

namespace cyroRel.Common.Pagination
{
    public class UserResourceSelectorEqualityComparer : IEqualityComparer<UserResourceSelector>
    {
        public bool Equals(UserResourceSelector? x, UserResourceSelector? y)
        {
            if (x == null && y == null) return true;
            if (x == null || y == null) return false;
            // A same-reference pair returns early without comparing fields.
            if (ReferenceEquals(x, y)) return true;

            return object.Equals(x.SelectorType, y.SelectorType) &&
                   object.Equals(x.SelectorItem, y.SelectorItem);
        }
        public int GetHashCode(UserResourceSelector obj)
        {
            if (obj == null)
            {
                return 0;
            }

            return CommonHelper.ROL(CommonHelper.SafeGetHashCode(obj.SelectorItem), 1) ^
                   CommonHelper.ROL(CommonHelper.SafeGetHashCode(obj.SelectorType), 2);
        }
    }
}
