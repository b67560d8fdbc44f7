/*
 * Supplies an exit command that shuts the WPF application down through its dispatcher.
 */
using System.Windows.Input;
using cyroRel.Common.WPF;

namespace cyroRel.Sync
{
    public class NotifyIconViewModel
    {
        public ICommand ExitApplicationCommand
        {
            get
            {
                // Each read of this property builds a new command object.
                return new DelegateCommand(() =>
                {
                    // BeginInvoke queues the shutdown on the UI thread rather than running it
                    // during the command call.
                    System.Windows.Application.Current.Dispatcher.BeginInvoke(() =>
                       System.Windows.Application.Current.Shutdown());
                });
            }
        }
    }
}
