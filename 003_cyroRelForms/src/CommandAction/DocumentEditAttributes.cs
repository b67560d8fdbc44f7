/*
 * Opens the attribute (classification) window for the single selected document, or brings an
 * existing one forward. Execute checks the show-details right and needs a selected element and
 * document format. It uses a shared window registry keyed by document URI, so repeat requests
 * reuse a visible window. createWindow loads the document, publishes it as a recent item, and
 * starts editing with the current CommandOption. When the dialog result is true it publishes
 * item-changed and content-changed events. ShouldBeVisible hides the command unless the URI's
 * EidVersion is 0.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.Controls.Classification;
using cyroRel.Forms.Services;
using cyroRel.Resources;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.Forms.CommandAction
{
  /// <summary>
  /// Defines a DocumentEditAttributes CommandAction.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", nameof(DocumentEditAttributes) + "CommandAction")]
  [ExportMetadata("Description", "Shows Attributes dialog for a Document.")]
  public class DocumentEditAttributes : BaseCommand
  {
    private const string VERB = nameof(DocumentEditAttributes);
    public override void Execute()
    {
      if (!this.CanExecute())
        return;

      ItemURI selectedDocumentUri = new ItemURI(this.UIStateInstance.SelectedDocuments.FirstOrDefault()?.ItemUri);
      if (!HierarchyProvider.Security_IsAllowed((string)selectedDocumentUri, Nornenia.Security.DocumentRights.ShowDetails))
      {
        Helper.ShowMessageBoxNoRight(Nornenia.Security.DocumentRights.ShowDetails);
        return;
      }

      if (selectedDocumentUri == null)
        return;

      var parentElement = this.UIStateInstance.SelectedHierarchyElement;
      if (parentElement == null)
        return;

      var documentFormat = this.UIStateInstance.SelectedDocumentFormat;
      if (documentFormat == null)
        return;

      // The key is "DocAttributes_" followed by the document URI string. If the key exists and its
      // window is still alive and visible, that window is restored to normal size and activated. A
      // collected or hidden window is replaced by a new one.
      _ = MainViewModel.AllOpenWindows.AddOrUpdate(
          $"DocAttributes_{selectedDocumentUri}",
          (key) => createWindow(parentElement, documentFormat, (string)selectedDocumentUri),
          (key, existingRef) =>
          {
            if (existingRef != null && existingRef.TryGetTarget(out var existingWindow) && existingWindow.IsVisible)
            {
              existingWindow.WindowState = System.Windows.WindowState.Normal;
              existingWindow.Activate();
              return existingRef;
            }
            else
              return createWindow(parentElement, documentFormat, (string)selectedDocumentUri);
          }
      );
    }

    /// <summary>
    /// Returns a weak reference, so the registry entry does not keep the window from being
    /// collected. Returns null when the document cannot be loaded.
    /// </summary>
    private WeakReference<System.Windows.Window> createWindow(HierarchyElement parentElement,
                                                               ElementFormat documentFormat,
                                                               string documentUri)
    {
      ClassificationWindow classificationWindow = new(null);
      Helper.SetWindowOwner(classificationWindow);
      var doc = AsyncHelpers.RunSync(async () => await HierarchyProvider.Document_GetByItemUriAsync(documentUri, false));
      if (doc.IsFailure || doc.Result == null)
        return null;

      this.EventAggregator.GetEvent<AddRecentItem>().Publish(doc.Result);
      ItemURI uri = new ItemURI(documentUri);
      // CommandOption is passed through as the caller set it, for example "Reminders" from the
      // follow-up command.
      classificationWindow.StartEditDocument(doc.Result, parentElement, documentFormat, this.CommandOption);

      MainViewModel.ShowClassificationWindow(classificationWindow, resultClassification =>
       {
         if (resultClassification == true)
         {
           EventAggregator.GetEvent<HierarchyItemChangedEvent>().Publish(documentUri);
           EventAggregator.GetEvent<ElementDocumentContentChangedEvent>().Publish(parentElement);
         }
       });
      return new WeakReference<System.Windows.Window>(classificationWindow);
    }


    public override bool CanExecute()
    {
      if (UIStateInstance.SelectedDocuments != null
          && UIStateInstance.SelectedDocuments.Count == 1
          && ( UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.Classification ||
              UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.HierarchyTree ||
              UIStateInstance.SelectedHierarchySiteType == HierarchySiteType.SearchResults ) )
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    public override bool ShouldBeVisible()
    {
      if ( CanExecute() && base.ShouldBeVisible() )
      {
        ItemURI uri = new ItemURI(
          this.UIStateInstance.SelectedDocuments.First().ItemUri
        );
        return uri.EidVersion == 0;
      }
      return false;
    }
  }
}
