/*
 * Defines helpers for choosing folder templates against a hierarchy. One call loads an "all" list
 * and an "existing" list of templates. Those lists feed the formatting method and the
 * exists-reason method, as optional or required inputs. The name-returning queries then filter the
 * formatted selections.
 */
using cyroRel.Common.FolderTemplates;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.Plugins.CommandAction.ExportImport;

public interface IFolderTemplatesTools
{
    IEnumerable<FolderTemplateSelectionVisual> FormatFolderTemplates(
        IEnumerable<FolderTemplate> folderTemplates,
        HierarchyDetails currentHierarchy,
        List<FolderTemplate> existingTemplates = null,
        List<FolderTemplate> allTemplates = null);

    FolderTemplateExistsReasons FindExistsReason(
        FolderTemplate template,
        HierarchyDetails currentHierarchy,
        List<FolderTemplate> existingTemplates,
        List<FolderTemplate> allTemplates);

    IEnumerable<string> TemplatesWithWrongSite(FolderTemplateSelectionVisual[] templates,
        HierarchyDetails currentHierarchy);

    IEnumerable<string> TemplatesWithAnyExistsReason(FolderTemplateSelectionVisual[] templates);

    /// <summary>
    /// Duplicate-name detection is overloaded for formatted selection visuals and for raw
    /// templates; both overloads return strings.
    /// </summary>
    IEnumerable<string> TemplatesWithDuplicateName(IEnumerable<FolderTemplateSelectionVisual> templates);
    IEnumerable<string> TemplatesWithDuplicateName(IEnumerable<FolderTemplate> templates);

    /// <summary>
    /// The returned named tuple's lists match the allTemplates and existingTemplates parameters of
    /// FormatFolderTemplates and FindExistsReason.
    /// </summary>
    Task<(List<FolderTemplate> all, List<FolderTemplate> existing)> LoadAvailableFolderTemplates(HierarchyDetails currentHierarchy, bool includeAll);
}
