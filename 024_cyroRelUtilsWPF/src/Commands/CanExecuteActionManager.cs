using System;
using System.Collections.Generic;
using System.Windows.Input;
using JetBrains.Annotations;

namespace cyroRel.Utils.WPF.Commands
{
    [PublicAPI]
    public class CanExecuteActionManager<TCommand, TParameter>
        where TCommand : class, ICommand
    {
        /// <summary>
        /// Returns <c>true</c> if the command can execute; otherwise, <c>false</c>.
        /// </summary>
        public CanExecuteActionWithCommandAndParameter<TCommand, TParameter> CanExecute { get; }

        /// <summary>
        /// <see cref="CanExecute" /> if the <see cref="DelegateCommand{TCommand,TParameter}" /> was constructed with a parameter <c>commandParameterCanExecuteAction</c>
        /// </summary>
        internal CanExecuteActionWithCommandAndParameter<TCommand, TParameter> OriginalCanExecuteWithCommandAndParameter { get; }

        /// <summary>
        /// <see cref="CanExecute" /> if the <see cref="DelegateCommand{TCommand,TParameter}" /> was constructed with a parameter <c>commandCanExecuteAction</c>
        /// </summary>
        internal CanExecuteActionWithCommand<TCommand> OriginalCanExecuteWithCommand { get; }

        /// <summary>
        /// <see cref="CanExecute" /> if the <see cref="DelegateCommand{TCommand,TParameter}" /> was constructed with a parameter <c>parameterCanExecuteAction</c>
        /// </summary>
        internal CanExecuteActionWithParameter<TParameter> OriginalCanExecuteWithParameter { get; }

        /// <summary>
        /// <see cref="CanExecute" /> if the <see cref="DelegateCommand{TCommand,TParameter}" /> was constructed with a parameter <c>canExecuteAction</c>
        /// </summary>
        internal CanExecuteAction OriginalCanExecute { get; }

        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="CanExecuteActionManager{TCommand,TParameter}" /> with at most one of the specified can-execute delegates.
        /// </summary>
        /// <param name="commandParameterCanExecuteAction">An <see cref="CanExecuteActionWithCommandAndParameter{TCommand,TParameter}" /> to invoke when <see cref="ICommand.CanExecute" /> is called.</param>
        /// <param name="commandCanExecuteAction">An <see cref="CanExecuteActionWithCommand{TCommand}" /> to invoke when <see cref="ICommand.CanExecute" /> is called.</param>
        /// <param name="parameterCanExecuteAction">An <see cref="CanExecuteActionWithParameter{TParameter}" /> to invoke when <see cref="ICommand.CanExecute" /> is called.</param>
        /// <param name="canExecuteAction">An <see cref="CanExecuteAction" /> to invoke when <see cref="ICommand.CanExecute" /> is called.</param>
        /// <exception cref="ArgumentException">When more than one of the delegates is set.</exception>
        public CanExecuteActionManager(
            CanExecuteActionWithCommandAndParameter<TCommand, TParameter> commandParameterCanExecuteAction,
            CanExecuteActionWithCommand<TCommand> commandCanExecuteAction,
            CanExecuteActionWithParameter<TParameter> parameterCanExecuteAction,
            CanExecuteAction canExecuteAction)
        {
            // Zero delegates is allowed here and yields a null CanExecute, which callers treat as
            // always executable. Only two or more delegates is rejected.
            if (DelegateCommand.CountSet(commandParameterCanExecuteAction, commandCanExecuteAction, parameterCanExecuteAction, canExecuteAction) > 1)
            {
                // Lists every delegate that was set so the exception message shows the whole
                // conflict, not just the first one.
                var sets = new List<string>();
                if(commandParameterCanExecuteAction != null) sets.Add(nameof(commandParameterCanExecuteAction) + " was set");
                if(commandCanExecuteAction != null) sets.Add(nameof(commandCanExecuteAction) + " was set");
                if(parameterCanExecuteAction != null) sets.Add(nameof(parameterCanExecuteAction) + " was set");
                if(canExecuteAction != null) sets.Add(nameof(canExecuteAction) + " was set");
                throw new ArgumentException("Exactly one type of canExecuteActions must be set: " + string.Join(", ", sets) + "!", nameof(canExecuteAction));
            }

            OriginalCanExecuteWithCommandAndParameter = commandParameterCanExecuteAction;
            OriginalCanExecuteWithCommand = commandCanExecuteAction;
            OriginalCanExecuteWithParameter = parameterCanExecuteAction;
            OriginalCanExecute = canExecuteAction;
            // Must run after the Original properties are assigned, because the wrapper reads them.
            CanExecute = VerifyAndBuildCanExecuteWrapper();
        }

        /// <summary>
        /// Adapts whichever single delegate was set to the command-and-parameter shape, so callers
        /// need only one signature. The lambdas read the property on each call instead of capturing
        /// the delegate once.
        /// </summary>
        internal CanExecuteActionWithCommandAndParameter<TCommand, TParameter> VerifyAndBuildCanExecuteWrapper()
        {
            if (OriginalCanExecuteWithCommandAndParameter != null)
            {
                return OriginalCanExecuteWithCommandAndParameter;
            }

            if (OriginalCanExecuteWithCommand != null)
            {
                return (c, p) => OriginalCanExecuteWithCommand.Invoke(c);
            }

            if (OriginalCanExecuteWithParameter != null)
            {
                return (c, p) => OriginalCanExecuteWithParameter.Invoke(p);
            }

            if (OriginalCanExecute != null)
            {
                return (c, p) => OriginalCanExecute.Invoke();
            }

            // No delegate set: CanExecute stays null, and EvaluateCanExecute then returns true.
            return null;
        }

        #endregion
    }
}
