using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Interop;
using cyroRel.Common;
using cyroRel.Common.Logging;
using Nornenia.Security;

namespace cyroRel.Forms.Controls.Import;

/// <summary>
/// Interaction logic for ImportWindow.xaml
/// </summary>
public partial class ImportWindow : CyroRelWindow
{
    public bool? WindowDialogResult { get; set; }
    public List<string> SuccessfullyArchivedFilePaths { get; set; } = [];
    private readonly ImportViewModel _vm;

    public ImportWindow(
        string targetItemUri,
        IReadOnlyCollection<KeyValuePair<string, object>> defaultAttributeValues,
        bool? deleteSource = null)
    {
        // The view model is created before Initialize, because InitializeActions needs it.
        _vm = new ImportViewModel(this, targetItemUri, defaultAttributeValues, deleteSource);
        Initialize();
    }

    public ImportWindow(ImportValues importValues)
    {
        _vm = new ImportViewModel(this, importValues);
        Initialize();
    }

    private void Initialize()
    {
        // Actions are wired before DataContext and InitializeComponent, so bindings never see null
        // delegates.
        InitializeActions();
        DataContext = _vm;
        InitializeComponent();
    }

    /// <summary>
    /// Initialize all actions
    /// </summary>
    private void InitializeActions()
    {
        // ??= keeps any delegate the view model has already set.
        _vm.CloseWindow ??= () => 
        { 
            SetDialogResult(false);
            Close(); 
        };

        _vm.CloseWindowOK ??= () => 
        {
            SetDialogResult(true);
            Close(); 
        };
    }

    /// <summary>
    /// Sets DialogResult or WindowDialogResult depending on whether the window is modal or not
    /// </summary>
    /// <param name="result">The dialog result</param>
    private void SetDialogResult(bool result)
    {
        // DialogResult may only be set while the window is shown with ShowDialog; otherwise the
        // result goes to WindowDialogResult.
        if (ComponentDispatcher.IsThreadModal && Helper.IsWindowModal(this))
        {
            DialogResult = result;
        }
        else
        {
            WindowDialogResult = result;
        }
    }

    /// <summary>
    /// Realizes the import of a given path
    /// </summary>
    /// <param name="path">Import path</param>
    public void Handle(string path)
    {
        // A single path is wrapped in a one-element collection.
        _vm.Handle([path]);
    }

    /// <summary>
    /// Realizes the import of a given object
    /// </summary>
    /// <param name="dataObject">Object containing the file to be imported</param>
    /// <param name="overrideExtraInfo">Extra archive information</param>
    public void Handle(DataObjectEx dataObject, string overrideExtraInfo = "")
    {
        _vm.Handle(dataObject, overrideExtraInfo);
    }
}
