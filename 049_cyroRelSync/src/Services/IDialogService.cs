/*
 * Abstraction for showing a topmost message box and returning the clicked button.
 */
using System.Windows;

namespace cyroRel.Sync.Services
{
    public interface IDialogService
    {
        MessageBoxResult ShowTopMost(string messageBoxText, string caption, MessageBoxButton buttons);
    }
}
