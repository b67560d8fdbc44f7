/*
 * A view model for a security window that puts the window's buttons and its loading state in front
 * of an inner SecurityControlViewModel, which is handed this instance when it is built. Each
 * button command forwards its CanExecute and Execute to the inner model. Loading is set when the
 * model is built and cleared only after the window first reports Visible and the rule load ends.
 * Methods such as SetMode, RefreshButtons, CloseWindow and CloseWindowOK run their UI work through
 * Helper.CurrentDispatcher. The view must assign the Action properties before those methods run.
 */
using System;
using System.ServiceModel.Security;
using System.Threading.Tasks;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Security;
using cyroRel.Forms.View;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using Prism.Services.Dialogs;
using Serilog;
using System.Windows;
using cyroRel.Forms.Controls;
using System.Windows.Input;


namespace cyroRel.Forms.ViewModel
{
    public class SecurityViewModel : ViewModelBase, ISecurityViewModel
    {
        /// <summary>
        /// CloseWindow and CloseWindowOK run these on the current dispatcher; nothing in this class
        /// assigns them.
        /// </summary>
        public Action CloseWindowAction { get; set; }
        public Action CloseWindowActionOK { get; set; }

        /// <summary>
        /// Button_Advanced is declared here but the constructor creates only Apply, Cancel and
        /// Reset.
        /// </summary>
        public DelegateCommand Button_Apply { get; set; }
        public DelegateCommand Button_Cancel { get; set; }
        public DelegateCommand Button_Advanced { get; set; }
        public DelegateCommand Button_Reset { get; set; }

        /// <summary>
        /// SetMode calls these with Invoke(), so both must be assigned before SetMode runs, or a
        /// NullReferenceException is thrown.
        /// </summary>
        public Action SetAdvancedMode { get; set; }
        public Action SetBasicMode { get; set; }
        public ICommand IsVisibleChangedCommand { get; private set; }

        private bool _loading;

        private cyroRel.Forms.View.SecurityWindow _window { get; }
        private string _name { get; }
        private string _itemUri { get; }
        private WindowType _windowType { get; }
        private ElementFormat _elementFormat { get; }
        private HierarchyElement _element { get; }
        private string _title { get; }
        private bool _isAdvancedChecked;

        private cyroRel.Forms.Controls.Security.SecurityControlViewModel _securityControlViewModel;

        /// <summary>
        /// Because the Obsolete error flag is true, any compiled call to this constructor fails to
        /// build. It leaves the commands null and builds a parameterless SecurityControlViewModel.
        /// </summary>
        [Obsolete("Design time contructor", true)]
        public SecurityViewModel()
        {
            _name = "Design Time Name";

            Loading = false;

            SecurityControlViewModel = new SecurityControlViewModel();
        }

        public SecurityViewModel(cyroRel.Forms.View.SecurityWindow securityWindow, string itemUri, string name, WindowType windowType, ElementFormat elementFormat, HierarchyElement element)
        {
            _itemUri = itemUri;
            _window = securityWindow;
            _name = name;
            _windowType = windowType;
            _elementFormat = elementFormat;
            _element = element;
            _title = name;

            // The inner model must exist before the commands are created, because every CanExecute
            // delegate reads this field.
            _securityControlViewModel = new SecurityControlViewModel(this, itemUri, windowType, elementFormat, element);

            Button_Apply = new DelegateCommand(Button_Apply_Execute, Button_Apply_CanExecute);
            Button_Cancel = new DelegateCommand(Button_Cancel_Execute, Button_Cancel_CanExecute);
            Button_Reset = new DelegateCommand(Button_Reset_Execute, Button_Reset_CanExecute);

            IsVisibleChangedCommand = new DelegateCommand<object>(IsVisibleChangedCommand_Execute);

            // Loading stays true until IsVisibleChangedCommand_Execute finishes a load.
            SetLoading(true);
        }                     

        /// <summary>
        /// The write goes through the dispatcher so the change notification is raised on the UI
        /// thread, even when it comes from the Task.Run continuation.
        /// </summary>
        private void SetLoading(bool isLoading)
        {
            Helper.CurrentDispatcher.Invoke(() => { this.Loading = isLoading; });
        }

        public bool Loading
        {
            get => _loading;
            set => SetProperty(ref _loading, value);
        }

        public void IsVisibleChangedCommand_Execute(object p)
        {
            // The argument is unboxed directly, so anything other than a Visibility value throws
            // InvalidCastException. Every change to Visible starts another load.
            if ((Visibility)p == Visibility.Visible)
            {
                // Rules load off the UI thread. If loading throws, the exception is logged and
                // the loading state is still cleared.
                Task.Run(async () =>
                {
                    try
                    {
                        await _securityControlViewModel.LoadSecurityRules();
                    }
                    catch (Exception ex)
                    {
                        Log.Error(ex, "Failed to load security rules");
                    }
                    finally
                    {
                        SetLoading(false);
                    }
                });
            }
        }

        public bool IsAdvancedChecked
        {
            get { return _isAdvancedChecked; }
            set
            {
                // SetProperty returns true only when the value changes, so setting the same value
                // does not call SetMode on the inner model again.
                if (SetProperty(ref _isAdvancedChecked, value))
                {
                    _securityControlViewModel.SetMode(_isAdvancedChecked);
                }
            }
        }

        /// <summary>
        /// The binding re-reads this value only when RefreshIsAdvancedEnabled raises the
        /// notification.
        /// </summary>
        public bool IsAdvancedEnabled
        {
            get { return _securityControlViewModel.IsAdvancedEnabled; }
        }

        public SecurityControlViewModel SecurityControlViewModel
        {
            get
            {
                return _securityControlViewModel;
            }
            // The setter raises no change notification, and the commands use whatever instance the
            // field holds when they run.
            set
            {
                _securityControlViewModel = value;
            }
        }

        public string WindowTitle
        {
            get
            {
                // The window name fills the placeholder in the localized title template. Note that
                // _name is used here, not _title.
                return string.Format(Localization.Security_WindowTitle, _name);
            }
        }

        public bool Button_Apply_CanExecute()
        {
            return _securityControlViewModel.Button_Apply_CanExecute();
        }

        public void Button_Apply_Execute()
        {                       
            _securityControlViewModel.Button_Apply_Execute();            
        }

        public bool Button_Cancel_CanExecute()
        {
            return _securityControlViewModel.Button_Cancel_CanExecute();
        }

        public void Button_Cancel_Execute()
        {
            _securityControlViewModel.Button_Cancel_Execute();
        }

        public bool Button_Reset_CanExecute()
        {
            return _securityControlViewModel.Button_Reset_CanExecute();
        }

        public void Button_Reset_Execute()
        {
            _securityControlViewModel.Button_Reset_Execute();
        }

        public bool Button_Advanced_CanExecute()
        {
            return _securityControlViewModel.Button_Advanced_CanExecute();
        }

        public Window GetWindow()
        {
            return _window;
        }

        public void CloseWindow()
        {
            Helper.CurrentDispatcher.Invoke(CloseWindowAction);
        }

        public void CloseWindowOK()
        {
            Helper.CurrentDispatcher.Invoke(CloseWindowActionOK);
        }

        /// <summary>
        /// IsAdvancedChecked is set first, which forwards to the inner model only if the value
        /// changed. Then the view's basic or advanced layout action runs, all on the dispatcher.
        /// </summary>
        public void SetMode(bool advanced)
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                IsAdvancedChecked = advanced;

                if (advanced) SetAdvancedMode.Invoke();
                else SetBasicMode.Invoke();
            });
        }

        public void RefreshIsAdvancedEnabled()
        {
            Notify(nameof(IsAdvancedEnabled));
        }

        public void IsDirty()
        {
        }

        /// <summary>
        /// The null-conditional calls let this run on a design-time instance, where the commands
        /// are never created.
        /// </summary>
        public void RefreshButtons()
        {
            Button_Apply?.RaiseCanExecuteChanged();
            Button_Cancel?.RaiseCanExecuteChanged();
            Button_Reset?.RaiseCanExecuteChanged();
        }        
    }
}
