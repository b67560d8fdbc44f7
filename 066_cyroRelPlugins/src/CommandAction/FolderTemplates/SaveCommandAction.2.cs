/*
 * Saves the currently selected hierarchy folder as a folder template through a command action
 * exported with MEF. Initialize must run first: it stores the provider, UI state and event
 * aggregator, and builds every folder-template service it needs from one FolderTemplateFactory.
 * Execute picks one of two paths by reading FolderTemplateHelper.NewFolderTemplateApi on each
 * call. Both paths collect the existing template names, show a TemplateEditor dialog around a
 * draft template, snapshot the selected folder, and build the final template from the editor's
 * name, description, folder name, users and owners. The new path sends the template to the
 * provider with CreateFolderTemplate; the old path appends it to the scope's template list and
 * saves that whole list through the UI loader.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;

using cyroRel.API;
using cyroRel.API.FolderTemplates;
using cyroRel.API.Plugins;
using cyroRel.Common.FolderTemplates;
using cyroRel.Common.WPF.HelperClasses;
using cyroRel.Common.WPF.Visuals;
using cyroRel.Plugins.Helpers;

using cyroRel.Resources;
using cyroRel.Utils;

using Nornenia.Unify.Common;
using Nornenia.Unify.Common.FolderTemplates;

using Prism.Events;
using Prism.Mvvm;

namespace cyroRel.Plugins.CommandAction.FolderTemplates
{
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", "SaveFolderTemplateCommandAction")]
  [ExportMetadata("Description", "Plugin that allows users to save a folder structure as a template.")]
  public class SaveCommandAction : BindableBase, ICommandAction
  {
    private const string VERB = "SaveFolderTemplate";

    private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.Plugins.CommandAction.FolderTemplates.SaveCommandAction");

    private IUIStateService                          _uiStateInstance;
    private IHierarchyProvider                       _provider;
    private IEventAggregator                         _eventAggregator;
    [Obsolete("old FolderTempaltes!")]
    private IFolderTemplateBuilder                   _folderTemplateBuilder { get; set; }
    private IHierarchyElementRecursiveBuilder        _hierarchyElementRecursiveBuilder;
    private IFolderTemplateCreator                   _folderTemplateCreator;
    [Obsolete("old FolderTempaltes!")]
    private IFolderTemplateUtils                     _folderTemplateUtils { get; set; }
    [Obsolete("old FolderTempaltes!")]
    private IFolderTemplateLoader                    _folderTemplateLoader { get; set; }
    [Obsolete("old FolderTempaltes!")]
    private IUIFolderTemplateLoader                  _uiLoader { get; set; }

    [Obsolete("Replaced by cyroRel.API.IconPaths.IconPathRoot")]
    protected string IconPathRoot = @"pack://application:,,,/cyroRel.Resources;Component/Icons/";

    /// <summary>
    /// Must be called before Execute, CanExecute and ShouldBeVisible, because they read the fields
    /// set here.
    /// </summary>
    public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance, IEventAggregator EventAggregator)
    {
      _uiStateInstance = UIStateInstance;
      _provider = provider;
      _eventAggregator = EventAggregator;

      // One factory bound to this provider supplies both the current and the obsolete services, so
      // both paths talk to the same provider.
      var api = new FolderTemplateFactory(provider);

      _hierarchyElementRecursiveBuilder = api.HierarchyElementRecursiveBuilder;
      _folderTemplateCreator = api.FolderTemplateCreator;

      // The obsolete services are filled in whether or not the new API flag is set, so
      // ExecuteOldApi can run whichever way the flag reads later.
      ObsoleteInitialize(api);
    }

    [Obsolete("old FolderTemplates!")]
    private void ObsoleteInitialize(FolderTemplateFactory factory)
    {
      _folderTemplateUtils = factory.FolderTemplateUtils;
      _folderTemplateLoader = factory.FolderTemplateLoader;
      _folderTemplateBuilder = factory.FolderTemplateBuilder;
      // Wraps the obsolete loader so that loading and saving run under a progress window.
      _uiLoader = new UIFolderTemplateLoader(_folderTemplateLoader);
    }

    public string CommandVerb
    {
      get
      {
        return VERB;
      }
    }

    public string CommandOption { get; set; }

    public object CommandParam { get; set; }

    public void Execute()
    {
      // Without UI state or a selected element format the command does nothing and reports
      // nothing.
      if (_uiStateInstance == null || _uiStateInstance.SelectedElementFormat == null)
      {
        return;
      }

      if (FolderTemplateHelper.NewFolderTemplateApi)
      {
        ExecuteNewApi();

        return;
      }

      ExecuteOldApi();
    }

    private void ExecuteNewApi()
    {
      // RunSync blocks the calling thread until the name lookup finishes; the names are handed to
      // the editor view model together with the draft.
      string[] nameIds = AsyncHelpers.RunSync(() => FolderTemplateHelper.GetNewFolderTemplateNamesForSameSiteAndHierarchy(_uiStateInstance, _provider, FolderTemplateReadBackSettings.IdOrUri));
      // The draft has only its folder name filled in, taken from the selected element's
      // WebDavName; the other arguments are null.
      var newFolderTemplate = _folderTemplateCreator.Build(null, null, null, _uiStateInstance.SelectedHierarchyElement.WebDavName, null);
      var templateEditorViewModel = new NewTemplateEditorViewModel(_provider, newFolderTemplate, nameIds);
      var editor = new TemplateEditor(true, templateEditorViewModel);

      // ShowDialog returns a nullable bool. Only true, which is set when the editor invokes
      // CreateOrSave, continues; false from Cancel or null ends the command.
      if (editor.ShowDialog() != true)
        return;

      // The folder snapshot is taken only after the user confirms. A null result means
      // CreateTemplateElement already logged the failure, so the command simply ends.
      var createdElement = CreateTemplateElement();

      if (createdElement == null)
        return;

      // Owners and users are reduced to their RecipientById values before they go into the
      // builder.
      var ownerIds = templateEditorViewModel.TargetOwners.Select(u => u.RecipientById).ToList();
      var usersIds = templateEditorViewModel.TargetUsers.Select(u => u.RecipientById).ToList();

      var newTemplate = _folderTemplateCreator.Build(templateEditorViewModel.TargetName, templateEditorViewModel.TargetDescription, createdElement, templateEditorViewModel.TargetFolderName, usersIds, ownerIds);
      _log.DebugFunc(() => "Saving FolderTemplate " + templateEditorViewModel.TargetName.ToStringEx());

      HierarchyProviderResult<FolderTemplateResult> operationResult;
      operationResult = AsyncHelpers.RunSync(() => _provider.CreateFolderTemplate(newTemplate, FolderTemplateReadBackSettings.FoldertemplateFull));

      // Failure is checked at two levels: first the provider call itself, which rethrows the
      // provider's exception, and then the template status, which is turned into an exception that
      // carries the status.
      if (operationResult.OperationResult != HierarchyProviderOperationResult.OK)
        throw operationResult.Exception;

      if (operationResult.Result.Status != FolderTemplateResultStatus.OK)
        throw new Exception($"Could not create template! Status={operationResult.Result.Status}");

      FolderTemplateResult result = operationResult.Result;
      var templateCreated = result?.Templates?.FirstOrDefault();
      var clippingInfo = operationResult.Result?.ClippingInfo;
    }

    [Obsolete("old FolderTempaltes!")]
    private void ExecuteOldApi()
    {
      // The result carries the existing names, the full template list and the scope, and all three
      // are used below; Parent is the owner window for any progress UI.
      var fromWhere = FolderTemplateHelper.GetOldFolderTemplateNamesForSameSiteAndHierarchy(_uiStateInstance, _provider, _uiLoader, _folderTemplateUtils, Parent);

      var newFolderTemplate = _folderTemplateBuilder.Build(null, null, null, _uiStateInstance.SelectedHierarchyElement.WebDavName, null, null);
      var templateEditorViewModel = new OldTemplateEditorViewModel(_provider, newFolderTemplate, fromWhere.Names);
      var editor = new TemplateEditor(true, templateEditorViewModel);

      if (editor.ShowDialog() != true)
        return;

      var createdElement = CreateTemplateElement();

      if (createdElement == null)
        return;

      var ownerIds = templateEditorViewModel.TargetOwners.Select(u => u.RecipientById).ToList();
      var usersIds = templateEditorViewModel.TargetUsers.Select(u => u.RecipientById).ToList();

      var newTemplate = _folderTemplateBuilder.Build(templateEditorViewModel.TargetName,templateEditorViewModel.TargetDescription, createdElement, templateEditorViewModel.TargetFolderName, usersIds, ownerIds);
      _log.DebugFunc(() => "Saving FolderTemplate " + templateEditorViewModel.TargetName.ToStringEx());
      // The new template is appended to the full list for the scope, and SaveTemplates receives
      // that whole list, including the templates that already exist.
      fromWhere.Templates.Add(newTemplate);
      _uiLoader.SaveTemplates(fromWhere.Scope, fromWhere.Templates, Parent);
    }

    /// <summary>
    /// Creates HierarchyElementRecursive
    /// </summary>
    private HierarchyElementRecursive CreateTemplateElement()
    {
      // Any exception raised while building the snapshot is logged together with the folder's
      // ItemUri and turned into null, which both Execute paths treat as a signal to stop.
      try
      {
        return AsyncHelpers.RunSync(() => _hierarchyElementRecursiveBuilder.CreateTemplateElement(_uiStateInstance.SelectedHierarchyElement));
      }
      catch (Exception ex)
      {
        _log.Error("Failed to create a template from folder " + _uiStateInstance.SelectedHierarchyElement.ItemUri, ex);
        return null;
      }
    }

    /// <summary>
    /// Returns icon path based on elementType
    /// </summary>
    /// <param name="elementType">an element type</param>
    /// <returns>Icon path string</returns>
    [Obsolete("Replaced by cyroRel.API.IconPaths.IconPathFromElementType(elementType)")]
    protected string IconPathFromElementType(ElementType elementType)
    {
      return IconPaths.IconPathFromElementType(elementType);
    }

    public bool CanExecute()
    {
      var selItem = _uiStateInstance.SelectedHierarchyElement;

      if (selItem == null)
        return false;

      // This relies on the order of the ElementType enum: only types declared after Position make
      // the command executable.
      return selItem.ElementType > ElementType.Position;
    }

    public bool ShouldBeVisible()
    {
      // The command is shown only when the selection is a valid folder URI and also belongs to the
      // global site.
      return Stuff.IsValidFolderItemUri(_uiStateInstance) && Stuff.IsGlobalSiteFolderItemUri(_uiStateInstance, _provider);
    }

    public List<cyroRel.API.Plugins.CommandActionItem> GetItems()
    {
      return null;
    }

    /// <summary>
    /// This is null when there is no running Application, and callers then pass a null owner.
    /// </summary>
    private Window Parent => Application.Current?.MainWindow;
  }
}
