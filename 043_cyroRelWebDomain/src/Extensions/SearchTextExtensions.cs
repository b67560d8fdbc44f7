/*
 * Helps interpret search text: it splits text into words and classifies a search as simple,
 * advanced or empty.
 */
using System;
using cyroRel.Web.Domain.DTO;

namespace cyroRel.Web.Domain.Extensions;

public static class SearchTextExtensions
{
    private static readonly char[] splitChars = new[] { ' ' };

    public static string[] ToWords(this string text)
    {
        // Returns null, never an empty array, for null or empty text or text made only of spaces.
        // Only the space character splits, so tabs stay inside words.
        if (string.IsNullOrEmpty(text)) return null;

        var words = text.Split(splitChars, StringSplitOptions.RemoveEmptyEntries);
        
        if (words.Length == 0) return null;

        return words;
    }

    public static bool IsEmpty(this SearchTextDTO searchText)
    {
        // Both checks tolerate null, so a null search counts as empty.
        return !searchText.IsSimple() && !searchText.IsAdvanced();
    }

    public static bool IsAdvanced(this SearchTextDTO searchText)
    {
        return !string.IsNullOrEmpty(searchText?.Words) ||
            !string.IsNullOrEmpty(searchText?.Phrase) ||
            !string.IsNullOrEmpty(searchText?.AnyWords) ||
            !string.IsNullOrEmpty(searchText?.NonWords);
    }

    public static bool IsSimple(this SearchTextDTO searchText)
    {
        return !string.IsNullOrEmpty(searchText?.ToString());
    }
}
