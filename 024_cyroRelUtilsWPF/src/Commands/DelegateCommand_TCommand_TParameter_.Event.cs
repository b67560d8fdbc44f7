using System;
using System.Windows.Input;

namespace cyroRel.Utils.WPF.Commands
{
    public partial class DelegateCommand<TCommand, TParameter> : ICommand
        where TCommand : class, ICommand
    {
        /// <summary>
        /// Is raised when this <see cref="DelegateCommand{TCommand,TParameter}" /> changed its <see cref="CanExecute(TCommand,TParameter)" /> state.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// Is raised when <see cref="CanExecute(TCommand,TParameter)" /> delegate throws an exception.
        /// </summary>
        public event EventHandler<ExecuteActionErrorEventArgs> CanExecuteError;

        /// <summary>
        /// If <see langword="true" /> this command will set it's <see cref="CanExecute(TCommand,TParameter)" /> to <see langword="false" /> during the <see cref="Execute(TCommand,TParameter)" />-Method.
        /// </summary>
        public bool DisableOnExecute { get; }

        /// <summary>
        /// If <see langword="true" /> this command will execute the specified delegate in a background thread; 
        /// otherwise (<see langword="false" />) it'll execute in the calling thread.
        /// </summary>
        public bool ExecuteInBackground { get; }

        /// <summary>
        /// Is raised when <see cref="Execute(TCommand,TParameter)" /> delegates throws an exception.
        /// </summary>
        public event EventHandler<ExecuteActionErrorEventArgs> ExecuteError;

        /// <summary>
        /// When not <c>null</c> this command is passed to the delegates instead of this <see cref="DelegateCommand{TCommand,TParameter}"/>
        /// and is the sender of <see cref="CanExecuteChanged"/>.
        /// </summary>
        public TCommand OwnerCommand { get; private set; }

        /// <summary>
        /// May be set once; passing null always succeeds and clears the owner. A different non-null
        /// owner is rejected once one is set.
        /// </summary>
        public void InitializeOwnerCommand(TCommand ownerCommand)
        {
            if (ownerCommand != null && OwnerCommand != null)
            {
                throw new InvalidOperationException($"{nameof(OwnerCommand)} already set to {OwnerCommand}");
            }
            OwnerCommand = ownerCommand;
        }

        /// <summary>
        /// Is raised when the command or the parameter cannot be converted into the expected type.
        /// </summary>
        public event EventHandler<ExecuteActionErrorEventArgs> ConversionError;
    }
}
