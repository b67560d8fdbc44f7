/*
 * Provides string helpers for splitting multiline text, joining arrays or sequences while
 * filtering out null or empty items, and matching text against SQL LIKE style patterns. Splitting
 * is passed to a string processor created on first use, the join variants share one filtering join
 * routine, and the LIKE matchers turn the pattern into an anchored regular expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace cyroRel.Utils
{
    public static class StringExtensions
    {
        #region Split & Join extensions
        
        /// <summary>
        /// Created on the first SplitMultiline call, through the Lazy set up in the static
        /// constructor.
        /// </summary>
        private static readonly Lazy<IStringProcessor> _stringProcessor;

        static StringExtensions()
        {
            _stringProcessor = new Lazy<IStringProcessor>(() => new StringProcessor());
        }

        public static IEnumerable<string> SplitMultiline(this string self) => _stringProcessor.Value.SplitMultiline(self);
        
        /// <summary>Using for String[] join via separator, ignoring null items</summary>
        public static string JoinNotNull(this string[] self, string join)
            => ((IEnumerable<string>)self).JoinNotNull(join);

        /// <summary>Using for String[] join via separator, ignoring null items</summary>
        public static string JoinNotNullOrDefault(this string[] self, string join)
            => ((IEnumerable<string>)self).JoinNotNull(join);

        /// <summary>Using for String[] join via separator, ignoring null and empty items</summary>
        public static string JoinNotNullOrEmpty(this string[] self, string join)
            => ((IEnumerable<string>)self).JoinNotNullOrEmpty(join);
        
        /// <summary>Using for IEnumerable&lt;String&gt; join via separator, ignoring null items</summary>
        public static string JoinNotNull(this IEnumerable<string> self, string separator)
            => self.JoinNotConditional(separator, a => a != null);

        public static string JoinNotNullOrEmpty(this IEnumerable<string> self, string separator)
            => self.JoinNotConditional(separator, a => !String.IsNullOrEmpty(a));

        private static string JoinNotConditional(this IEnumerable<string> self, string separator, Func<string, bool> joinCondition)
        {
            if (self == null) return null;

            // Example: {"a", null, "", "b"} joined with "," gives "a,,b" for JoinNotNull and "a,b"
            // for JoinNotNullOrEmpty.
            var values = self.Where(joinCondition).ToArray();
            // Returns null, not an empty string, when the input is null or no item passes the
            // filter.
            return values.Length > 0 ? String.Join(separator, values) : null;
        }

        /// <summary>Using for String[] extension call string.Join for reversing from: string.Join(key, items)</summary>
        public static string Join(this string[] self, string separator)
        {
            return self == null ? null : String.Join(separator, self);
        }

        #endregion


        #region Like && ILike

        private static readonly Lazy<Regex> regEx1 = new Lazy<Regex>(() => new Regex(@"\.|\$|\^|\{|\[|\(|\||\)|\*|\+|\?|\\", RegexOptions.Compiled));
        private static readonly Lazy<Regex> regEx2 = new Lazy<Regex>(() => new Regex(@"\.|\$|\^|\{|\[|\(|\||\)|\*|\+|\?|\\", RegexOptions.Compiled));

        public static bool Like(this string toSearch, string toFind)
        {
            // Regex metacharacters in the pattern are escaped first, so they match literally and
            // the wildcards inserted next stay unescaped. % and _ are not escaped here.
            var escaped = regEx1.Value.Replace(toFind, ch => @"\" + ch);
            // _ becomes any single character and % any run of characters. Example: "a.b%" turns
            // into a\.b.*, which matches "a.bcd" but not "axbcd".
            var match = escaped.Replace('_', '.').Replace("%", ".*");
            // \A and \z anchor the match to the whole string, and Singleline lets the wildcards
            // match newlines as well.
            return new Regex(@"\A" + match + @"\z", RegexOptions.Singleline).IsMatch(toSearch);
        }

        public static bool ILike(this string toSearch, string toFind)
        {
            var escapedLike = regEx2.Value.Replace(toFind, ch => @"\" + ch);
            var escaped = escapedLike.Replace('_', '.').Replace("%", ".*");
            // Same translation as Like, plus IgnoreCase, so "ABC".ILike("a%") is true.
            return new Regex(@"\A" + escaped + @"\z", RegexOptions.Singleline | RegexOptions.IgnoreCase).IsMatch(toSearch);
        }

        #endregion
    }
}
