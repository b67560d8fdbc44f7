/*
 * Supplies a shared checker that reports whether a hierarchy document's status carries the
 * export-in-progress flag.
 */
using cyroRel.API;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public class TemplateChecker
    {
        private static TemplateChecker _instance;
        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static TemplateChecker Instance => _instance ?? (_instance = new TemplateChecker());

        private TemplateChecker()
        {
        }

        public bool HasTemplateCached(IHierarchyProvider hierarchyProvider, HierarchyDocument document, string scope = null)
        {
            if (document == null) return false;
            // True whenever ExportInProgress is among the set flags, regardless of any other flags
            // present.
            return document.ItemStatus.HasFlag(ItemStatuses.ExportInProgress);
        }
    }
}
