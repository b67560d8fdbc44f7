/*
 * Drives a dialog that explains why a move, copy or link of one item into another could not be
 * done, and lets the user choose to rename, retry or cancel. The constructor stores the
 * collaborators and sets up the title, the commands and an empty reason tab, with IsLoading on.
 * Loaded then starts LoadAsync on a worker thread, which fills in the header, the source and
 * target breadcrumbs and the reason entries, in that order. Every bound property change is pushed
 * to the UI thread through DispatcherHelper. Dispose sets a flag that LoadAsync checks between
 * steps, and the chosen button is reported through RetryAction and the window's DialogResult.
 */
using Infragistics.Windows;
using cyroRel.API;
using cyroRel.API.Breadcrumb;
using cyroRel.Common;
using cyroRel.Common.Breadcrumb;
using cyroRel.Common.ItemOperations;
using cyroRel.Common.WPF;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using cyroRel.Utils;
using cyroRel.Utils.WPF;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.Import
{
    public partial class CannotTransferViewModel : ViewModelBase, IDisposable
    {
        private static readonly Serilog.ILogger log = Serilog.Log.ForContext<CannotTransferViewModel>();

        private string _title;
        private bool _loading;
        private string _header;
        private BreadcrumbData _sourceBreadcrumb;
        private BreadcrumbData _targetBreadcrumb;
        private CannotTransferTabItemVisual _reasonTab;
        private string _newWebDavName;
        /// <summary>
        /// Set by Dispose and read by the background load; once it is true, LoadAsync and
        /// LoadReasons stop before their next step.
        /// </summary>
        private bool isDisposed;

        private Window Window { get; }
        private IHierarchyProvider Provider { get; }
        private IBreadcrumbBuilderEx BreadcrumbBuilder { get; }
        private ICannotTransferElementVisualFormatter VisualFormatter { get; }
        private TransferType TransferType { get; }
        private ItemURI Source { get; }
        private ItemURI Target { get; }
        /// <summary>
        /// Outcome of the failed transfer; its Reasons list is what fills the reason tab.
        /// </summary>
        private AuthorizeAndTransferResult Result { get; }

        /// <summary>
        /// Read by the caller after the dialog closes to learn which button was pressed; it is None
        /// after Cancel.
        /// </summary>
        public RetryActionValue RetryAction { get; set; }

        public CannotTransferViewModel(
            Window window,
            IHierarchyProvider hierarchyProvider,
            IBreadcrumbBuilderEx breadcrumbBuilderEx,
            ICannotTransferElementVisualFormatter visualformatter,
            TransferType transferType,
            ItemURI source, ItemURI target,
            AuthorizeAndTransferResult result)
        {
            Window = window ?? throw new ArgumentNullException(nameof(window));
            Provider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            BreadcrumbBuilder = breadcrumbBuilderEx;
            VisualFormatter = visualformatter ?? throw new ArgumentNullException(nameof(visualformatter));

            TransferType = transferType;
            Title = CalculateTitle(TransferType);
            // A null source or target becomes an empty ItemURI and a null result an empty result,
            // so the lookups in LoadAsync always have an argument.
            Source = source ?? new ItemURI();
            Target = target ?? new ItemURI();
            Result = result ?? new();

            // Only Rename has a CanExecute test; it stays disabled until LoadReasons sets
            // NewWebDavName.
            Button_Rename = new DelegateCommand(Button_Rename_Execute, Button_Rename_CanExecute);
            Button_Retry = new DelegateCommand(Button_Retry_Execute);
            Button_Cancel = new DelegateCommand(Button_Cancel_Execute);

            InitTabItemVisuals();

            // Stays true until the finally block in LoadAsync clears it, whether the load
            // succeeds, throws or stops early.
            IsLoading = true;
        }

        /// <summary>
        /// Replaces the reason tab with a new one holding the given entries, or holding none when
        /// called without arguments as the constructor does.
        /// </summary>
        private void InitTabItemVisuals(CannotTransferElementVisual[] reason = null)
        {
            ReasonTab = new CannotTransferTabItemVisual("ReasonTab", Localization.CannotMoveReasonsWindow_ReasonsFormat,
                null, reason);
        }

        /// <summary>
        /// Maps one reason to its tooltip lines for the current transfer type. The two level-limit
        /// reasons add the shared max-level message as a second line, and any other reason yields
        /// null, which LoadReasons filters out.
        /// </summary>
        private string[] GetToolTip(CannotTransferReason reason)
            => reason switch
            {
                CannotTransferReason.TooManyLevels => FormatExt(
                    Localization.CannotMoveReasonsWindow_TooManyLevelsMoveToolTip,
                    Localization.CannotMoveReasonsWindow_TooManyLevelsCopyToolTip,
                    Localization.CannotMoveReasonsWindow_TooManyLevelsLinkToolTip,
                    Localization.Import_Error_MaxLevelReached),
                CannotTransferReason.TooManyLevelsDeleted => FormatExt(
                    Localization.CannotMoveReasonsWindow_TooManyLevelsDeletedMoveToolTip,
                    Localization.CannotMoveReasonsWindow_TooManyLevelsDeletedCopyToolTip,
                    Localization.CannotMoveReasonsWindow_TooManyLevelsDeletedLinkToolTip,
                    Localization.Import_Error_MaxLevelReached),
                CannotTransferReason.HiddenElements => FormatExt(
                    Localization.CannotMoveReasonsWindow_HiddenElementsMoveToolTip,
                    Localization.CannotMoveReasonsWindow_HiddenElementsCopyToolTip,
                    Localization.CannotMoveReasonsWindow_HiddenElementsLinkToolTip),
                CannotTransferReason.HiddenAndDeletedElements => FormatExt(
                    Localization.CannotMoveReasonsWindow_HiddenElementsAndDeletedMoveToolTip,
                    Localization.CannotMoveReasonsWindow_HiddenElementsAndDeletedCopyToolTip,
                    Localization.CannotMoveReasonsWindow_HiddenElementsAndDeletedLinkToolTip),
                _ => null
            };

        /// <summary>
        /// Picks the message that matches the transfer type, then drops null or empty entries, so
        /// leaving out commonMessage gives a one-element array.
        /// </summary>
        private string[] FormatExt(string moveMessage, string copyMessage, string linkMessage, string commonMessage = null) =>
            new[]
            {
                IsMove(TransferType) ? moveMessage : IsCopy(TransferType) ? copyMessage : linkMessage,
                commonMessage
            }.Where(a => !string.IsNullOrEmpty(a)).ToArray();

        /// <summary>
        /// Transfer types not listed get a fixed English text naming the type instead of a
        /// localized title.
        /// </summary>
        internal static string CalculateTitle(TransferType transferType) =>
            transferType switch
            {
                TransferType.MoveFolder => Localization.CannotMoveReasonsWindow_TitleMoveFolder,
                TransferType.MoveDocument => Localization.CannotMoveReasonsWindow_TitleMoveDocument,
                TransferType.CopyDocument => Localization.CannotMoveReasonsWindow_TitleCopyDocument,
                TransferType.LinkFolder => Localization.CannotMoveReasonsWindow_TitleLinkFolder,
                TransferType.LinkDocument => Localization.CannotMoveReasonsWindow_TitleLinkDocument,
                _ => $"Cannot {transferType} - this is an unsupported operation!",
            };

        /// <summary>
        /// The localized formats take the source name as {0} and the target name as {1}, which
        /// UpdateHeader fills in.
        /// </summary>
        internal static string GetHeaderFormat(TransferType transferType) =>
            transferType switch
            {
                TransferType.MoveFolder => Localization.CannotMoveReasonsWindow_HeaderFormatMoveFolder,
                TransferType.MoveDocument => Localization.CannotMoveReasonsWindow_HeaderFormatMoveDocument,
                TransferType.CopyDocument => Localization.CannotMoveReasonsWindow_HeaderFormatCopyDocument,
                TransferType.LinkFolder => Localization.CannotMoveReasonsWindow_HeaderFormatLinkFolder,
                TransferType.LinkDocument => Localization.CannotMoveReasonsWindow_HeaderFormatLinkDocument,
                _ => $"Cannot {transferType} from \"{0}\" to \"{1}\"",
            };

        internal static bool IsMove(TransferType transferType) =>
                transferType is TransferType.MoveFolder or TransferType.MoveDocument;

        internal static bool IsCopy(TransferType transferType) => false;

        public void Loaded()
        {
            // The task is discarded, so the UI thread returns at once while the load runs on the
            // thread pool.
            _ = Task.Run(LoadAsync);
        }

        private async Task LoadAsync()
        {
            try
            {
                await UpdateHeader();

                // Each isDisposed check skips the remaining server calls once the window has been
                // unloaded and the view model disposed.
                if (isDisposed) { return; }

                BreadCrumb_GetExResult b = await BreadcrumbBuilder.BreadCrumb_GetExAsync(Source, null);
                // Copied into its own local because b is reassigned below; if the UI call ran
                // after that reassignment, a lambda that captured b would show the target
                // breadcrumb as the source.
                BreadCrumb_GetExResult sourceBcResult = b;
                DispatcherHelper.InvokeUi(() => SourceBreadcrumb = sourceBcResult.bcData);

                if (isDisposed) { return; }

                b = await BreadcrumbBuilder.BreadCrumb_GetExAsync(Target, null);
                BreadCrumb_GetExResult targetBcResult = b;
                DispatcherHelper.InvokeUi(() => TargetBreadcrumb = targetBcResult.bcData);

                if (isDisposed) { return; }

                await LoadReasons();
            }
            finally
            {
                // Runs even when a step throws or returns early, so the busy indicator is cleared
                // in every case.
                DispatcherHelper.InvokeUi(() => IsLoading = false);
            }
        }

        /// <summary>
        /// A failed lookup yields null, which appears in the header as "&lt;null&gt;"; for example,
        /// a missing target puts "&lt;null&gt;" in the target position of the format.
        /// </summary>
        private async Task UpdateHeader()
        {
            HierarchyProviderResult<Nornenia.Unify.Common.HierarchyElement> r = await Provider.Element_GetAsync(Source);
            Nornenia.Unify.Common.HierarchyElement sourceItem = r.IsSuccess ? r.Result : null;

            HierarchyProviderResult<Nornenia.Unify.Common.HierarchyElement> targetResult = await Provider.Element_GetAsync(Target);
            Nornenia.Unify.Common.HierarchyElement target = targetResult.IsSuccess ? targetResult.Result : null;

            string header = string.Format(
                GetHeaderFormat(TransferType),
                sourceItem?.WebDavName ?? "<null>",
                target?.WebDavName ?? "<null>");
            DispatcherHelper.InvokeUi(() => Header = header);
        }

        private async Task LoadReasons()
        {
            // With no reasons the tab stays empty, but it is still selected below.
            if (Result?.Reasons is not null)
            {
                await LoadReasons(Result.Reasons);
            }

            if (isDisposed) { return; }

            // Captured locally so that the UI-thread lambda selects the tab that exists at this
            // point.
            CannotTransferTabItemVisual firstVisibleTab = ReasonTab;

            DispatcherHelper.InvokeUi(() => firstVisibleTab.IsSelected = true);
        }

        private async Task LoadReasons(List<AuthorizeForTransferResult> items)
        {
            // Groups the raw results; each group becomes one entry in the reason tab.
            List<AuthorizeForTransferResultGroup> resultsToDisplay = SplitReasons(items);

            foreach (AuthorizeForTransferResultGroup group in resultsToDisplay)
            {
                // A group with several reasons is shown as Multiple, and a group with one reason
                // uses that reason. Single throws on a group that has no reasons.
                CannotTransferReason reason = group.Reasons.Count() > 1 ? CannotTransferReason.Multiple : group.Reasons.Single();
                CannotTransferElementVisual ctev = await VisualFormatter.Format(group);
                // Collects the tooltip lines of every reason in the group, removes duplicates,
                // sorts them and joins them with newlines. For example, a move group with
                // TooManyLevels and TooManyLevelsDeleted shares the max-level line, so it appears
                // once among three lines.
                string tooltip = group.Reasons.Select(GetToolTip).Where(a => a is not null).SelectMany(a => a).Distinct().OrderBy(a => a).ToArray().JoinNotNullOrEmpty(Environment.NewLine);
                ctev.MessageToolTip = tooltip;

                DispatcherHelper.InvokeUi(() => AddVisualUI(reason, ctev));
                // Only a group whose single reason is a name collision offers a rename. The
                // WebDavName of its last result becomes the suggested name, which enables
                // Button_Rename, and a later such group overwrites an earlier one.
                if (reason is CannotTransferReason.WebDavNameNotUnique)
                {
                    NewWebDavName = group.Results.Last().WebDavName;
                }
            }
        }

        /// <summary>
        /// Two passes of a fresh builder: CollectRecursive gathers the results into lists, and
        /// RemoveDuplicates turns those lists into the displayed groups.
        /// </summary>
        private static List<AuthorizeForTransferResultGroup> SplitReasons(List<AuthorizeForTransferResult> items)
        {
            AuthorizeForTransferResultBuilder arb = new AuthorizeForTransferResultBuilder(new SecurityLocalizer());
            List<List<AuthorizeForTransferResult>> lst1 = arb.CollectRecursive(items);
            List<AuthorizeForTransferResultGroup> lst2 = arb.RemoveDuplicates(lst1);
            return lst2;
        }

        private void AddVisualUI(CannotTransferReason reason, CannotTransferElementVisual ctev)
        {
            ReasonTab.Add(ctev);
        }

        #region properties

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsLoading
        {
            get => _loading;
            set => SetProperty(ref _loading, value);
        }

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }

        public BreadcrumbData SourceBreadcrumb
        {
            get => _sourceBreadcrumb;
            set => SetProperty(ref _sourceBreadcrumb, value);
        }

        public BreadcrumbData TargetBreadcrumb
        {
            get => _targetBreadcrumb;
            set => SetProperty(ref _targetBreadcrumb, value);
        }

        public CannotTransferTabItemVisual ReasonTab
        {
            get => _reasonTab;
            set => SetProperty(ref _reasonTab, value);
        }

        #endregion properties

        #region Button_Rename

        public DelegateCommand Button_Rename { get; }

        /// <summary>
        /// A real change re-evaluates whether Rename can run and refreshes the rename tooltip,
        /// which embeds this name.
        /// </summary>
        public string NewWebDavName
        {
            get => _newWebDavName;
            set
            {
                if (SetProperty(ref _newWebDavName, value))
                {
                    Button_Rename.RaiseCanExecuteChanged();
                    RaisePropertyChanged(nameof(Button_Rename_ToolTip));
                }
            }
        }

        public string Button_Rename_ToolTip
            => string.Format(Localization.CannotMoveReasonsWindow_RenameToolTipFormat, NewWebDavName);

        private bool Button_Rename_CanExecute() => !string.IsNullOrEmpty(NewWebDavName);

        /// <summary>
        /// Rename and Retry both close the dialog with DialogResult true and differ only in
        /// RetryAction; Cancel closes it with false.
        /// </summary>
        private void Button_Rename_Execute()
        {
            RetryAction = RetryActionValue.Rename;
            Window.DialogResult = true;
            Window.Close();
        }

        #endregion Button_Rename

        #region Button_Retry

        public DelegateCommand Button_Retry { get; }

        private void Button_Retry_Execute()
        {
            RetryAction = RetryActionValue.Retry;
            Window.DialogResult = true;
            Window.Close();
        }
        #endregion Button_Retry

        #region Button_Cancel

        public DelegateCommand Button_Cancel { get; }

        private void Button_Cancel_Execute()
        {
            RetryAction = RetryActionValue.None;
            Window.DialogResult = false;
            Window.Close();
        }

        #endregion Button_Cancel

        #region copy auto correction errors command
        /// <summary>
        /// Copies a reason tab to the clipboard as indented JSON: a header, an optional toolTip
        /// taken from Details, and the entries' JSON under a key made from the tab name. For the
        /// tab built in InitTabItemVisuals that key is "reasonTab". Entries with no Json delegate,
        /// or whose delegate returns null, are skipped, and a tab with no entries copies nothing.
        /// </summary>
        public void CopyCommand_Execute(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Parameter is CannotTransferTabItemVisual tabVisual
                && tabVisual?.Elements?.Any() == true)
            {
                JArray elements = new JArray();
                tabVisual.Elements
                    .Select(a => a.Json?.Invoke())
                    .Where(a => a is not null)
                    .ForEach(j => elements.Add(j));
                JObject obj = new JObject
                {
                    { "header", tabVisual.Header }
                };
                if (!string.IsNullOrEmpty(tabVisual.Details))
                {
                    obj.Add("toolTip", tabVisual.Details);
                }
                obj.Add(ToCamelCase(tabVisual.Name), elements);
                string text = JsonConvert.SerializeObject(obj, Formatting.Indented);
                Clipboard.SetText(text);
            }
        }
        #endregion copy auto correction errors command

        /// <summary>
        /// Splits on underscores and spaces, lowercases the leading capitalized run of the first
        /// word and capitalizes the first letter of each later word. For example, "Reason_tab"
        /// gives "reason" plus "Tab", so the result is "reasonTab".
        /// </summary>
        private string ToCamelCase(string str)
        {
            //  A member's name should be in camelCase format.For example, backColor, maxValue and errorMessage.

            string[] words = str.Split(new[] { "_", " " }, StringSplitOptions.RemoveEmptyEntries);

            //The first word in the member's name should be in lowercase.
            string newString = System.Text.RegularExpressions.Regex.Replace(
                words[0], @"([A-Z])([A-Z]+|[a-z0-9]+)($|[A-Z]\w*)",
                m => m.Groups[1].Value.ToLower() + m.Groups[2].Value.ToLower() + m.Groups[3].Value);

            string[] rest = words.Skip(1)
                .Select(word => char.ToUpper(word[0]) + word.Substring(1))
                .ToArray();

            // The rest of the words should start with a capital letter.
            return newString + string.Join(string.Empty, rest);
        }

        #region dispose

        /// <summary>
        /// None is 0, so it is also the value before any button has been pressed.
        /// </summary>
        public enum RetryActionValue
        {
            None = 0,
            Rename,
            Retry,
        }

        /// <summary>
        /// Disposes the reason tab only once and raises the flag that stops a load still in
        /// progress; later calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!isDisposed)
            {
                ReasonTab?.Dispose(disposing);
                isDisposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }
        #endregion dispose
    }
}
