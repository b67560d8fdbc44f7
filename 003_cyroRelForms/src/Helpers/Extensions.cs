/*
 * Two generic sequence helpers. One joins items into a newline-separated string for display, and
 * the other compares two sequences of equal size without regard to order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Helpers
{
    public static class Extensions
    {
        /// <summary>
        /// A null list gives "&lt;null&gt;" and an empty one gives "". Each item's ToString is
        /// used, so a null item throws. For example, [1, 2] gives "1\n2".
        /// </summary>
        public static string ToStringJoin<T>(this IEnumerable<T> list)
        {
            if (list == null)
            {
                return "<null>";
            }
            else
            {
                string ls = "";
                bool first = true;
                foreach (var item in list)
                {
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        ls += "\n";
                    }
                    ls += item.ToString();
                }

                return ls;
            }
        }

        /// <summary>
        /// The items of list must be distinct, because Add throws on a repeated key. Counts must
        /// match, each item of other must occur in list, and every count must end at zero. For
        /// example, ["a","b"] against ["a","a"] leaves b at 1 and returns false. Both sequences are
        /// enumerated twice.
        /// </summary>
        public static bool ListEquals<T>(this IEnumerable<T> list, IEnumerable<T> other) where T : IEquatable<T>
        {
            if (list.Count() != other.Count())
            {
                return false;
            }
            var dic = new Dictionary<T, int>();
            foreach (var item in list)
            {
                dic.Add(item, 1);
            }
            foreach (var item in other)
            {
                if (dic.ContainsKey(item))
                {
                    dic[item] -= 1;
                }
                else
                {
                    return false;
                }
            }

            return dic.Values.All(x => x == 0);
        }
    }
}
