/*
 * Collects optional settings and delegates through chained With* calls, then builds a
 * DelegateCommand<TCommand, TParameter> from them. Each setter passes the field or fields it
 * guards to VerifyNotSet before storing, and returns this so calls can be chained. The four
 * execute delegate shapes are checked as one group, and so are the four can-execute shapes.
 * BuildResult hands every stored value, null or not, to the command's constructor, filling in
 * defaults for the two flags.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;

namespace cyroRel.Utils.WPF.Commands
{
    public class DelegateCommandBuilder<TCommand, TParameter> : DelegateCommandBuilderBase<DelegateCommand<TCommand, TParameter>>
        where TCommand : class, ICommand
    {
        #region Properties

        /// <summary>
        /// Nullable so an explicit false can be told apart from never set; BuildResult turns null
        /// into true.
        /// </summary>
        private bool? _disableOnExecute;
        private bool? _executeInBackground;
        /// <summary>
        /// When this stays null, the built command casts itself to TCommand in its object-typed
        /// CanExecute and Execute.
        /// </summary>
        private TCommand _ownerCommand;

        /// <summary>
        /// Four slots, one per delegate shape; the command's ExecuteActionManager receives all
        /// four, most of them null.
        /// </summary>
        private ExecuteActionWithCommandAndParameter<TCommand, TParameter> _cpExecuteAction;
        private ExecuteActionWithCommand<TCommand> _cExecuteAction;
        private ExecuteActionWithParameter<TParameter> _pExecuteAction;
        private ExecuteAction _executeAction;

        /// <summary>
        /// Same four-shape layout as the execute slots, handed to CanExecuteActionManager.
        /// </summary>
        private CanExecuteActionWithCommandAndParameter<TCommand, TParameter> _cpCanExecuteAction;
        private CanExecuteActionWithCommand<TCommand> _cCanExecuteAction;
        private CanExecuteActionWithParameter<TParameter> _pCanExecuteAction;
        private CanExecuteAction _canExecuteAction;
        
        public DelegateCommandBuilder<TCommand, TParameter> WithDisableOnExecute(
            bool disableOnExecute = true)
        {
            VerifyNotSet(nameof(disableOnExecute), _disableOnExecute);
            _disableOnExecute = disableOnExecute;
            return this;
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithExecuteInBackground(
            bool executeInBackground = true)
        {
            VerifyNotSet(nameof(executeInBackground), _executeInBackground);
            _executeInBackground = executeInBackground;
            return this;
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithOwnerCommand(
            TCommand ownerCommand = null)
        {
            // Passing null, the default, leaves the field exactly as if never set, so HasValues
            // ignores it and a later call sees null again.
            VerifyNotSet(nameof(ownerCommand), _ownerCommand);
            _ownerCommand = ownerCommand;
            return this;
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithExecute(
            ExecuteActionWithCommandAndParameter<TCommand, TParameter> executeAction)
        {
            // The check covers all four execute fields, so picking this shape is checked against
            // the other three shapes as well.
            VerifNoExecuteSet(nameof(executeAction));
            _cpExecuteAction = executeAction;
            return this;
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithExecuteWithCommand(
            ExecuteActionWithCommand<TCommand> executeAction)
        {
            VerifNoExecuteSet(nameof(executeAction));
            _cExecuteAction = executeAction;
            return this;
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithExecuteWithParameter(
            ExecuteActionWithParameter<TParameter> executeAction)
        {
            VerifNoExecuteSet(nameof(executeAction));
            _pExecuteAction = executeAction;
            return this;
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithExecute(
            ExecuteAction executeAction)
        {
            VerifNoExecuteSet(nameof(executeAction));
            _executeAction = executeAction;
            return this;
        }

        private void VerifNoExecuteSet(string argumentName)
        {
            // Hands over the current values of all four execute fields so one check covers every
            // shape.
            VerifyNotSet(argumentName, _cpExecuteAction, _cExecuteAction, _pExecuteAction, _executeAction);
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithCanExecute(
            CanExecuteActionWithCommandAndParameter<TCommand, TParameter> canExecuteAction)
        {
            VerifNoCanExecuteSet(nameof(canExecuteAction));
            _cpCanExecuteAction = canExecuteAction;
            return this;
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithCanExecuteWithCommand(
            CanExecuteActionWithCommand<TCommand> canExecuteAction)
        {
            VerifNoCanExecuteSet(nameof(canExecuteAction));
            _cCanExecuteAction = canExecuteAction;
            return this;
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithCanExecuteWithParameter(
            CanExecuteActionWithParameter<TParameter> canExecuteAction)
        {
            VerifNoCanExecuteSet(nameof(canExecuteAction));
            _pCanExecuteAction = canExecuteAction;
            return this;
        }

        public DelegateCommandBuilder<TCommand, TParameter> WithCanExecute(
            CanExecuteAction canExecuteAction)
        {
            VerifNoCanExecuteSet(nameof(canExecuteAction));
            _canExecuteAction = canExecuteAction;
            return this;
        }

        private void VerifNoCanExecuteSet(string argumentName)
        {
            // Hands over all four can-execute fields together, mirroring the execute check.
            VerifyNotSet(argumentName, _cpCanExecuteAction, _cCanExecuteAction, _pCanExecuteAction, _canExecuteAction);
        }

        #endregion

        /// <summary>
        /// True once any setting was stored: a flag set to false counts, while a null owner or a
        /// null delegate does not.
        /// </summary>
        public override bool HasValues =>
            _disableOnExecute.HasValue || _executeInBackground.HasValue || _ownerCommand != null
            || _cpExecuteAction != null || _cExecuteAction != null || _pExecuteAction != null || _executeAction != null
            || _cpCanExecuteAction != null || _cCanExecuteAction != null || _pCanExecuteAction != null || _canExecuteAction != null;

        #region Constructors
        
        public DelegateCommandBuilder(ILogger log = null, LogLevel? logLevel = null) 
            : base(log, logLevel)
        {
        }

        #endregion

        protected override DelegateCommand<TCommand, TParameter> BuildResult()
        {
            // Unset flags become true, so a default command disables itself while running and runs
            // its delegate through Task.Run. With no can-execute delegate, the command reports
            // executable except while running.
            var result = new DelegateCommand<TCommand, TParameter>(
                _disableOnExecute ?? true,

                _executeInBackground ?? true,
                _ownerCommand,

                _cpExecuteAction,
                _cExecuteAction,
                _pExecuteAction,
                _executeAction,

                _cpCanExecuteAction,
                _cCanExecuteAction,
                _pCanExecuteAction,
                _canExecuteAction,

                Log,
                LogLevel
            );

            // The new command goes through ApplyDefaultErrorHandler, and that call's result is
            // what this method returns.
            return result.ApplyDefaultErrorHandler();
        }
    }
}
