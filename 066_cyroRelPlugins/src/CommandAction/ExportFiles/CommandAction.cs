/*
 * Exposes, through MEF metadata, a command that exports the structure under the currently selected
 * hierarchy element to disk. The host must call Initialize first, because CanExecute and Execute
 * both read the stored UI state and provider. Execute repeats the CanExecute check itself. It then
 * passes the selected item and the provider to an ExportFilesWindow, which is shown and processed
 * only after the user has picked a folder.
 */
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using log4net;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Windows;
using Nornenia.Security;

namespace cyroRel.Plugins.CommandAction.ExportFiles;

[Export(typeof(ICommandAction))]
[ExportMetadata("Name", "ExportFilesCommandAction")]
[ExportMetadata("Description", "Exports structure to disk")]
public class CommandAction : Prism.Mvvm.BindableBase, ICommandAction, INotifyPropertyChanged
{
    private static readonly ILog _log = LogManager.GetLogger(
        System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    private IUIStateService _uiStateInstance;
    private IHierarchyProvider _provider;
    private IEventAggregator _eventAggregator;

    public CommandAction()
    {
    }

    public void Initialize(
        IHierarchyProvider provider,
        IUIStateService UIStateInstance,
        IEventAggregator EventAggregator)
    {
        _uiStateInstance = UIStateInstance;
        _provider = provider;
        _eventAggregator = EventAggregator;
    }

    public string CommandVerb => "ExportFiles";

    public string CommandOption { get; set; }

    public object CommandParam { get; set; }

    void SetAllRights()
    {
    }

    public void Execute()
    {
        _log.Debug("ExportFiles.CommandAction.Execute();");

        // Execute repeats the guard, so a direct call still does nothing when no element is
        // selected or read access is denied.
        if (!CanExecute())
        {
            return;
        }

        _log.Debug("ExportFiles.CommandAction.CanExecute()==true;");

        ItemURI itemURI = _uiStateInstance.SelectedHierarchyElementItemURI;

        var win = new ExportFilesWindow(_provider, itemURI);

        // If SelectFolder returns false, the command ends without showing the window. Show runs
        // before Process, so the window is already on screen when processing starts.
        if (win.SelectFolder())
        {
            win.Show();
            win.Process();
        }
    }

    public bool CanExecute()
    {
        ItemURI itemURI = _uiStateInstance.SelectedHierarchyElementItemURI;

        // Short-circuiting means a null selection returns false before the security check, so
        // Security_IsAllowed is never called with a null item.
        if (itemURI != null 
            && _provider.Security_IsAllowed(itemURI, FolderRights.Read))
            return true;

        return false;
    }

    public bool ShouldBeVisible()
    {
        return true;
    }

    public List<CommandActionItem> GetItems()
    {
        // Returns null rather than an empty list, so callers must handle null.
        return null;
    }
}
