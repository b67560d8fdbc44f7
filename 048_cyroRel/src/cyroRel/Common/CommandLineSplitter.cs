/*
 * Splits a command line into arguments at spaces outside double quotes, trims each piece, removes
 * one pair of surrounding quotes and drops empty pieces; the quote state is a local captured by
 * the predicate that Split calls once per character.
 */
namespace cyroRel.Common;

public static class CommandLineSplitter {

    public static IEnumerable<string> SplitCommandLine(this string commandLine) {
        bool inQuotes = false;

        return commandLine.Split(c => {
            if (c == '\"') {
                inQuotes = !inQuotes;
            }

            // Example: for a "b c", the first space splits off a, the quote turns quoting on so
            // the next space is kept, and the last piece "b c" loses its quotes.
            return !inQuotes && c == ' ';
        })
        .Select(arg => arg.Trim().TrimMatchingQuotes('\"'))
        .Where(arg => !string.IsNullOrEmpty(arg));
    }

    private static IEnumerable<string> Split(this string str, Func<char, bool> controller) {
        int nextPiece = 0;

        for (int c = 0; c < str.Length; c++) {
            if (controller(str[c])) {
                yield return str.Substring(nextPiece, c - nextPiece);
                nextPiece = c + 1;
            }
        }

        // The text after the last separator is always yielded, so runs of spaces leave empty
        // pieces that the Where filter removes.
        yield return str.Substring(nextPiece);
    }

    private static string TrimMatchingQuotes(this string input, char quote) {
        if ((input.Length >= 2) && (input[0] == quote) && (input[input.Length - 1] == quote)) {
            return input.Substring(1, input.Length - 2);
        }

        return input;
    }
}
