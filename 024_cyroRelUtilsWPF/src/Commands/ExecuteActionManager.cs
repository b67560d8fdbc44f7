using System;
using System.Windows.Input;
using JetBrains.Annotations;

namespace cyroRel.Utils.WPF.Commands
{
    [PublicAPI]
    public class ExecuteActionManager<TCommand, TParameter>
        where TCommand : class, ICommand
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of <see cref="ExecuteActionManager{TCommand,TParameter}" /> with exactly one of the specified execute delegates.
        /// </summary>
        /// <param name="commandParameterExecuteAction">An <see cref="ExecuteActionWithCommandAndParameter{TCommand,TParameter}" /> to invoke when <see cref="ICommand.Execute" /> is called.</param>
        /// <param name="commandExecuteAction">An <see cref="ExecuteActionWithCommand{TCommand}" /> to invoke when <see cref="ICommand.Execute" /> is called.</param>
        /// <param name="parameterExecuteAction">An <see cref="ExecuteActionWithParameter{TParameter}" /> to invoke when <see cref="ICommand.Execute" /> is called.</param>
        /// <param name="executeAction">An <see cref="ExecuteAction" /> to invoke when <see cref="ICommand.Execute" /> is called.</param>
        /// <exception cref="ArgumentException">When not exactly one of the delegates is set.</exception>
        public ExecuteActionManager(
            ExecuteActionWithCommandAndParameter<TCommand, TParameter> commandParameterExecuteAction,
            ExecuteActionWithCommand<TCommand> commandExecuteAction,
            ExecuteActionWithParameter<TParameter> parameterExecuteAction,
            ExecuteAction executeAction)
        {
            // Unlike can-execute, exactly one execute delegate is required. Zero is an error too,
            // so Execute is never null.
            var sets = DelegateCommand.CountSet(commandParameterExecuteAction, commandExecuteAction, parameterExecuteAction, executeAction);
            if (sets != 1)
            {
                throw new ArgumentException("Exactly one type of executeActions must be set!", nameof(executeAction));
            }

            OriginalExecuteWithCommandAndParameter = commandParameterExecuteAction;
            OriginalExecuteWithCommand = commandExecuteAction;
            OriginalExecuteWithParameter = parameterExecuteAction;
            OriginalExecute = executeAction;
            // Must follow the property assignments above, since the wrapper inspects them.
            Execute = VerifyAndBuildExecuteWrapper();
        }

        public ExecuteActionWithCommandAndParameter<TCommand, TParameter> Execute { get; }

        /// <summary>
        /// <see cref="Execute" /> if the <see cref="DelegateCommand{TCommand,TParameter}" /> was constructed with a parameter (value) of <see cref="ExecuteActionWithCommandAndParameter{TCommand,TParameter}" />
        /// </summary>
        internal ExecuteActionWithCommandAndParameter<TCommand, TParameter> OriginalExecuteWithCommandAndParameter { get; }
        
        /// <summary>
        /// <see cref="Execute" /> if the <see cref="DelegateCommand{TCommand,TParameter}" /> was constructed with a parameter (value) of <see cref="ExecuteActionWithCommand{TCommand}" />
        /// </summary>
        internal ExecuteActionWithCommand<TCommand> OriginalExecuteWithCommand { get; }

        /// <summary>
        /// <see cref="Execute" /> if the <see cref="DelegateCommand{TCommand,TParameter}" /> was constructed with a parameter (value) of <see cref="ExecuteActionWithParameter{TParameter}" />
        /// </summary>
        internal ExecuteActionWithParameter<TParameter> OriginalExecuteWithParameter { get; }

        /// <summary>
        /// <see cref="Execute" /> if the <see cref="DelegateCommand{TCommand,TParameter}" /> was constructed with a parameter (value) of <see cref="ExecuteAction" />
        /// </summary>
        internal ExecuteAction OriginalExecute { get; }

        /// <summary>
        /// Adapts the single supplied delegate to the command-and-parameter shape. The order of
        /// checks has no effect, because the constructor guarantees only one delegate is non-null.
        /// </summary>
        private ExecuteActionWithCommandAndParameter<TCommand, TParameter> VerifyAndBuildExecuteWrapper()
        {
            if (OriginalExecuteWithCommandAndParameter != null)
            {
                return OriginalExecuteWithCommandAndParameter;
            }

            if (OriginalExecuteWithCommand != null)
            {
                return (c, p) => OriginalExecuteWithCommand.Invoke(c);
            }


            if (OriginalExecuteWithParameter != null)
            {
                return (c, p) => OriginalExecuteWithParameter.Invoke(p);
            }

            if (OriginalExecute != null)
            {
                return (c, p) => OriginalExecute.Invoke();
            }

            // Unreachable while the constructor's exactly-one check stays in place.
            throw new InvalidOperationException("Cannot happen - already excluded in the contructor");
        }

        #endregion
    }
}
