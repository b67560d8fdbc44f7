/*
 * Command that opens the template editor for the selected document's DocTemplate. It refreshes the
 * document list when the editor reports a changed hierarchy document.
 */
using System.ComponentModel.Composition;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.DocTemplates;
using cyroRel.Utils;


namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", "EditDocTemplateCommandAction")]
  [ExportMetadata("Description", "Plugin that allows users to use pre-defined Document Templates" + 
                                  ": Edits the DocTemplate of the document.")]
  public class EditDocTemplateCommandAction : CommandActionBase
  {
    #region Public Properties

    public const string CommandName = "EditDocTemplate";
    public override string CommandVerb => CommandName;

    #endregion

    protected override bool canShow()
    {
      // All based on security
      return false;
    }

    #region Override canExecute, Execute

    /// <summary>
    /// Blocks on the async read-permission check for the selected document, because canExecute is
    /// synchronous.
    /// </summary>
    protected override bool canExecute()
    {
      return AsyncHelpers.RunSync(() => canReadDocument(selectedDocument));
    }

    protected override async System.Threading.Tasks.Task executeAsync()
    {
      var document = this.selectedDocument;
      if (document is null) return;

      // A failed lookup, or a document with no template, ends the command silently.
      var result = await DocTemplate_GetByDocumentItemUriAsync(document.ItemUri);
      if (result.IsFailure || result.Result is null)
        return;

      var canEdit = await canEditDocument(document);

      // The editor opens for an existing template (isNew false) and receives the edit permission
      // along with the selected hierarchy element URI. Only the HierarchyDocumentChanged flag
      // triggers a refresh.
      var changes = TemplateEditWindow.Show(parent: null, result.Result, this._hierarchyProvider, document, isNew: false, canEdit, this._uiStateInstance.SelectedHierarchyElementStringItemUri);
      if (changes.HasFlag(DocTemplateChanges.HierarchyDocumentChanged))
      {
        refreshDocList();
      }
    }

    #endregion // Override canExecute, Execute
  }
}
