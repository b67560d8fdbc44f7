/*
 * Removes or replaces the characters that Path reports as invalid in paths or file names, and
 * builds file names capped to a length. Both invalid sets are read once, when the type is
 * initialized, and sorted so that each character is tested with a binary search. CreateFileName
 * joins the name and extension, removes invalid name characters, then truncates, keeping the
 * extension where it fits.
 */
using System;
using System.IO;
using System.Text;

namespace Nornenia.Match;

public static class PathHelper
{
    private static char[] CreateSortedInvalidChar(bool path)
    {
        var invalidChars = path ? Path.GetInvalidPathChars() : Path.GetInvalidFileNameChars();
        // BinarySearch needs a sorted array; unsorted, lookups could miss invalid characters.
        Array.Sort(invalidChars);
        return invalidChars;
    }

    private static char[] s_sortedInvalidPathChars = CreateSortedInvalidChar(true);

    private static char[] s_sortedInvalidNameChars = CreateSortedInvalidChar(false);

    /// <summary>
    /// remove invalid path chars from a path, without affecting valid path delimiters like slash, back slash and colon, https://msdn.microsoft.com/en-us/library/windows/desktop/aa365247(v=vs.85).aspx#paths
    /// </summary>
    /// <param name="filePath">The path.</param>
    /// <returns></returns>
    public static string RemoveInvalidPathChars(string filePath)
    {
        // Removal never lengthens the input, so its length is enough capacity; a null input throws
        // here.
        var sb = new StringBuilder(filePath.Length);
        foreach (var ch in filePath)
            if (Array.BinarySearch(s_sortedInvalidPathChars, ch) < 0)
                sb.Append(ch);
        return sb.ToString();
    }

    public static string RemoveInvalidNameChars(string fileName)
    {
        var sb = new StringBuilder(fileName.Length);
        foreach (var ch in fileName)
            if (Array.BinarySearch(s_sortedInvalidNameChars, ch) < 0)
                sb.Append(ch);
        return sb.ToString();
    }

    /// <summary>
    /// Each invalid character becomes the whole replaceChar string, so the result can grow; an
    /// empty replaceChar behaves like RemoveInvalidPathChars.
    /// </summary>
    public static string ReplaceInvalidPathChars(string filePath, string replaceChar)
    {
        var sb = new StringBuilder(filePath.Length);
        foreach (var ch in filePath)
            if (Array.BinarySearch(s_sortedInvalidPathChars, ch) < 0)
                sb.Append(ch);
            else
                sb.Append(replaceChar);
        return sb.ToString();
    }

    public static string ReplaceInvalidNameChars(string fileName, string replaceChar)
    {
        var sb = new StringBuilder(fileName.Length);
        foreach (var ch in fileName)
            if (Array.BinarySearch(s_sortedInvalidNameChars, ch) < 0)
                sb.Append(ch);
            else
                sb.Append(replaceChar);
        return sb.ToString();
    }

    public static string CreateFileName(string name, string extension, int maxLength)
    {
        // The extension is appended with no separator, so it must carry its own dot; if both are
        // null, RemoveInvalidNameChars gets null and throws.
        if (name == null)
            name = extension;
        else if (extension != null)
            name += extension;
        return TruncateFileName(RemoveInvalidNameChars(name), maxLength);
    }

    public static string CreateFileName(string name, int maxLength)
    {
        return TruncateFileName(RemoveInvalidNameChars(name), maxLength);
    }
    
    public static string TruncateFileName(string fileName, int maxLength)
    {
        if (fileName == null)
            return null;

        if (fileName.Length <= maxLength) 
            return fileName;

        string name = Path.GetFileNameWithoutExtension(fileName);
        string ext = Path.GetExtension(fileName);
        // With no extension, or one longer than the limit, the name is simply cut to maxLength.
        if (string.IsNullOrEmpty(ext) || ext.Length > maxLength)
            return fileName.Substring(0, maxLength);

        // For example, "report.pdf" with maxLength 8 gives namelen 4 and "repo.pdf"; an extension
        // exactly maxLength long leaves only the extension.
        var namelen = maxLength - ext.Length;

        return name.Substring(0, namelen) + ext;
    }
}
