/*
 * Drives a jump-to window whose text is handed to the jump callback either 250 ms after typing
 * stops or at once on Enter. Enter or closing sets a flag so a later lost focus does not activate
 * and close again. CloseWindow must be set before focus is lost or Enter is pressed.
 */
using System;
using System.Timers;

using cyroRel.Common.WPF;
using cyroRel.Forms.View;

namespace cyroRel.Forms.ViewModel
{
    public class JumpToViewModel : ViewModelBase
    {
        public delegate void JumpToEnterExecuteDelegate(string jumpToText);

        public DelegateCommand LostFocusCommand { get; }
        public DelegateCommand ClosingCommand { get; }
        public DelegateCommand JumpToEnterCommand { get; }
        public JumpToEnterExecuteDelegate JumpToEnterExecuteAction { get; }
        public Action ActivateAction { get; }

        private readonly System.Timers.Timer _delayTimer;
        private bool _enterWasPressed;
        private string _windowTitle;
        private string _jumpToText;

        public Action CloseWindow { get; set; }

        public JumpToViewModel(string beginChars, string windowTitle, JumpToWindow window, JumpToEnterExecuteDelegate jumpToEnterExecuteAction, Action activateAction)
        {
            _jumpToText = beginChars;
            _windowTitle = windowTitle;
            JumpToEnterExecuteAction = jumpToEnterExecuteAction ?? throw new ArgumentNullException(nameof(jumpToEnterExecuteAction));
            ActivateAction = activateAction ?? throw new ArgumentNullException(nameof(activateAction));
            LostFocusCommand = new DelegateCommand(LostFocusExecute);
            ClosingCommand = new DelegateCommand(ClosingExecute);
            JumpToEnterCommand = new DelegateCommand(JumpToEnterExecute);

            window.jumptotextbox.Focus();
            window.jumptotextbox.SelectionStart = window.jumptotextbox.Text.Length + 1;

            // One-shot debounce timer: with AutoReset off it fires once per Start, and Elapsed
            // runs on a thread-pool thread because no SynchronizingObject is set.
            _delayTimer = new Timer() { Interval = 250, AutoReset = false };
            _delayTimer.Elapsed += _delayTimer_Elapsed;
            _delayTimer.Start();
        }

        private void _delayTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (string.IsNullOrWhiteSpace(_jumpToText))
            {
                return;
            }

            JumpToEnterExecuteAction?.Invoke(_jumpToText);
        }

        public string WindowTitle
        {
            get { return _windowTitle; }
            set { SetProperty(ref _windowTitle, value); }
        }

        public string JumpToText
        {
            get { return _jumpToText; }
            set
            {
                // Restarting on every change moves the jump to 250 ms after the last keystroke;
                // keys at 0 and 200 ms give a jump at 450 ms.
                _delayTimer.Stop();
                SetProperty(ref _jumpToText, value);
                _delayTimer.Start();
            }
        }

        #region Private Methods

        private void LostFocusExecute()
        {
            if (_enterWasPressed)
            {
                return;
            }

            _delayTimer.Stop();
            ActivateAction?.Invoke();
            CloseWindow();
        }

        private void ClosingExecute()
        {
            // Reusing the Enter flag makes a LostFocus raised while the window closes return
            // early.
            _enterWasPressed = true;
        }

        private void JumpToEnterExecute()
        {
            _enterWasPressed = true;

            // Enabled stays true only while a debounce is pending; once the timer has fired it has
            // already jumped, so this avoids a second jump with the same text.
            if (_delayTimer.Enabled)
            {
                _delayTimer.Stop();
                JumpToEnterExecuteAction(_jumpToText);
            }

            ActivateAction?.Invoke();
            CloseWindow();
        }

        #endregion Private Methods
    }
}
