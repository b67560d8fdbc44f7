/*
 * Declares error and warning reporting that takes the message as a Func<string>, so the text can
 * be built on demand. Each call returns a message string, and the yes-no-cancel variants pair it
 * with a MessageBoxResult.
 */
using System;
using System.Windows;

namespace cyroRel.Plugins.CommandAction.ExportImport;

public interface ILogAndShow
{
    string Error(Func<string> message, string caption, Exception exception = null);
    string Warn(Func<string> message, string caption, Exception exception = null);
    (MessageBoxResult result, string message) ErrorYesNoCancel(Func<string> message, string caption,
        Exception exception = null, bool showMessageBox = true);
    (MessageBoxResult result, string message) WarnYesNoCancel(Func<string> message, string caption,
        Exception exception = null, bool showMessageBox = true);

}
