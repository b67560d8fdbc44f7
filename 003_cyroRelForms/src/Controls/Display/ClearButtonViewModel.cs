/*
 * View model for a clear button. Executing ClearCommand runs the supplied clear action and then
 * collapses the button through ClearVisibility. ClearVisibility starts Collapsed, so the owner has
 * to make it visible.
 */
namespace cyroRel.Forms.Controls.Display {
    using cyroRel.Common.WPF;
    using cyroRel.Forms.ViewModel;
    using System;
    using System.Windows;

    public class ClearButtonViewModel : ViewModelBase, IDisplayViewModel {
        private Visibility _clearVisibility = Visibility.Collapsed;

        public ClearButtonViewModel(Action clearExecute, Func<Boolean> can_clearExecute = null) {
            // Without a predicate, the command can always execute.
            if (can_clearExecute == null) {
                can_clearExecute = new Func<Boolean>(() => { return true; });
            }
            ClearCommand = new DelegateCommand(() => {
                clearExecute?.Invoke();
                ClearVisibility = Visibility.Collapsed;
            }, can_clearExecute);
        }

        public DelegateCommand ClearCommand {
            get;
        }

        public Visibility ClearVisibility {
            get { return _clearVisibility; }
            set { SetProperty<Visibility>(ref _clearVisibility, value); }
        }
    }
}
