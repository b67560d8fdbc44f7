/*
 * Subscribes logging handlers to a command's three error events. Each handler only calls Log on
 * the event arguments, which creates the prepared log entry once and does nothing in design mode.
 */
using System;
using System.Windows.Input;

namespace cyroRel.Utils.WPF.Commands
{
    public class DelegateCommandDefaultErrorHandler<TCommand, TParameter>
        where TCommand : class, ICommand
    {
        #region Constructors

        /// <summary>
        /// Holds no state, so one instance per type pair can serve every command.
        /// </summary>
        public DelegateCommandDefaultErrorHandler()
        {
        }

        #endregion

        /// <summary>
        /// Applies default exception behavior: logging them.
        /// </summary>
        /// <param name="command"></param>
        public void Apply(DelegateCommand<TCommand, TParameter> command)
        {
            if (command == null) throw new ArgumentNullException(nameof(command));
            // Removing before adding keeps each handler subscribed only once, even when Apply runs
            // repeatedly on the same command.
            command.ConversionError -= CommandConversionError;
            command.ConversionError += CommandConversionError;
            command.ExecuteError -= CommandExecuteError;
            command.ExecuteError += CommandExecuteError;
            command.CanExecuteError -= CommandCanExecuteError;
            command.CanExecuteError += CommandCanExecuteError;
        }

        private void CommandConversionError(object sender, ExecuteActionErrorEventArgs e)
        {
            e.Log();
        }

        private void CommandExecuteError(object sender, ExecuteActionErrorEventArgs e)
        {
            e.Log();
        }

        private void CommandCanExecuteError(object sender, ExecuteActionErrorEventArgs e)
        {
            e.Log();
        }
    }
}
