/*
 * Adapts delegates to the command base. The non-generic class guards Execute with its own
 * CanExecute, while the generic class casts the command parameter to TParameter and passes it to
 * both delegates.
 */
using System;

namespace cyroRel.Common.WPF
{
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _execute;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Without a predicate, the command is always enabled.
        /// </summary>
        public DelegateCommand(Action execute)
            : this(execute, () => true)
        {
        }

        public DelegateCommand(Action execute, Func<bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));

        }
        public override bool CanExecute(object p)
        {
            return _canExecute?.Invoke() ?? true;
        }

        public override void Execute(object p)
        {
            // Execute does nothing while the predicate returns false, so a direct call cannot
            // bypass the enabled state.
            if (CanExecute(null))
            {
                _execute();
            }
        }
    }

    public class DelegateCommand<TParameter> : DelegateCommandBase
    {
        private readonly Action<TParameter> _execute;
        private readonly Func<TParameter, bool> _canExecute;

        public DelegateCommand(Action<TParameter> execute)
            : this(execute, _ => true)
        {
        }

        public DelegateCommand(Action<TParameter> execute, Func<TParameter, bool> canExecute)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute ?? throw new ArgumentNullException(nameof(canExecute));
        }
        public override bool CanExecute(object parameter)
        {
            // The cast throws InvalidCastException for an object of another type, and a null
            // parameter throws when TParameter is a value type.
            return (_canExecute?.Invoke((TParameter)parameter) ?? true);
        }

        public override void Execute(object parameter)
        {
            // Unlike the non-generic class, no CanExecute check runs here, so the action runs even
            // when the predicate would return false.
            _execute((TParameter)parameter);
        }
    }

    /// <summary>
    /// Replaced by: DelegateCommand&lt;object&gt;
    /// </summary>
    [Obsolete("Replaced by: DelegateCommand<object>", true)]
    public class DelegateCommandWithParameter : DelegateCommand<object>
    {
        public DelegateCommandWithParameter(Action<object> execute) : base(execute)
        {
        }

        public DelegateCommandWithParameter(Action<object> execute, Func<object, bool> canExecute) : base(execute, canExecute)
        {
        }
    }
}
