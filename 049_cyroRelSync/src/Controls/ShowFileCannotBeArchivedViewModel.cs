/*
 * Backs the dialog that asks what to do with a file that cannot be archived, offering Replace,
 * Skip and Delete as a bound list of option buttons. Picking an option writes the matching result
 * into the owning window's NameExistsResult, marks the choice as made and invokes CloseWindowOK,
 * which the window sets to close itself. Closing without a choice goes through
 * CloseWindowCommand_Execute, which records Abort and a false dialog result. The breadcrumb and
 * file path rows are shown or collapsed depending on whether each string is empty, and the real
 * constructor fills the path only when there is no breadcrumb.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Controls.Import;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Sync.Controls
{
    public class ShowFileCannotBeArchivedViewModel : ViewModelBase
    {
        private readonly ShowFileCannotBeArchivedWindow _window;
        /// <summary>
        /// Set once an option has been chosen, so the later close path does not overwrite that
        /// choice with Abort.
        /// </summary>
        private bool _optionButtonWasClicked;

        /// <summary>
        /// Assigned by the window after construction; it must be set before any option runs, since
        /// OptionCommand_Execute invokes it.
        /// </summary>
        public Action CloseWindowOK { get; set; }

        public ICommand OptionCommand { get; private set; }

        public ICommand CloseWindowCommand { get; private set; }

        private string _breadcrumb;
        public string Breadcrumb
        {
            get => _breadcrumb;
            set
            {
                // BreadcrumbVisibility is computed from the field, so bindings are told to re-read
                // it whenever the value actually changes.
                if (SetProperty(ref _breadcrumb, value))
                {
                    RaisePropertyChanged("BreadcrumbVisibility");
                }
            }
        }

        public Visibility BreadcrumbVisibility => string.IsNullOrEmpty(_breadcrumb)
                        ? Visibility.Collapsed
                        : Visibility.Visible;

        private string _filePath;
        public string FilePath
        {
            get => _filePath;
            set
            {
                if (SetProperty(ref _filePath, value))
                {
                    RaisePropertyChanged("FilePathVisibility");
                }
            }
        }

        public Visibility FilePathVisibility => string.IsNullOrEmpty(_filePath)
                        ? Visibility.Collapsed
                        : Visibility.Visible;

        /// <summary>
        /// Marked obsolete with the error flag, so code that calls it does not compile; it fills
        /// sample values and leaves _window null.
        /// </summary>
        [Obsolete("Design time constructor", true)]
        public ShowFileCannotBeArchivedViewModel()
        {
            _window = null;

            Breadcrumb = @"Fav/abc/def.txt";
            FilePath = @"c:\cyroRel\Fav\abc\def.txt";

            SetLabel();
        }

        public ShowFileCannotBeArchivedViewModel(ShowFileCannotBeArchivedWindow window, string directory, string relativePath, string breadcrumb)
        {
            _window = window;

            Breadcrumb = breadcrumb;
            // The relative path is filled only when the breadcrumb is null or empty; e.g.
            // breadcrumb "" with relativePath "a\b.txt" shows just the path row, while a non-empty
            // breadcrumb leaves FilePath null and its row collapsed.
            if (BreadcrumbVisibility != Visibility.Visible)
            {
                FilePath = relativePath;
            }

            SetLabel();
        }

        /// <summary>
        /// Builds both commands and the three option entries; both constructors call it, so the
        /// options exist before the window sets its DataContext.
        /// </summary>
        private void SetLabel()
        {
            OptionCommand = new DelegateCommand<object>(OptionCommand_Execute);
            CloseWindowCommand = new cyroRel.Common.WPF.DelegateCommand(CloseWindowCommand_Execute, CloseWindowCommand_CanExecute);

            _options = new ObservableCollection<OneOption>()
            {
                new OneOption(Localization.ShowFileCannotBeArchived_Replace, OptionsEnum.Replace),

                new OneOption(Localization.ShowFileCannotBeArchived_Skip, OptionsEnum.Skip),

                new OneOption(Localization.ShowFileCannotBeArchived_Delete, OptionsEnum.Delete),
            };
        }

        private ObservableCollection<OneOption> _options;
        public ObservableCollection<OneOption> Options
        {
            get => _options;
            set => SetProperty(ref _options, value);
        }

        private bool _applyToAll;
        public bool ApplyToAll
        {
            get => _applyToAll;
            set => SetProperty(ref _applyToAll, value);
        }

        public bool CloseWindowCommand_CanExecute() => true;

        public void OptionCommand_Execute(object param)
        {
            // The parameter must be a boxed OptionsEnum; anything else makes the cast throw.
            OptionsEnum whichButton = (OptionsEnum)param;

            switch (whichButton)
            {
                // Cancel returns before the flag is set or the window is closed, leaving the
                // dialog open and the result unchanged.
                case OptionsEnum.Cancel:
                    return;

                case OptionsEnum.Replace:
                    _window.NameExistsResult = ShowFileCannotBeArchivedResult.Replace;
                    break;

                case OptionsEnum.Skip:
                    _window.NameExistsResult = ShowFileCannotBeArchivedResult.Skip;
                    break;

                case OptionsEnum.Delete:
                    _window.NameExistsResult = ShowFileCannotBeArchivedResult.Delete;
                    break;
            }

            _optionButtonWasClicked = true;
            CloseWindowOK.Invoke();
        }

        /// <summary>
        /// Does nothing once an option was picked; otherwise the dialog ends as Abort with a false
        /// result.
        /// </summary>
        public void CloseWindowCommand_Execute()
        {
            if (!_optionButtonWasClicked)
            {
                _window.NameExistsResult = ShowFileCannotBeArchivedResult.Abort;
                _window.SetDialogResult(false);
            }
        }
    }

    public class OneOption : ViewModelBase
    {
        private string _buttonLabel;
        private string _imagePath;
        private OptionsEnum _option;

        public OneOption(string text, OptionsEnum option)
        {
            _buttonLabel = text;
            _option = option;

            // The icon path is derived once here; assigning Option later does not update
            // ImagePath.
            _imagePath = IconPaths.IconPathFromOptionsEnum(option);
        }

        public string ButtonLabel { get => _buttonLabel; set => SetProperty(ref _buttonLabel, value); }

        public string ImagePath { get => _imagePath; set => SetProperty(ref _imagePath, value); }

        public OptionsEnum Option { get => _option; set => SetProperty(ref _option, value); }
    }
}
