/*
 * Declares message box helpers that share a settable owner Window, with optional captions. The
 * Error, Warn and Info forms return nothing, and the question forms return a MessageBoxResult.
 */
using System.Windows;

namespace cyroRel.Plugins.WPF.WpfHelpers;

public interface IMessageBoxTool
{
    Window Window { get; set; }

    void Error(string message, string caption = null);
    void Warn(string message, string caption = null);
    void Info(string message, string caption = null);
        
    MessageBoxResult ErrorYesNoCancel(string message, string caption = null);
    MessageBoxResult WarnYesNoCancel(string message, string caption = null);
    MessageBoxResult QuestionYesNo(string message, string caption = null);
}
