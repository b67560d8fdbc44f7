/*
 * Adapts a required execute delegate and an optional predicate to WPF's ICommand, so Execute does
 * nothing unless CanExecute passes, and change notices go through the application dispatcher.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;

namespace cyroRel.Standalone
{
    public class MyRibbonCommand : ICommand
    {
        private readonly Action<object> m_Execute;
        private readonly Predicate<object> m_CanExecute;

        public MyRibbonCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        public MyRibbonCommand(Action<object> execute, Predicate<object> canexecute)
        {
            m_Execute = execute ?? throw new ArgumentNullException("execute");
            m_CanExecute = canexecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object p)
        {
            // With no predicate, the command is always enabled.
            if (m_CanExecute == null)
            {
                return true;
            }

            return m_CanExecute(p);
        }

        public void Execute(object p)
        {
            if (CanExecute(p))
            {
                m_Execute(p);
            }
        }

        public void RaiseCanExecuteChanged()
        {
            if (CanExecuteChanged != null)
            {
                // The notice is queued rather than raised inline, so handlers run later on the
                // application's UI thread, and the handler field is read again at that time.
                Application.Current.Dispatcher.BeginInvoke(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
            }
        }
    }
}
