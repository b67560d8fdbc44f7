// Added for the build: Nornenia.Unify.Common.Tokenizer.GetTokens, the token finder that
// DocTemplateTokenizerReplacer (and the plug-ins) call; declared in no part. Only GetTokens is
// written: the template engine (instance Parse, GetAvailableTokens) that CalendarHelper and the
// plug-ins also use is not recoverable from the callers, so CalendarHelper stays out of the build.
using System.Collections.Generic;

namespace Nornenia.Unify.Common
{
    public class Tokenizer
    {
        /// <summary>
        /// The names between the delimiters, in order of appearance, each once, without the
        /// delimiters: "Hi {user}, {doc.Name}" gives [user, doc.Name]. An unclosed begin delimiter
        /// ends the search. Null or empty text gives null.
        /// </summary>
        public static List<string> GetTokens(string text, char beginDelimiter, char endDelimiter)
        {
            if (string.IsNullOrEmpty(text))
                return null;
            var tokens = new List<string>();
            int start = text.IndexOf(beginDelimiter);
            while (start >= 0)
            {
                int end = text.IndexOf(endDelimiter, start + 1);
                if (end < 0)
                    break;
                var token = text.Substring(start + 1, end - start - 1);
                if (token.Length > 0 && !tokens.Contains(token))
                    tokens.Add(token);
                start = text.IndexOf(beginDelimiter, end + 1);
            }
            return tokens;
        }
    }
}
