/*
 * Describes the classification window's view model, which extends the readable validity and dirty
 * state with several parts: apply-to-all and delete-source options, per-tab custom commands, an OK
 * command, and closing the window with a query.
 */
using System.ComponentModel;
using System.Collections.ObjectModel;
using cyroRel.Common.WPF;

namespace cyroRel.Forms.Controls.Classification;

public interface IClassificationWindowViewModel : IChangesGetter
{
    bool ApplyToAll { get; set; }
    /// <summary>
    /// The Enabled flags are write-only, while the matching Visible flags can also be read.
    /// </summary>
    bool IsApplyToAllEnabled { set; }
    bool IsApplyToAllVisible { get; set; }
    bool DeleteSource { get; set; }
    bool IsDeleteSourceEnabled { set; }
    bool IsDeleteSourceVisible { get; set; }
    Dictionary<string, List<IPropertyTabCommand>> CustomTabCommandsMap { get; }
    ObservableCollection<IPropertyTabCommand> CustomTabCommands { get; }
    bool SwitchCustomTabCommands(string tabName);
    DelegateCommand OkCommand { get; }
    bool IsOkCommandVisible { get; set; }
    void RegisterForPropertyChanged(IPropertyTab propertyTab);
    void RegisterForPropertyChanged(IChangesGetter changesGetter);
    void EnableCommands();
    void DisableCommands();
    void CloseWithQuery(CancelEventArgs closingEvent);
}
