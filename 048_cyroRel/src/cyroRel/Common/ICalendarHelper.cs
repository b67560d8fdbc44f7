/*
 * Token support for reminder and search-form templates. Each kind has one method that lists its
 * token definitions, optionally for a given time, and one that computes token values from a
 * reminder or search result. FormatTemplate fills a template with token values placed between
 * delimiters, which are braces by default.
 */
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;

namespace cyroRel.Common
{
    public interface ICalendarHelper
    {
        // Remind templates
        TokenDefinition[] ReminderTokenDefinitions(DateTime? optionalDateTime = null);
        TokenValue[] ReminderTokens(Reminder reminder, string webViewer, string webViewerMini, string creatorEmail);

        // SearchFrom templates
        TokenDefinition[] SearchFromTokenDefinitions(DateTime? optionalDateTime = null);
        TokenValue[] SearchFromTokens(SearchResultItem searchResult, string webViewer, string webViewerMini, string creatorName, string creatorEmail, DateTime dateTime, string type, Dictionary<string, string> customFields = null);

        // generic
        string FormatTemplate(string template, TokenValue[] tokens, ElementFormat? format = null, HierarchyItem item = null, char beginDelimeter = '{', char endDelimeter = '}');
    }
}
