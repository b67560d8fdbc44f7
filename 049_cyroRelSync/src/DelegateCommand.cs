/*
 * ICommand whose behavior comes from two settable delegates: Execute ignores its parameter and
 * calls CommandAction, and CanExecute is true when no CanExecuteFunc is set. CanExecuteChanged
 * relays CommandManager.RequerySuggested so WPF rechecks it on input events.
 */
using cyroRel.Common.WPF;
using System;
using System.Windows.Input;

namespace cyroRel.Sync
{
    [Obsolete("Migrate to cyroRel.Common.WPF.DelegateCommand and remove this implementation!!")]
    public class DelegateCommand : ICommand
    {
        public Action CommandAction { get; set; }
        public Func<bool> CanExecuteFunc { get; set; }

        public void Execute(object parameter) => CommandAction();

        public bool CanExecute(object parameter) => CanExecuteFunc == null || CanExecuteFunc();

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }
    }
}
