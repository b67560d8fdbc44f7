using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using cyroRel.Common.Logging;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Forms.Controls.Import;

/// <summary>
/// It is used for user to decide what will be happened when import is attempted but there is already same name
/// </summary>
public partial class NameExistsWindow : CyroRelWindow
{
    public bool? WindowDialogResult { get; set; }
    public NameExistsResult NameExistsResult { get; set; }

    public bool ApplyToAll { get; set; }

    private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<NameExistsWindow>();

    private readonly NameExistsViewModel _vm;

    public NameExistsWindow(string fromPath, HierarchyElement targetElement, string existingName, string recommendedNewName, 
        HandleAction action, FolderFileType existingType, FolderFileType newType, bool applyToAllVisible)
    {
        // Logs only the element URIs, not whole objects.
        _log.Debug(
            "NameExistsWindow {Parameters}",
            new {
                    fromPath, 
                    targetElement = targetElement?.ItemUri, 
                    existingName, 
                    recommendedNewName, 
                    newType,
                 applyToAllVisible
                }.FormatParameters());

        _vm = new NameExistsViewModel(this, fromPath, targetElement, existingName, recommendedNewName, action, existingType, newType, applyToAllVisible);

        // Actions are wired before DataContext and InitializeComponent, so bindings see a complete
        // view model.
        InitializeActions();
        DataContext = _vm;
        InitializeComponent();
    }

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="fromElement">Source element</param>
    /// <param name="targetElement">Destination element</param>
    /// <param name="existingName">Name of the already existed item in a destination</param>
    /// <param name="recommendedNewName">Name will be suggested for the incoming item</param>
    /// <param name="action">Instigator of the rename</param>
    /// <param name="type">Folder or File</param>
    /// <param name="ataVisible">Whether ApplyToAll checkbox is visible</param>
    private NameExistsWindow(HierarchyElement fromElement, HierarchyElement targetElement, string existingName,
        string recommendedNewName, HandleAction action, FolderFileType type, bool ataVisible)
    {
        _log.Debug(
            "NameExistsWindow {Parameters}",
            new {
                    fromElement = fromElement?.ItemUri, 
                    targetElement = targetElement?.ItemUri, 
                    existingName, 
                    recommendedNewName, 
                    type,
                    ataVisible
                }.FormatParameters());

        _vm = new NameExistsViewModel(this, fromElement, targetElement, existingName, recommendedNewName, action, type, ataVisible);

        InitializeActions();
        DataContext = _vm;
        InitializeComponent();
    }

    /// <summary>
    /// Initialize all actions
    /// </summary>
    private void InitializeActions()
    {
        _vm.CloseWindow ??= () =>
        {
            _log.Debug("CloseWindow {NameExistsResult}", NameExistsResult);
            SetDialogResult(false);
            Close();
        };

        _vm.CloseWindowOK ??= () =>
        {
            _log.Debug("CloseWindowOK {NameExistsResult}", NameExistsResult);
            SetDialogResult(true);
            Close();
        };
    }

    private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
    {
        // Brings the dialog to the front when it opens.
        Activate();

        // Focus without actually keyboard focus (the windows is not active at this moment). Do it now, we need it later
        OptionsListBox.Focus();

        // Select the first option
        OptionsListBox.SelectedIndex = 0;
            
        // Now focus on it. We have to keep window not focused. Otherwise "SetDialogResult" doesn't work correctly. We need it.
        var selectedItem = OptionsListBox.SelectedItem;
        if (selectedItem != null)
        {
            // The container can be null if it has not been generated yet; in that case focus is
            // left alone.
            if (OptionsListBox.ItemContainerGenerator.ContainerFromItem(selectedItem) is System.Windows.Controls.ListBoxItem
                lbi)
            {
                lbi.Focus();
                Keyboard.Focus(lbi);
            }
        }
    }

    /// <summary>
    /// Captures key down pressing
    /// If Enter pressed, the command on selected listboxitem will be executed
    /// </summary>
    private void listBox_KeyDown(object sender, KeyEventArgs e)
    {
        // Enter runs the selected option. This is the keyboard path that matches clicking that
        // option's button.
        if (e.Key == Key.Enter)
        {
            // If nothing is selected, do nothing
            if (OptionsListBox.SelectedItem is OneOption option)
            {
                _vm.OptionCommand_Execute(option.Option);
            }
        }
    }

    /// <summary>
    /// Sets DialogResult or WindowDialogResult depending on whether the window is modal or not
    /// </summary>
    /// <param name="result">The dialog result</param>
    public void SetDialogResult(bool result)
    {
        // Setting DialogResult on a window that was not shown with ShowDialog throws, so non-modal
        // results go to WindowDialogResult.
        if (ComponentDispatcher.IsThreadModal)
        {
            DialogResult = result;
        }
        else
        {
            WindowDialogResult = result;
        }
    }
}
