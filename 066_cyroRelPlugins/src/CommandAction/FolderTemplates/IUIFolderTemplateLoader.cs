/*
 * Declares loading and saving of folder template lists for a current element scope, with an
 * optional owner window and label.
 */
using System.Collections.Generic;
using System.Windows;
using cyroRel.Common.FolderTemplates;
using Nornenia.Unify.Common.FolderTemplates;

namespace cyroRel.Plugins.CommandAction.FolderTemplates;

/// <summary>
/// Obsolete is given only a message, so any use compiles with a warning rather than an error.
/// </summary>
[System.Obsolete($"old {nameof(FolderTemplates)}!s")]
public interface IUIFolderTemplateLoader
{
    List<FolderTemplate> GetTemplates(IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope, Window owner = null, string label = null);
    void SaveTemplates(IFolderTemplateCurrentElementScope folderTemplateCurrentElementScope, List<FolderTemplate> templates, Window owner, string label = null);
}
