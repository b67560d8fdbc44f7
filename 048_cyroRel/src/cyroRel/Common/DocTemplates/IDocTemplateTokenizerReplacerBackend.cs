/*
 * Backend lookups for template token replacement: hierarchy elements and element formats by item
 * URI or link, an optional error callback, and the current user's display name.
 */
using Nornenia.Unify.Common;
using System;
using System.Threading.Tasks;

namespace cyroRel.Common.DocTemplates
{
    public interface IDocTemplateTokenizerReplacerBackend
    {
        Task<HierarchyElement?> fetchHierarchyElement(string itemUriOrLink, Action<string, Exception?>? addError = null);
        Task<ElementFormat?> fetchElementFormat(string itemUriOrLink);
        string CurrentUserDisplayName { get; }
    }
}
