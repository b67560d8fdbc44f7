using System.Collections.Generic;
using System.Linq;

namespace copiedFromUtils.cyroRel.Utils;

// ReSharper disable once InconsistentNaming
internal static class StringExtensions
{
    /// <summary>
    /// Join string array but exclude all null values.
    /// </summary>
    /// <param name="self"></param>
    /// <param name="join"></param>
    public static string JoinNotNull(this string[] self, string join)
    {
        return ((IEnumerable<string>)self).JoinNotNull(join);
    }

    /// <summary>
    /// Join string arrays but exclude all null values.
    /// </summary>
    /// <param name="self"></param>
    /// <param name="separator"></param>
    public static string JoinNotNull(this IEnumerable<string> self, string separator)
    {
        // Returns null, not an empty string, when the input is null or every item is null.
        return self.JoinNotConditional(separator, a => a != null);
    }

    /// <summary>
    /// Join string array but use a condition delegate.
    /// </summary>
    /// <param name="self"></param>
    /// <param name="separator"></param>
    /// <param name="joinCondition"></param>
    private static string JoinNotConditional(
        this IEnumerable<string> self,
        string separator,
        System.Func<string, bool> joinCondition)
    {
        if (self == null)
        {
            return null;
        }

        // ReSharper disable once InvertIf
        string[] values = self
            .Where(joinCondition)
            .ToArray();

        // Because no values gives null, callers can tell "nothing to join" apart from joined empty
        // strings.
        return values.Any()
            ? string.Join(separator, values)
            : null;
    }
}
