/*
 * Extension helpers for building HTML text: QuoteHtml escapes angle-open characters and can
 * replace newlines, and ToHtmlList wraps strings in an unordered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Admin.Templates
{
    public static class SharedCommonHelper
    {
        public static string QuoteHtml(this string plainText, string newlineReplacement = null)
        {
            if (plainText == null) return null;
            // Only '<' is replaced, e.g. "a<b" becomes "a&lt;b".
            string quotedText = Extensions.ReplaceAll(plainText, "<", "&lt;");
            // Only Environment.NewLine sequences match; a null or empty replacement leaves them
            // unchanged.
            if (!String.IsNullOrEmpty(newlineReplacement)) quotedText = Extensions.ReplaceAll(quotedText, Environment.NewLine, newlineReplacement);
            return quotedText;
        }

        /// <summary>
        /// Warning-level obsolete, so existing callers still compile.
        /// </summary>
        [Obsolete("Replaced by Nornenia.Unify.Common.Extensions.ReplaceAll")]
        public static string ReplaceAll(string source, string oldValue, string newValue)
        {
            return Extensions.ReplaceAll(source, oldValue, newValue);
        }

        public static string ToHtmlList(this IEnumerable<string> htmlElements)
        {
            if (htmlElements == null) return null;
            StringBuilder builder = new StringBuilder().AppendLine("\t<ul>");
            bool anyFound = false;
            foreach (var htmlElement in htmlElements)
            {
                // Each element is inserted as given, without escaping.
                builder.AppendLine($"\t\t<li>{htmlElement}</li>");
                anyFound = true;
            }
            // An empty sequence gives "" rather than an empty list block; null input gives null.
            if (!anyFound) return "";
            builder.Append("\t</ul>");
            return builder.ToString();
        }
    }
}
