/*
 * Base for commands that raise CanExecuteChanged on the UI thread. Subscribers are called directly
 * when the caller is already on the UI dispatcher thread; otherwise the call is marshalled through
 * DispatcherHelper.InvokeUi, which is also the fallback when the direct call throws
 * InvalidOperationException.
 */
using System;
using System.Threading;
using System.Windows.Input;
using cyroRel.Utils;
using cyroRel.Utils.WPF;

namespace cyroRel.Common.WPF
{
    public abstract class DelegateCommandBase : ICommand
    {
        public abstract bool CanExecute(object p);

        public abstract void Execute(object p);

        public event EventHandler CanExecuteChanged;
        public void RaiseCanExecuteChanged()
        {
            if (null != CanExecuteChanged)
            {
                try
                {
                    // When no UI dispatcher is set, the ?. operator yields null, the thread
                    // comparison fails and the marshalled path is taken.
                    if (DispatcherHelper.UIDispatcher.DispatcherInstance()?.Thread == Thread.CurrentThread)
                    {
                        CanExecuteChanged(this, EventArgs.Empty);
                    }
                    else
                    {
                        DispatcherHelper.InvokeUi(() => CanExecuteChanged(this, EventArgs.Empty));
                    }
                }
                catch (InvalidOperationException)   // when execute on modal window
                {
                    DispatcherHelper.InvokeUi(() => CanExecuteChanged(this, EventArgs.Empty));
                }
            }
        }
    }
}
