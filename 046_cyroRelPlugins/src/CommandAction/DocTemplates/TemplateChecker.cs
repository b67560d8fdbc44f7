/*
 * Lazily created single instance whose check reports whether a document's item status carries the
 * UpToDate flag; a null document gives false.
 */
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.Common.DocTemplates;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public class TemplateChecker
    {
        private static TemplateChecker _instance;

        public static TemplateChecker Instance => _instance ?? (_instance = new TemplateChecker());

        private TemplateChecker() { }

        public bool HasTemplateCached(IHierarchyProvider hierarchyProvider, HierarchyDocument document, string scope = null)
        {
            if (document == null) return false;
            var cachedTemplateState = document.ItemStatus;
            // HasFlag tests only the UpToDate bit, so other flags set alongside it do not change
            // the result.
            return cachedTemplateState.HasFlag(ItemStatuses.UpToDate);
        }
    }
}
