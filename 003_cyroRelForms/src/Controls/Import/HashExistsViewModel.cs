/*
 * Backs the dialog shown when a file being imported matches content hashes already stored in the
 * hierarchy, and lets the user import anyway, create a link or skip. The constructor hashes the
 * source file, builds the three options and starts a search for page 0. RunSearch queries the
 * hierarchy provider on a worker task and pushes hits, page text and arrow state back through the
 * dispatcher. Left and Right move _currentPage and rerun the search, and their CanExecute checks
 * also set the arrow visibilities. A choice or a close writes the result and ApplyToAll onto the
 * owning window and sets _cancelAll, so a search still in flight leaves the UI alone.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Controls.Import;
using cyroRel.API;
using Nornenia.Match;
using Nornenia.Unify.Common;
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Import
{
using Resources = cyroRel.Resources;
    using SearchResult = Nornenia.Unify.Common.SearchResult;
    public class HashExistsViewModel : ViewModel.ViewModelBase
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(HashExistsViewModel));

        private string _fromPath;
        private string _fileName;
        private string _fromName;
        private HierarchyElement _targetElement;

        /// <summary>
        /// The window receives the outcome (HashExistsResult, ApplyToAll, dialog result); the view
        /// model only writes these, it never reads them back.
        /// </summary>
        private HashExistsWindow _window;
        private SearchResult _searchResult;
        /// <summary>
        /// Holds the two hashes computed in the constructor; every page request reuses them.
        /// </summary>
        private FileMatchInfo _fileMatchInfo;
        private HandleAction _action;
        /// <summary>
        /// _currentPage and _maxPages are zero-based page indexes; _maxPages is recomputed from
        /// TotalCount after each search.
        /// </summary>
        private int _currentPage;
        private int _maxPages;
        /// <summary>
        /// Hits per page; also used to turn TotalCount into page bounds.
        /// </summary>
        private int _pageSize = 5;
        /// <summary>
        /// _cancelAll is set once the user decides; _buttonWasPressed tells a later close apart
        /// from an option choice.
        /// </summary>
        private bool _cancelAll;
        private bool _buttonWasPressed;

        /// <summary>
        /// Both callbacks are assigned by the window after construction; CloseWindow is used when
        /// the search fails, CloseWindowOK after an option is chosen.
        /// </summary>
        public Action CloseWindow { get; set; }
        public Action CloseWindowOK { get; set; }
        public ICommand OptionCommand { get; set; }
        public DelegateCommand Left { get; set; }
        public DelegateCommand Right { get; set; }
        public ICommand CloseWindowCommand { get; set; }

        private ObservableCollection<HashResultVisual> _hashResult;
        public ObservableCollection<HashResultVisual> HashResult
        {
            get => _hashResult;
            set => SetProperty(ref _hashResult, value);
        }
        private ObservableCollection<OneOption> _options;
        public ObservableCollection<OneOption> Options
        {
            get { return _options; }
            set { SetProperty(ref _options, value); }
        }

        /// <summary>
        /// Writes backing fields directly, so no change notification fires during construction. The
        /// file is opened read-only and hashed synchronously here, so an unreadable path throws out
        /// of the constructor before any search starts.
        /// </summary>
        public HashExistsViewModel(HashExistsWindow window, string fromPath, HierarchyElement targetElement, HandleAction action)
        {
            _window = window;
            _fromPath = fromPath;
            _targetElement = targetElement;
            _action = action;

            _fileName = Path.GetFileName(_fromPath);
            _isLoading = true;
            _maxPagesString = string.Empty;
            _hashResult = new ObservableCollection<HashResultVisual>();
            _options = new ObservableCollection<OneOption>();

            // _fromName names the source in the label: fixed text for Outlook and cyroRel,
            // otherwise the parent folder, e.g. C:\Docs\Mail\a.pdf gives Mail.
            if (action == HandleAction.Outlook)
            {
                _fromName = "Outlook";
            }
            else if (action == HandleAction.cyroRel)
            {
                _fromName = "cyroRel";
            }
            else
            {
                _fromName = Path.GetFileName(Path.GetDirectoryName(fromPath));
            }

            CloseWindowCommand = new DelegateCommand(CloseWindowCommand_Execute, CloseWindowCommand_CanExecute);
            Left = new DelegateCommand(Left_Execute, Left_CanExecute);
            Right = new DelegateCommand(Right_Execute, Right_CanExecute);
            OptionCommand = new DelegateCommand<object>(OptionCommand_Execute);

            _fromToLabel = string.Format(Resources.Localization.NameExists_FromToLabel, _fromName, _targetElement.WebDavName);
            _targetLabel = string.Format(Resources.Localization.HashExists_TargetLabel, _fileName);

            _options.Add(new OneOption(Resources.Localization.OptionsEnum_DoItAnyway_File, OptionsEnum.DoItAnyway));
            _options.Add(new OneOption(Resources.Localization.OptionsEnum_CreateLink_File, OptionsEnum.CreateLink));
            _options.Add(new OneOption(Resources.Localization.OptionsEnum_Skip_File, OptionsEnum.Skip));
            FileHasher fileHasher = new FileHasher();
            using (var inputStream = new FileStream(_fromPath, FileMode.Open, FileAccess.Read))
            {
                _fileMatchInfo = fileHasher.HashStream(inputStream, _fileName);
            }
            // _currentPage is still 0 here, so the first page is requested.
            RunSearch(_currentPage);
        }

        /// <summary>
        /// Starts a thread-pool task and returns at once. searchPage selects the page, but the
        /// range text below is computed from _currentPage, which Left and Right update before
        /// calling, so the two match.
        /// </summary>
        public void RunSearch(int searchPage)
        {
            System.Threading.Tasks.Task.Run(async () =>
            {
                // Marks loading and re-evaluates both arrows, which hides them until this page
                // arrives.
                IsLoading = true;
                Left.RaiseCanExecuteChanged();
                Right.RaiseCanExecuteChanged();
                var searchHashTask = await _hierarchyProvider.Search_HashAsync(_fileMatchInfo.UniqueHash, _fileMatchInfo.VersionIndependentHash, false, searchPage, _pageSize);

                // A decision made while the request was pending wins: the result is dropped
                // without touching the dialog.
                if (_cancelAll)
                {
                    return;
                }
                if (searchHashTask.OperationResult == HierarchyProviderOperationResult.Success)
                {
                    // No hits on this page: the list is emptied, but the paging text is still
                    // derived from TotalCount.
                    if (searchHashTask.Result == null || searchHashTask.Result.Items == null || searchHashTask.Result.Items.Count == 0)
                    {
                        Helper.CurrentDispatcher.Invoke(() =>
                        {
                            _hashResult.Clear();
                            // Integer division gives the last zero-based page index: TotalCount 12
                            // with page size 5 gives 11 / 5 = 2 (pages 0 to 2); TotalCount 0 gives
                            // -1 / 5 = 0, because C# truncates toward zero.
                            _maxPages = (searchHashTask.Result.TotalCount - 1) / _pageSize;
                            if (searchHashTask.Result.TotalCount > 0)
                            {
                                // The range is shown as 1-based positions: page 2 with 12 hits
                                // gives from 11 and to 15, which is clipped to 12.
                                int from = _currentPage == 0 ? 1 : _currentPage * _pageSize + 1;
                                int to = _currentPage == 0 ? _pageSize : ((_currentPage + 1) * _pageSize);
                                to = to > searchHashTask.Result.TotalCount ? searchHashTask.Result.TotalCount : to;
                                MaxPagesString = string.Format(Resources.Localization.SearchResultFullText_PageDetails, from, to, searchHashTask.Result.TotalCount);
                            }
                            else
                            {
                                MaxPagesString = string.Empty;
                            }
                            IsLoading = false;
                            Left.RaiseCanExecuteChanged();
                            Right.RaiseCanExecuteChanged();
                        });
                    }
                    else
                    {
                        // Keeps the last page that had hits.
                        _searchResult = searchHashTask.Result;
                        Helper.CurrentDispatcher.Invoke(() =>
                        {
                            _hashResult.Clear();
                            // Each hit is wrapped in HashResultVisual, which supplies the combined
                            // breadcrumb.
                            foreach (var oneHit in searchHashTask.Result.Items)
                            {
                                _hashResult.Add(new HashResultVisual(oneHit));
                            }
                            _maxPages = (searchHashTask.Result.TotalCount - 1) / _pageSize;
                            if (searchHashTask.Result.TotalCount > 0)
                            {
                                int from = (_currentPage == 0 ? 1 : _currentPage * _pageSize + 1);
                                int to = (_currentPage == 0 ? _pageSize : ((_currentPage + 1) * _pageSize));
                                to = to > searchHashTask.Result.TotalCount ? searchHashTask.Result.TotalCount : to;
                                MaxPagesString = string.Format(Resources.Localization.SearchResultFullText_PageDetails, from, to, searchHashTask.Result.TotalCount);
                            }
                            else
                            {
                                MaxPagesString = string.Empty;
                            }
                            IsLoading = false;
                            Left.RaiseCanExecuteChanged();
                            Right.RaiseCanExecuteChanged();

                        });
                    }
                }
                else
                {
                    // A failed search shows an error and closes the dialog through CloseWindow,
                    // which the window sets to give a false dialog result.
                    Helper.CurrentDispatcher.Invoke(() =>
                    {
                        Helper.ShowMessageBoxFailure(Resources.Localization.Import_Error_HashSearch);
                        CloseWindow.Invoke();
                    });
                }
            });
        }

        public bool CloseWindowCommand_CanExecute()
        {
            return true;
        }

        /// <summary>
        /// Treats a close as Abort with a false dialog result, but only when no option was chosen,
        /// so a close after a choice keeps that choice.
        /// </summary>
        public void CloseWindowCommand_Execute()
        {
            if (!_buttonWasPressed)
            {
                _cancelAll = true;
                _window.ApplyToAll = _applyToAll;
                _window.HashExistsResult = HashExistsResult.Abort;
                _window.SetDialogResult(false);
            }
        }

        public void OptionCommand_Execute(object param)
        {
            // The unboxing cast needs a boxed OptionsEnum. None does nothing and leaves the dialog
            // open.
            var p = (OptionsEnum)param;
            if (p == OptionsEnum.None)
            {
                return;
            }

            // The flags are set before the window closes, so a pending search is ignored and the
            // close that follows does not overwrite the result with Abort.
            _cancelAll = true;
            _buttonWasPressed = true;
            _window.ApplyToAll = _applyToAll;
            if (p == OptionsEnum.DoItAnyway)
            {
                _window.HashExistsResult = HashExistsResult.DoItAnyway;
            }
            else if (p == OptionsEnum.CreateLink)
            {
                _window.HashExistsResult = HashExistsResult.CreateLink;
            }
            else if (p == OptionsEnum.Skip)
            {
                _window.HashExistsResult = HashExistsResult.Skip;
            }
            // The window's CloseWindowOK sets a true dialog result and closes it.
            CloseWindowOK.Invoke();
        }


        #region LeftPageCommand,RightPageCommadn
        private Visibility _leftVisibility;
        public Visibility LeftVisibility
        {
            get
            {
                return _leftVisibility;
            }
            set
            {
                SetProperty(ref _leftVisibility, value);
            }
        }
        private Visibility _rightVisibility;
        public Visibility RightVisibility
        {
            get
            {
                return _rightVisibility;
            }
            set
            {
                SetProperty(ref _rightVisibility, value);
            }
        }
        /// <summary>
        /// Besides answering the command, this shows or hides the left arrow, so every
        /// RaiseCanExecuteChanged also updates it; the arrow is hidden on page 0 and while loading.
        /// </summary>
        public bool Left_CanExecute()
        {
            if (_currentPage != 0 && !_isLoading)
            {
                LeftVisibility = Visibility.Visible;
                return true;
            }
            else
            {
                LeftVisibility = Visibility.Hidden;
                return false;
            }
        }

        public void Left_Execute()
        {
            // The pre-decrement updates _currentPage before the search, keeping the range text in
            // step with the requested page.
            RunSearch(--_currentPage);
        }

        public bool Right_CanExecute()
        {
            // Shown while a page exists beyond the current one; with one page or none, _maxPages
            // is 0 and the arrow stays hidden.
            if (_currentPage != _maxPages && !_isLoading)
            {
                RightVisibility = Visibility.Visible;
                return true;
            }
            else
            {
                RightVisibility = Visibility.Hidden;
                return false;
            }
        }
        public void Right_Execute()
        {
            RunSearch(++_currentPage);
        }
        #endregion

        #region bindings
        private string _fromToLabel;
        public string FromToLabel
        {
            get { return _fromToLabel; }
            set { SetProperty(ref _fromToLabel, value); }
        }
        private string _targetLabel;
        public string TargetLabel
        {
            get { return _targetLabel; }
            set { SetProperty(ref _targetLabel, value); }
        }

        /// <summary>
        /// Copied to the window's ApplyToAll when the user chooses an option or closes.
        /// </summary>
        private bool _applyToAll;
        public bool ApplyToAll
        {
            get { return _applyToAll; }
            set { SetProperty(ref _applyToAll, value); }
        }
        private bool _isLoading;
        /// <summary>
        /// True from construction until the first page arrives, and again during each later page
        /// request; both arrow checks read it.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { SetProperty(ref _isLoading, value); }
        }

        /// <summary>
        /// Holds the position range and total for the current page; empty when TotalCount is 0.
        /// </summary>
        private string _maxPagesString;
        public string MaxPagesString
        {
            get => _maxPagesString;
            set => SetProperty(ref _maxPagesString, value);
        }

        #endregion
    }
}
