/*
 * Decides, for each folder template, whether and why it clashes with the current hierarchy or with
 * templates already stored, and lists the names of the ones that clash.
 * LoadAvailableFolderTemplates fetches two lists through the hierarchy provider.
 * FormatFolderTemplates sorts the incoming templates and wraps each with the reason found by
 * FindExistsReason. The Templates* methods then pick names out of those wrapped results or out of
 * raw templates. The provider is the only state the class holds.
 */
using cyroRel.API;
using cyroRel.Common.FolderTemplates;
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace cyroRel.Plugins.CommandAction.ExportImport
{
    public class FolderTemplatesTools : IFolderTemplatesTools
    {
        private IHierarchyProvider Provider { get; }

        public FolderTemplatesTools(IHierarchyProvider provider)
        {
            Provider = provider ?? throw new ArgumentNullException(nameof(provider));
        }

        /// <summary>
        /// Null entries are dropped, the rest are sorted by lowercase name and then by ElementType,
        /// and each template is paired with its reason. ToArray runs every check once here, so
        /// later reads of the result do not repeat them. Every template needs a non-null Name, or
        /// ToLowerInvariant throws. A null sequence yields null rather than an empty result.
        /// </summary>
        public IEnumerable<FolderTemplateSelectionVisual> FormatFolderTemplates(
            IEnumerable<FolderTemplate> folderTemplates,
            HierarchyDetails currentHierarchy, 
            List<FolderTemplate> existingTemplates = null,
            List<FolderTemplate> allTemplates = null)
        {
            if (folderTemplates == null)
            {
                return null;
            }

            return folderTemplates
                .Where(a => a != null)
                .OrderBy(ft => ft.Name.ToLowerInvariant())
                .ThenBy(ft => ft.ElementType)
                .Select(ft => FolderTemplateSelectionVisual.Create(ft, this.FindExistsReason(ft, currentHierarchy, existingTemplates, allTemplates)))
                .ToArray();
        }

        /// <summary>
        /// The checks run in a fixed order and the first non-None reason wins: wrong site, then an
        /// ID already in allTemplates, then a name already in existingTemplates. For example, a
        /// template from another site whose ID also appears in allTemplates is reported only as
        /// WrongSite. A null list skips its check.
        /// </summary>
        public FolderTemplateExistsReasons FindExistsReason(
            FolderTemplate template, 
            HierarchyDetails currentHierarchy, 
            List<FolderTemplate> existingTemplates, 
            List<FolderTemplate> allTemplates)
        {
            if (template == null)
            {
                throw new ArgumentNullException(nameof(template));
            }

            var siteExistsReason = CheckForWrongSite(template, currentHierarchy);
            if (siteExistsReason != FolderTemplateExistsReasons.None)
            {
                // first wrong site, as this is the most expensive error to fix
                return siteExistsReason;
            }
            
            var alreadyExistsReason = CheckExistsInAnyOtherTemplate(template, allTemplates);
            if (alreadyExistsReason != FolderTemplateExistsReasons.None)
            {
                return alreadyExistsReason;
            }

            var nameExistsReason = CheckNameAlreadyExists(template, existingTemplates);
            if (nameExistsReason != FolderTemplateExistsReasons.None)
            {
                return nameExistsReason;
            }

            return FolderTemplateExistsReasons.None;
        }

        private FolderTemplateExistsReasons CheckForWrongSite(FolderTemplate template, HierarchyDetails currentHierarchy)
        {
            // When the current hierarchy counts as a new site, a template from any origin is
            // accepted.
            if (HierarchyDetails.IsNewSite(currentHierarchy))
            {
                return FolderTemplateExistsReasons.None;
            }

            if (!currentHierarchy.IsSame(template))
            {
                return FolderTemplateExistsReasons.WrongSite;
            }

            return FolderTemplateExistsReasons.None;
        }

        public IEnumerable<string> TemplatesWithWrongSite(FolderTemplateSelectionVisual[] templates, HierarchyDetails currentHierarchy)
        {
            if (templates == null)
            {
                return null;
            }

            // The filter is deferred, so it runs each time the result is enumerated, and a null
            // element in templates throws at that point.
            return templates.Where(a => IsOrCheckForWrongSite(a, currentHierarchy) == FolderTemplateExistsReasons.WrongSite).Select(a => a.Name);
        }

        /// <summary>
        /// A stored WrongSite is kept, and any other stored reason is passed through, which the
        /// caller then filters out. Only entries stored as None get a fresh site comparison. As a
        /// result, templates flagged for an ID or a name clash are never listed as wrong site.
        /// </summary>
        private FolderTemplateExistsReasons IsOrCheckForWrongSite(FolderTemplateSelectionVisual template, HierarchyDetails currentHierarchy)
        {
            if (template.Exists == FolderTemplateExistsReasons.WrongSite)
            {
                return FolderTemplateExistsReasons.WrongSite;
            }

            if (template.Exists != FolderTemplateExistsReasons.None)
            {
                return template.Exists;
            }

            return CheckForWrongSite(template.Template, currentHierarchy);
        }

        private FolderTemplateExistsReasons CheckExistsInAnyOtherTemplate(FolderTemplate template, List<FolderTemplate> allTemplates)
        {
            // Templates with an empty ID are never treated as duplicates by ID. Null entries in
            // allTemplates are passed over by the ?. comparison.
            if (allTemplates != null && template.ID != Guid.Empty)
            {
                var exists = allTemplates.Where(a => a?.ID == template.ID).Any();
                if (exists)
                {
                    return FolderTemplateExistsReasons.IdAlreadyExists;
                }

                return FolderTemplateExistsReasons.None;
            }

            return FolderTemplateExistsReasons.None;
        }

        private FolderTemplateExistsReasons CheckNameAlreadyExists(FolderTemplate template, List<FolderTemplate> availableTemplates)
        {
            if (availableTemplates != null)
            {
                // A clash needs the same origin hierarchy and site plus a name that is equal when
                // case is ignored. So "Reports" and "REPORTS" from one origin collide, while the
                // same name from another origin does not.
                var exists = availableTemplates.Where(a => a != null
                && a.OriginalHierarchyId == template.OriginalHierarchyId
                && a.OriginalSiteId == template.OriginalSiteId
                && string.Equals(a.Name, template.Name, StringComparison.InvariantCultureIgnoreCase)).Any();
                if (exists)
                {
                    return FolderTemplateExistsReasons.NameAlreadyExists;
                }

                return FolderTemplateExistsReasons.None;
            }
            return FolderTemplateExistsReasons.None;
        }
        public IEnumerable<string> TemplatesWithAnyExistsReason(FolderTemplateSelectionVisual[] templates)
        {
            if (templates == null)
            {
                return null;
            }

            // Returns the names of every template flagged for any reason, evaluated lazily.
            return templates.Where(a => a.Exists != FolderTemplateExistsReasons.None).Select(a => a.Name);
        }

        public IEnumerable<string> TemplatesWithDuplicateName(IEnumerable<FolderTemplateSelectionVisual> templates)
        {
            // Unlike the other overload, a null sequence is not turned into null here; Select
            // throws an ArgumentNullException.
            return TemplatesWithDuplicateName(templates.Select(a => a.Template));
        }

        public IEnumerable<string> TemplatesWithDuplicateName(IEnumerable<FolderTemplate> templates)
        {
            if (templates == null)
            {
                return null;
            }

            // Templates are grouped by uppercase name, and for each group with more than one entry
            // the spelling of its first member is returned. For "Docs", "DOCS" and "Other" the
            // result is just "Docs". Names must be non-null.
            return templates.GroupBy(a => a.Name.ToUpperInvariant())
                .Where(a => a.Count() > 1)
                .Select(a => a.First().Name);
        }

        public async Task<(List<FolderTemplate> all, List<FolderTemplate> existing)> LoadAvailableFolderTemplates(
            HierarchyDetails currentHierarchy, 
            bool includeAll)
        {
            List<FolderTemplate> availableTemplates;
            if (includeAll)
            {
                // This filter is built with no site and no hierarchy. When includeAll is false no
                // query runs and the first list stays empty, so the ID check in FindExistsReason
                // finds nothing.
                var allTemplatesFilter = FolderTemplateFilter.ForSameSiteAndHierarchy(null, null, FolderTemplateReadBackSettings.Everything);
                availableTemplates = await GetFolderTemplates(allTemplatesFilter);
            }
            else
            {
                availableTemplates = new List<FolderTemplate>();
            }

            List<FolderTemplate> existingTemplates;
            // No query is made for a new site; its list of existing templates starts empty.
            if (HierarchyDetails.IsNewSite(currentHierarchy))
            {
                existingTemplates = new List<FolderTemplate>();
            }
            else
            {
                var existingTemplatesFilter = FolderTemplateFilter.ForSameSiteAndHierarchy(currentHierarchy.SiteId, currentHierarchy.HierarchyId, FolderTemplateReadBackSettings.Everything);
                existingTemplates = await GetFolderTemplates(existingTemplatesFilter);
            }

            // The tuple's two lists line up with the allTemplates and existingTemplates parameters
            // of FormatFolderTemplates and FindExistsReason.
            return (availableTemplates, existingTemplates);
        }

        private async Task<List<FolderTemplate>> GetFolderTemplates(FolderTemplateFilter filter)
        {
            var folderTemplateResult = await Provider.GetFolderTemplates(filter);
            // A failed provider call rethrows the exception carried in the result.
            if (folderTemplateResult.OperationResult != HierarchyProviderOperationResult.Success)
            {
                throw folderTemplateResult.Exception;
            }

            // Both Read and NotFound are accepted; any other status is treated as an error.
            if (!cyroRel.Utils.EnumExtensions.IsAny(folderTemplateResult.Result.Status, FolderTemplateResultStatus.Read, FolderTemplateResultStatus.NotFound))
            {
                throw new Exception($"Could not load templates for {filter}. Status={folderTemplateResult.Result.Status}");
            }

            // A null Templates list becomes an empty list.
            return folderTemplateResult.Result?.Templates ?? new List<FolderTemplate>();
        }
    }
}
