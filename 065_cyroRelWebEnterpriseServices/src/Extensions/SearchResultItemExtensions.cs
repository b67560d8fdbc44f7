/*
 * Turns a search hit's highlight markup into plain summary text or into the highlighted terms; a
 * null item or an empty highlight gives null.
 */
#nullable enable

using System.Linq;
using System.Text.RegularExpressions;
using Nornenia.Unify.Common;

namespace cyroRel.Web.EnterpriseServices.Extensions;

public static class SearchResultItemExtensions
{
  public static string? ToSummary(this SearchResultItem? sr)
  {
    if (!string.IsNullOrEmpty(sr?.Highlight))
      return sr.Highlight
              .Replace("<iPHighlight>", string.Empty, StringComparison.OrdinalIgnoreCase)
              .Replace("</iPHighlight>", string.Empty, StringComparison.OrdinalIgnoreCase);

    return null;
  }

  public static string[]? ToFoundTerms(this SearchResultItem? sr)
  {
    if (string.IsNullOrWhiteSpace(sr?.Highlight)) return null;

    var match = Regex.Match(sr.Highlight, pattern: "(<iPHighlight>([^<]+)</iPHighlight>)+");
    if (!match.Success || match.Groups.Count <= 2) return null;

    // Group 2 keeps every capture of the repeated group, so
    // "<iPHighlight>a</iPHighlight><iPHighlight>b</iPHighlight> c" gives a and b; only the first
    // run of adjacent tags counts, and tag matching here is case-sensitive.
    return match.Groups[2].Captures.Cast<Capture>().Select(c => c.Value)
            .ToArray();
  }
}
