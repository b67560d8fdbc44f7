/*
 * Backs the name-conflict dialog. From the source, target, existing name, recommended name and the
 * item kinds, it builds a from/to label, a target label and a list of options. Choosing an option
 * writes the result and the apply-to-all flag into the owning window and then calls CloseWindowOK.
 * Closing by Esc or X without a choice records Abort instead. The window must assign CloseWindow
 * and CloseWindowOK before any option executes.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Input;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Controls.Import;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using Nornenia.Unify.Common;

namespace cyroRel.Forms.Controls.Import;

public class NameExistsViewModel : ViewModelBase
{
    private HandleAction _action { get; }
    private HierarchyElement _fromElement { get; }
    private string _fromPath { get; }
    private string SourceName { get; }
    private FolderFileType NewType { get; }
    private HierarchyElement TargetElement { get; }
    /// <summary>
    /// Only the path-based constructor assigns this. The element-based constructor leaves the
    /// enum's default value.
    /// </summary>
    private FolderFileType ExistingType { get; set; }
    private string ExistingName { get; }
    private string RecommendedNewName { get; }
    private NameExistsWindow Window { get; }

    /// <summary>
    /// Set once an option has been chosen, so the later close command does not overwrite the chosen
    /// result with Abort.
    /// </summary>
    private bool _buttonWasPressed;

    private ObservableCollection<OneOption> _options;
    private string _fromToLabel;
    private string _targetLabel;
    private bool _applyToAll;

    public System.Action CloseWindow { get; set; }
    public System.Action CloseWindowOK { get; set; }

    public ICommand OptionCommand { get; set; }
    public ICommand CloseWindowCommand { get; set; }

    /// <summary>
    /// Supplies sample values for the designer with a null window. The obsolete-as-error attribute
    /// stops ordinary code from calling it.
    /// </summary>
    [Obsolete("Design time constructor", true)]
    public NameExistsViewModel() : this(null, "c:\\\\samplePath\\oldName.txt",
        new HierarchyElement { WebDavName = "targetElement" }, "oldName.txt", "newName.txt",
        HandleAction.Import, FolderFileType.File, FolderFileType.File, true)
    {
       
    }

    public NameExistsViewModel(NameExistsWindow window, string fromPath, HierarchyElement targetElement, string existingName, string recommendedNewName,
        HandleAction action, FolderFileType existingType, FolderFileType newType, bool applyToAllVisible)
    {
        Window = window;

        _fromPath = fromPath;
        TargetElement = targetElement;
        ExistingName = existingName;
        RecommendedNewName = recommendedNewName;
        _action = action;
        ExistingType = existingType;
        NewType = newType;
        ATAVisible = applyToAllVisible;

        // For Outlook and cyroRel sources the source name is fixed; for anything else it is the
        // parent folder of the path. For example, "C:\a\b\x.txt" gives "b".
        if (action == HandleAction.Outlook)
        {
            SourceName = "Outlook";
        }
        else if (action == HandleAction.cyroRel)
        {
            SourceName = "cyroRel";
        }
        else
        {
            // A path directly under a drive root, such as "C:\x.txt", gives an empty source name.
            SourceName = Path.GetFileName(Path.GetDirectoryName(fromPath));
        }

        SetLabel();
    }

    public NameExistsViewModel(NameExistsWindow window, HierarchyElement fromElement, HierarchyElement targetElement, string existingName, string recommendedNewName,
        HandleAction action, FolderFileType type, bool applyToAllVisible)
    {
        Window = window;
        _fromElement = fromElement;
        TargetElement = targetElement;
        ExistingName = existingName;
        RecommendedNewName = recommendedNewName;
        _action = action;
        NewType = type;
        ATAVisible = applyToAllVisible;
        // For element-to-element conflicts the source label is the source element's WebDAV name.
        SourceName = fromElement.WebDavName;


        SetLabel();
    }

    /// <summary>
    /// Sets labels and possible actions in window
    /// </summary>
    private void SetLabel()
    {
        // The commands are created here so that both constructors get them.
        OptionCommand = new DelegateCommand<object>(OptionCommand_Execute);
        CloseWindowCommand = new DelegateCommand(CloseWindowCommand_Execute, CloseWindowCommand_CanExecute);

        // TargetElement must be non-null here, because its WebDAV name is dereferenced.
        _fromToLabel = string.Format(Localization.NameExists_FromToLabel, SourceName, TargetElement.WebDavName);

        // The existing item's kind only changes the wording of the label, for example the folder
        // label for an existing folder.
        switch (ExistingType)
        {
            case FolderFileType.Folder:
                _targetLabel = string.Format(Localization.NameExists_FolderLabel, ExistingName);
                break;
            case FolderFileType.File:
                _targetLabel = string.Format(Localization.NameExists_FileLabel, ExistingName);
                break;
            default:
                _targetLabel = string.Format(Localization.NameExists_ItemLabel, ExistingName);
                break;
        }

        // A new folder offers Skip and Rename. A new file offers Replace, but only when the
        // existing item is also a file, followed by Skip and Rename. For example, a file clashing
        // with a folder gets only Skip and Rename. Any other new kind leaves the list empty.
        _options = [];
        switch (NewType)
        {
            case FolderFileType.Folder:
                _options.Add(new OneOption(Localization.OptionsEnum_Skip_Folder, OptionsEnum.Skip));
                _options.Add(new OneOption(string.Format(Localization.OptionsEnum_Rename_Folder, RecommendedNewName), OptionsEnum.Rename));
                break;
            case FolderFileType.File:
                if (ExistingType == FolderFileType.File)
                {
                    _options.Add(new OneOption(Localization.OptionsEnum_Replace_File, OptionsEnum.Replace));
                }
                _options.Add(new OneOption(Localization.OptionsEnum_Skip_File, OptionsEnum.Skip));
                _options.Add(new OneOption(string.Format(Localization.OptionsEnum_Rename_File, RecommendedNewName), OptionsEnum.Rename));
                break;
        }
    }

    #region Properties

    public ObservableCollection<OneOption> Options
    {
        get => _options;
        set => SetProperty(ref _options, value);
    }

    public string FromToLabel
    {
        get => _fromToLabel;
        set => SetProperty(ref _fromToLabel, value);
    }

    public string TargetLabel
    {
        get => _targetLabel;
        set => SetProperty(ref _targetLabel, value);
    }

    public bool ApplyToAll
    {
        get => _applyToAll;
        set => SetProperty(ref _applyToAll, value);
    }

    public bool ATAVisible { get; }

    #endregion Properties

    #region Commands

    /// <summary>
    /// Decides whether the command can be executed
    /// </summary>
    /// <returns>true</returns>
    public bool CloseWindowCommand_CanExecute() => true;

    /// <summary>
    /// The parameter must be a boxed OptionsEnum, because any other type makes the cast throw.
    /// </summary>
    public void OptionCommand_Execute(object param)
    {
        var option = (OptionsEnum)param;

        // Cancel the operation if no action is selected
        if (option == OptionsEnum.Unknown)
        {
            return;
        }

        _buttonWasPressed = true;

        // The flag is copied before closing so the caller can read it from the window afterwards.
        Window.ApplyToAll = _applyToAll;

        if (option == OptionsEnum.Rename)
        {
            Window.NameExistsResult = NameExistsResult.Rename;
        }
        else if (option == OptionsEnum.Replace)
        {
            Window.NameExistsResult = NameExistsResult.Replace;
        }
        else if (option == OptionsEnum.Skip)
        {
            Window.NameExistsResult = NameExistsResult.Skip;
        }

        // Any option other than Unknown closes the window with a true dialog result.
        CloseWindowOK();
    }

    /// <summary>
    /// If the window is closed using Esc or X button
    /// </summary>
    public void CloseWindowCommand_Execute()
    {
        // This runs on every close, so the guard keeps a choice made earlier from being replaced
        // by Abort.
        if (!_buttonWasPressed)
        {
            Window.ApplyToAll = _applyToAll;
            Window.NameExistsResult = NameExistsResult.Abort;
            Window.SetDialogResult(false);
        }
    }

    #endregion
}
