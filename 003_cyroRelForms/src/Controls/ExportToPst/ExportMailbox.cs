/*
 * Command-action plugin that opens the export window and prepares it from either a search result
 * or the folder selected in the hierarchy. Execute acts only when CanExecute passes. A
 * (SearchQuery, header) tuple argument selects the search-result path and a null argument selects
 * the selected-folder path. Any other argument is only logged, and the window still opens
 * unprepared. Resumable exports are checked before the window is shown.
 */
using System;
using System.ComponentModel.Composition;

using cyroRel.API.Plugins;
using cyroRel.Forms.CommandAction;

using Nornenia.Unify.Common.Search;

using Serilog;

namespace cyroRel.Forms.Controls.ExportToPst
{
  /// <summary>
  /// The MEF Export attribute registers the class as an ICommandAction, so composition finds it
  /// under the metadata name ExportMailboxCommandAction.
  /// </summary>
  [Export(typeof(ICommandAction))]
  [ExportMetadata("Name", nameof(ExportMailbox) + "CommandAction")]
  [ExportMetadata("Description", "Export Mailbox to PST.")]
  public class ExportMailbox : BaseCommandWithArgument
  {
    public override void Execute(object? argument)
    {
      _log.Debug("ExportMailbox.Execute({Argument})", argument);
      var canExecute = CanExecute(argument);
      _log.Debug("ExportMailbox.CanExecute({Argument})=={CanExecute}", argument, canExecute);

      if (canExecute)
      {
        try
        {
          ExportWindow wnd = new ExportWindow(HierarchyProvider);

          if (argument != null)
          {
            if (argument is ValueTuple<SearchQuery, string?> valueFromSearchResult)
            {
              (SearchQuery SearchQuery, string? Header) = valueFromSearchResult;
              wnd.vm.PrepareExportPstFromSearchResult(SearchQuery, Header);
            }
            else
            {
              _log.Warning("ExportMailbox called with unknown argument: {Argument} of type {ArgumentType}",
                            argument,
                            argument.GetType());
            }
          }
          else
          {
            wnd.vm.PrepareExportPstFromSelectedFolder(UIStateInstance.SelectedHierarchyElement, UIStateInstance
                                                                                                   .SelectedHierarchyElementItemURI);
          }

          wnd.vm.CheckResumableExports();

          wnd.Show();
          // When progress is still zero after showing, the bar is given a 0 to 100 range; a
          // non-zero progress set during preparation is left as it is.
          if (wnd.vm.ExportToPSTViewModel.Progress == 0)
          {
            wnd.vm.ExportToPSTViewModel.Maximum = 100;
            wnd.vm.ExportToPSTViewModel.Progress = 0;
          }
        }
        catch (Exception e)
        {
          // Errors are logged together with the argument and then rethrown, so the caller still
          // sees the failure.
          _log.Error(e, "Error in ExportMailbox.Execute({Argument})", argument);
          throw;
        }
      }
    }
  }
}
