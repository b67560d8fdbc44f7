namespace cyroRel.Utils
{
    /// <summary>Overloads of cyroRel.Utils helpers that 048 calls and 044 does not have.</summary>
    public static class CommonUtilsExtensions
    {
        /// <summary>Null-safe hash code (0 for null), as an extension (CommonHelper.SafeGetHashCode).</summary>
        public static int SafeGetHashCode<T>(this T value) => CommonHelper.SafeGetHashCode(value);

        /// <summary>Rotates the bits of a hash code left (CommonHelper.ROL), as an extension.</summary>
        public static int ROL(this int value, int count) => CommonHelper.ROL(value, count);

        /// <summary>Runs the action for every item.</summary>
        public static void Foreach<T>(this IEnumerable<T> items, Action<T> action)
        {
            if (items == null) return;
            foreach (var item in items) action(item);
        }

        /// <summary>Joins the non-empty strings with ", ".</summary>
        public static string JoinNotNullOrEmpty(this IEnumerable<string> self) => self.JoinNotNullOrEmpty(", ");

        /// <summary>"TypeName(v1, v2, ...)" with each value formatted by FormatValue.</summary>
        public static string FormatToString(this object self, object firstValue, params object[] moreValues)
        {
            var values = new[] { firstValue }.Concat(moreValues ?? Array.Empty<object>());
            return self.GetType().Name + "(" + string.Join(", ", values.Select(v => v.FormatValue())) + ")";
        }
    }
}
