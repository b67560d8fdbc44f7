/*
 * Shows validation messages as message boxes owned by the stored window. Warnings, failures and
 * missing folder or document rights are each passed to the message box helper. The payload
 * arguments are ignored. Any exception thrown while showing a box is logged and swallowed, so
 * validation never fails because of the UI.
 */
using System;
using cyroRel.Common.ItemOperations;
using cyroRel.Common.WPF.CommonServices;
using Nornenia.Security;
using Serilog;

namespace cyroRel.Forms.Controls.Import;

public class ItemValidationsUtilsWindowsUI : IItemValidationsUtilsUI
{
    /// <summary>
    /// Unlike the helper and the logger, the window is not checked for null.
    /// </summary>
    private System.Windows.Window _window;

    private IMessageBoxHelper _messageBoxHelper;
    private readonly ILogger _log;

    public ItemValidationsUtilsWindowsUI(System.Windows.Window window, IMessageBoxHelper messageBoxHelper, ILogger log)
    {
        _window = window;
        _messageBoxHelper = messageBoxHelper ?? throw new ArgumentNullException(nameof(messageBoxHelper));
        _log = log ?? throw new ArgumentNullException(nameof(log));
    }

    public void ShowWarning(string errorMessage, string caption, object payload)
    {
        WithMessageBox(a => a.ShowWarningUI(errorMessage, caption, _window));
    }

    public void ShowFailure(string errorMessage, string caption, object payload)
    {
        WithMessageBox(a => a.ShowFailureUI(errorMessage, caption, _window));
    }

    public void ShowNoRight(FolderRights folderRight, string caption, object payload)
    {
        WithMessageBox(a => a.ShowNoRightUI(_window, folderRight, caption));
    }

    public void ShowNoRight(DocumentRights documentRight, string caption, object payload)
    {
        WithMessageBox(a => a.ShowNoRightUI(_window, documentRight, caption)); 
    }

    /// <summary>
    /// Returns true when an exception was caught and logged, and false otherwise, including when
    /// the action is null. The callers here discard this value.
    /// </summary>
    private bool WithMessageBox(Action<IMessageBoxHelper> action)
    {
        try
        {
            action?.Invoke(_messageBoxHelper);
            return false;
        }
        catch (Exception e)
        {
            _log.Error(e, "An error occurred while showing a message box.");
            return true;
        }
    }
}
