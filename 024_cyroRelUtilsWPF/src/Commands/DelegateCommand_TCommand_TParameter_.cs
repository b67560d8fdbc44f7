using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using cyroRel.Utils.WPF.ButtonCommands;
using JetBrains.Annotations;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF.Commands
{
    [PublicAPI]
    public partial class DelegateCommand<TCommand, TParameter> : ICommand
        where TCommand : class, ICommand
    {
        /// <summary>
        /// Counts executions in flight while DisableOnExecute is on. Any value above zero forces
        /// CanExecute to false.
        /// </summary>
        private int _running;
        /// <summary>
        /// Last reported result, so CanExecuteChanged fires only on a change. Null before the first
        /// evaluation, so the first evaluation always raises the event.
        /// </summary>
        private bool? _lastCanExecute;
        /// <summary>
        /// Set while CanExecuteChanged is being raised, so requeries made by its handlers do not raise it again.
        /// </summary>
        private bool _raisingCanExecuteChanged;

        [CanBeNull]
        private ILogger Log { get; }
        private LogLevel LogLevel { get; }

        internal CanExecuteActionManager<TCommand, TParameter> CanExecuteActions { get; }
        internal ExecuteActionManager<TCommand, TParameter> ExecuteActions { get; }

        #region Constructors

        internal DelegateCommand(
            // this
            bool disableOnExecute,
            bool executeInBackground,
            [CanBeNull] TCommand ownerCommand,

            // ExecuteActions
            ExecuteActionWithCommandAndParameter<TCommand, TParameter> commandParameterExecuteAction = null,
            ExecuteActionWithCommand<TCommand> commandExecuteAction = null,
            ExecuteActionWithParameter<TParameter> parameterExecuteAction = null,
            ExecuteAction executeAction = null,

            // CanExecuteActions
            CanExecuteActionWithCommandAndParameter<TCommand, TParameter> commandParameterCanExecuteAction = null,
            CanExecuteActionWithCommand<TCommand> commandCanExecuteAction = null,
            CanExecuteActionWithParameter<TParameter> parameterCanExecuteAction = null,
            CanExecuteAction canExecuteAction = null,
            
            ILogger logger = null,
            LogLevel? defaultLogLevel = null
        )
        {
            // Log may still be null when no default logger is configured.
            Log = logger ?? DelegateCommand.DefaultStaticLogger;
            LogLevel = defaultLogLevel ?? DelegateCommand.DefaultStaticLogLevel;

            DisableOnExecute = disableOnExecute;
            
            ExecuteInBackground = executeInBackground;
            OwnerCommand = ownerCommand;

            // The managers validate the delegate combinations, so invalid combinations throw here
            // at construction.
            ExecuteActions = new ExecuteActionManager<TCommand, TParameter>(
                commandParameterExecuteAction,
                commandExecuteAction,
                parameterExecuteAction,
                executeAction
            );

            CanExecuteActions = new CanExecuteActionManager<TCommand, TParameter>(
                commandParameterCanExecuteAction,
                commandCanExecuteAction,
                parameterCanExecuteAction,
                canExecuteAction
            );
        }

        #endregion

        /// <summary>
        /// An empty <see cref="DelegateCommand{TCommand,TParameter}"/>.
        /// <see cref="DelegateCommand{TCommand,TParameter}.CanExecute(TCommand,TParameter)"/> is <c>false</c>
        /// </summary>
        [NotNull]
        public static DelegateCommand<ButtonCommand, object> Empty { get; } = new DelegateCommand<ButtonCommand, object>(false, false, null, null, null, null, () => System.Threading.Tasks.Task.CompletedTask, null, null, null, () => false, null);

        /// <summary>
        /// Returns <see langword="true" /> if this command can be executed; otherwise, <see langword="false" />.
        /// </summary>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
        /// <returns><see langword="true" /> if this command can be executed; otherwise, <see langword="false" />.</returns>
        public bool CanExecute(object parameter)
        {
            var command = OwnerCommand;
            if (command == null)
            {
                // With no owner, this instance itself is cast to TCommand. If it is not a
                // TCommand, the command becomes null and CanExecute reports true.
                command = TryConvert<TCommand>(this);
            }
            // A parameter of the wrong type becomes default(TParameter) and raises ConversionError
            // instead of throwing.
            var p = TryConvert<TParameter>(parameter);
            return CanExecute(command, p);
        }

        /// <summary>
        /// Defines the method to be called when the command is invoked.
        /// </summary>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
        public void Execute(object parameter)
        {
            var command = OwnerCommand;
            if (command == null)
            {
                // Same command resolution as CanExecute. A null result makes Execute a silent
                // no-op.
                command = TryConvert<TCommand>(this);
            }
            var p = TryConvert<TParameter>(parameter);
            Execute(command, p);
        }

        private TResult TryConvert<TResult>(object value)
        {
            try
            {
                // A plain cast: null to a value type throws and falls back to default, while null
                // to a reference type passes through as null.
                return (TResult)value;
            }
            catch (Exception error)
            {
                // value may be null here, hence the null-conditional GetType.
                var context = Log.With(LogLevel, () => "Unable to cast {value} of type {valueType} into {expectedType}. Using default value {defaultValue}").Args(value.FormatValue(), value?.GetType(), typeof(TResult), default(TResult).FormatValue());
                ConversionError?.Invoke(this, new ExecuteActionErrorEventArgs(context, error));
                return default;
            }
        }

        /// <summary>
        /// Returns <see langword="true" /> if this command can be executed; otherwise, <see langword="false" />.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="parameter">Data used by the command. If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
        /// <returns><see langword="true" /> if this command can be executed; otherwise, <see langword="false" />.</returns>
        public bool CanExecute(TCommand command, TParameter parameter)
        {
            // With no command there is nothing to evaluate, so the answer defaults to true.
            if (command == null)
                return true;

            var lastCanExecute = _lastCanExecute;
            var canExecute = EvaluateCanExecute(command, parameter);
            _lastCanExecute = canExecute;
            // Every call re-evaluates and stores the result. Any call that flips the state raises
            // CanExecuteChanged, including the calls made from Begin/EndExecute, unless it is a
            // requery made while that event is already being raised.
            var canExecuteChanged = lastCanExecute != canExecute;
            if (canExecuteChanged && !_raisingCanExecuteChanged)
            {
                _raisingCanExecuteChanged = true;
                try
                {
                    RaiseCanExecuteChanged(command);
                }
                finally
                {
                    _raisingCanExecuteChanged = false;
                }
            }

            return canExecute;
        }

        private bool EvaluateCanExecute(TCommand command, TParameter parameter)
        {
            // Don't execute while running an execute caused by this
            if (_running > 0)
                return false;

            if (CanExecuteActions.CanExecute == null)
                return true;

            try
            {
                // The user delegate always runs on the UI thread, even when this method is reached
                // from a background execution.
                return DispatcherHelper.InvokeUi(()
                    => CanExecuteActions.CanExecute(command, parameter)
                );
            }
            catch (Exception error)
            {
                var context = Log.With(LogLevel, () => "Error in CanExecute({command}, {parameter}): Returning true.").Args(command, parameter);
                RaiseError(CanExecuteError, context, error);
                
                // A throwing delegate leaves the command enabled rather than disabled.
                return true;
            }
        }

        /// <summary>
        /// Executes the command if <see cref="CanExecute(TCommand,TParameter)" /> allows it.
        /// </summary>
        /// <param name="command">The command.</param>
        /// <param name="parameter">Data used by the command.  If the command does not require data to be passed, this object can be set to <see langword="null" />.</param>
        public void Execute(TCommand command, TParameter parameter)
        {
            if (command == null)
                return;

            // Check if we actually can execute the command
            var canExecute = CanExecute(command, parameter);
            if (!canExecute) return;

            // Runs synchronously before any background dispatch, so the command is disabled before
            // Execute returns.
            BeginExecute(command, parameter);
            if (ExecuteInBackground)
            {
                // The caller is not made to wait. Because DoAndEndExecute catches execute errors
                // and always ends execution, the fire-and-forget task does not lose the re-enable
                // step.
                System.Threading.Tasks.Task.Run(() =>
                    {
                        DoAndEndExecute(command, parameter);
                    }
                ).ConfigureAwait(false);
            }
            else
            {
                DoAndEndExecute(command, parameter);
            }
        }

        private void DoAndEndExecute(TCommand command, TParameter parameter)
        {
            try
            {
                DoExecute(command, parameter);
            }
            finally
            {
                // In finally, so the command is re-enabled even if error handling itself throws.
                EndExecute(command, parameter);
            }
        }

        private void BeginExecute(TCommand command, TParameter parameter)
        {
            if (!DisableOnExecute) return;

            // Incremented before the requery below, so that requery sees _running above zero and
            // reports false.
            _running++;
            try
            {
                DispatcherHelper.InvokeUi(() => { CanExecute(command, parameter); });
            }
            catch (Exception error)
            {
                var context = Log.With(LogLevel, () => "Error in BEGIN-CanExecute({command}, {parameter}): Ignoring!").Args(command, parameter);
                RaiseError(CanExecuteError, context, error);
            }
        }

        private void DoExecute(TCommand command, TParameter parameter)
        {
            var callerContext = SynchronizationContext.Current;
            try
            {
                // The delegate runs in the calling thread and its task is awaited via Wait. This
                // blocks the calling thread, so the delegate starts without the caller's
                // synchronization context and what follows its awaits does not wait for this
                // thread. Wait wraps failures in AggregateException, which
                // ExecuteActionErrorEventArgs unwraps when there is a single inner exception.
                SynchronizationContext.SetSynchronizationContext(null);
                try
                {
                    var task = ExecuteActions.Execute(command, parameter);
                    task.Wait();
                }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(callerContext);
                }
            }
            catch (Exception error)
            {
                var context = Log.With(LogLevel, () => "Error in Execute({command}, {parameter}).").Args(command, parameter);
                RaiseError(ExecuteError, context, error);
            }
        }

        private void EndExecute(TCommand command, TParameter parameter)
        {
            if (!DisableOnExecute) return;

            // Decremented before the requery so the command can report enabled again.
            _running--;
            try
            {
                DispatcherHelper.InvokeUi(() => { CanExecute(command, parameter); });
            }
            catch (Exception error)
            {
                var context = Log.With(LogLevel, () => "Error in END-CanExecute({command}, {parameter}): Ignoring!").Args(command, parameter);
                RaiseError(CanExecuteError, context, error);
            }
        }

        private void RaiseError(
            EventHandler<ExecuteActionErrorEventArgs> handler, 
            FluentLoggerExtensions.Context context,
            Exception ex)
        {
            handler?.Invoke(this, new ExecuteActionErrorEventArgs(context, ex));
        }

        /// <summary>
        /// Raises the <see cref="CanExecuteChanged" /> so every command invoker (e.g. <see cref="System.Windows.Controls.Button" />) can requery for <see cref="CanExecute(object)" />
        /// </summary>
        public void RaiseCanExecuteChanged(TCommand command)
        {
            // Raised on the UI thread with the command as sender, because bound controls requery
            // there.
            if (CanExecuteChanged != null)
                DispatcherHelper.InvokeUi(() => CanExecuteChanged.Invoke(command, EventArgs.Empty));
        }
    }
}
