/*
 * Builds a new en/de placeholder caption map on each call, so callers can change theirs without
 * affecting others.
 */
namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models;

using System.Diagnostics.CodeAnalysis;

[ExcludeFromCodeCoverage]
public static class LocalizedString
{
    public static Dictionary<string, string> GetDefault()
    {
        return new Dictionary<string, string>
        {
            { "en", "<no value>" },
            { "de", "<kein Wert>" }
        };
    }
}
