/*
 * Acts as the view model of a classification window: it gathers dirty and valid state from the
 * registered property tabs to enable OK, and stores the ApplyToAll and DeleteSource options on the
 * window itself. When the window closes, it decides whether to keep it open, stop running
 * processing, or ask the user to abandon changes. Tabs join through RegisterForPropertyChanged,
 * and their IsDirty and IsValid changes are raised again here. ClassificationViewModel and
 * CloseWindow must be assigned before OK, Cancel or closing run, since those paths use them
 * without a null check. The shown toolbar commands are swapped per tab from CustomTabCommandsMap.
 */
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Forms.ViewModel;
using cyroRel.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using Nornenia.Unify.Common;

using cyroRel.Utils;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
namespace cyroRel.Forms.Controls.Classification
{
    public class ClassificationWindowViewModel : ViewModelBase, IClassificationWindowViewModel
    {
        private bool _isApplyToAllEnabled;
        private bool _isApplyToAllVisible;
        private bool _isDeleteSourceEnabled;
        private bool _isDeleteSourceVisible;
        private ObservableCollection<IPropertyTabCommand> _customTabCommands;
        private bool _isOkCommandVisible;
        private bool _isProcessionVisible;

        /// <summary>
        /// Called by Cancel with CancelWithQuery; it is invoked without a null check, so it must be
        /// set before the Cancel command can run.
        /// </summary>
        public Action<CloseAction> CloseWindow { get; internal set; }

        public ClassificationWindowViewModel(ClassificationWindow window)
        {
            Window = window;
            OkCommand = new DelegateCommand(OkCommand_Execute, OkCommand_CanExecute);
            // The lambda reads CanCancel on each query, so setting CanCancel on the next line
            // still takes effect.
            CancelCommand = new DelegateCommand(CancelCommand_Execute, () => CanCancel);
            CanCancel = true;
            CustomTabCommandsMap = new Dictionary<string, List<IPropertyTabCommand>>();
            ChangesGetter = new List<IChangesGetter>();
        }

        public ClassificationWindow Window { get; private set; }

        /// <summary>
        /// Publicly write-only; OK, closing and the abandon-changes query all go through it.
        /// </summary>
        public ClassificationViewModel ClassificationViewModel { private get; set; }

        /// <summary>
        /// Gets an indication if the data has been changed
        /// </summary>
        public bool IsDirty => ChangesGetter.Any(_ => _.IsDirty);

        /// <summary>
        /// Gets an indication if the data is valid
        /// </summary>
        public bool IsValid => ChangesGetter.All(_ => _.IsValid);

        public List<IChangesGetter> ChangesGetter { get; private set; }

        /// <summary>
        /// Register Changes Getter.
        /// </summary>
        public void RegisterForPropertyChanged(IPropertyTab propertyTab)
        {
            // IChangesGetter is checked first, so a tab that implements it is registered directly
            // and not wrapped; a tab implementing neither interface is ignored.
            if (propertyTab is IChangesGetter)
            {
                RegisterForPropertyChanged((IChangesGetter)propertyTab);
            }
            else if (propertyTab is INotifyPropertyChanged)
            {
                RegisterForPropertyChanged(new ChangesGetterWrapper(propertyTab));
            }
        }

        /// <summary>
        /// Register Changes Getter.
        /// </summary>
        public void RegisterForPropertyChanged(IChangesGetter changesGetter)
        {
            // Null is skipped quietly rather than added to the list.
            if (changesGetter == null)
            {
                return;
            }

            // Returns early for an instance that is already registered, so the change handler
            // below is not attached twice to it.
            if (ChangesGetter.Any(_ => _ == changesGetter || (_ is ChangesGetterWrapper w && _ == w.PropertyTab)))
            {
                return;
            }

            ChangesGetter.Add(changesGetter);

            // Only IsValid and IsDirty changes are forwarded, under the same property name, so
            // bindings to this view model's IsValid and IsDirty update and OK re-evaluates its
            // CanExecute.
            changesGetter.PropertyChanged += (s, e) =>
            {
                if (e.IsProperty((ChangesGetterWrapper _) => _.IsValid) ||
                    e.IsProperty((ChangesGetterWrapper _) => _.IsDirty))
                {
                    Notify(e.PropertyName);
                    OkCommand.RaiseCanExecuteChanged();
                }
            };
        }

        /// <summary>
        /// Adapts a property tab that only raises PropertyChanged into an IChangesGetter by reading
        /// IsDirty and IsValid from the tab and raising its events again with the original sender.
        /// </summary>
        [DebuggerDisplay("IsValid: {IsValid} IsDirty: {IsDirty} PropertyTab: {PropertyTab}")]
        private class ChangesGetterWrapper : IChangesGetter
        {
            public IPropertyTab PropertyTab { get; private set; }
            public ChangesGetterWrapper(IPropertyTab propertyTab)
            {
                PropertyTab = propertyTab;
                ((INotifyPropertyChanged)propertyTab).PropertyChanged += OnPropertyChanged;
            }

            public event PropertyChangedEventHandler PropertyChanged;

            private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                PropertyChanged?.Invoke(sender, e);
            }
            public bool IsDirty => PropertyTab.IsDirty;
            public bool IsValid => PropertyTab.IsValid;
        }

        public bool ApplyToAll
        {
            get { return Window.ApplyToAll; }
            // The value is kept on the window rather than in a field here, so the getter reads it
            // back from Window.
            set { this.SetProperty(Window, _ => _.ApplyToAll, value, "ApplyToAll"); }
        }

        public bool IsApplyToAllEnabled
        {
            get { return _isApplyToAllEnabled; }
            set { this.SetProperty(ref _isApplyToAllEnabled, value, "IsApplyToAllEnabled"); }
        }

        public bool IsApplyToAllVisible
        {
            get { return _isApplyToAllVisible; }
            set { this.SetProperty(ref _isApplyToAllVisible, value, "IsApplyToAllVisible"); }
        }

        public bool DeleteSource
        {
            get { return Window.DeleteSource; }
            set { this.SetProperty(Window, _ => _.DeleteSource, value, "DeleteSource"); }
        }

        public bool IsDeleteSourceEnabled
        {
            get { return _isDeleteSourceEnabled; }
            set { this.SetProperty(ref _isDeleteSourceEnabled, value, "IsDeleteSourceEnabled"); }
        }

        public bool IsDeleteSourceVisible
        {
            get { return _isDeleteSourceVisible; }
            set { this.SetProperty(ref _isDeleteSourceVisible, value, "IsDeleteSourceVisible"); }
        }

        public ObservableCollection<IPropertyTabCommand> CustomTabCommands
        {
            get { return _customTabCommands; }
            set { this.SetProperty(ref _customTabCommands, value); }
        }

        public DelegateCommand OkCommand { get; private set; }

        public bool IsOkCommandVisible
        {
            get { return _isOkCommandVisible; }
            set { this.SetProperty(ref _isOkCommandVisible, value, "IsOkCommandVisible"); }
        }

        public DelegateCommand CancelCommand { get; private set; }

        /// <summary>
        /// Besides driving the busy indicator, CloseWithQuery treats this flag as meaning that
        /// processing is running.
        /// </summary>
        public bool IsProcessingVisible
        {
            get { return _isProcessionVisible; }
            set { this.SetProperty(ref _isProcessionVisible, value, "IsProcessingVisible"); }
        }

        private bool OkCommand_CanExecute()
        {
            // OK needs both conditions: every tab is valid and at least one tab has changes.
            return IsValid && IsDirty;
        }

        private void OkCommand_Execute()
        {
            // Checks again because the command can be executed without asking CanExecute first.
            if (!OkCommand_CanExecute())
            {
                return;
            }

            ClassificationViewModel.Save();
        }

        /// <summary>
        /// Toggled by DisableCommands and EnableCommands; it controls both the Cancel button and
        /// whether the window may close at all.
        /// </summary>
        private bool CanCancel { get; set; }

        private void CancelCommand_Execute()
        {
            CloseWindow(CloseAction.CancelWithQuery);
        }

        /// <summary>
        /// Runs on window closing; setting Cancel keeps the window open, and leaving it untouched
        /// lets the close go ahead.
        /// </summary>
        public void CloseWithQuery(CancelEventArgs closingEvent)
        {
            if (!CanCancel)
            {
                closingEvent.Cancel = true;
                return;
            }

            // While processing runs, the window never closes here: the inner default CANCEL button
            // gets the first chance, and otherwise archiving is asked to stop.
            if (IsProcessingVisible)
            {
                if (ClassificationViewModel.ClickExecuteDefaultButton("CANCEL", null))
                {
                    // Inner stopped classification.
                    closingEvent.Cancel = true;
                    return;
                }

                ClassificationViewModel.StopArchiving.Cancel();
                closingEvent.Cancel = true;
                return;
            }

            // When there are changes and the user does not confirm abandoning them, closing is
            // refused.
            if (IsDirty && !QueryUserToAbortChanges())
            {
                closingEvent.Cancel = true;
                return;
            }

            // With nothing to abandon or abandonment confirmed, the inner CANCEL handling may
            // still stop the close.
            if (ClassificationViewModel.ClickExecuteDefaultButton("CANCEL", null))
            {
                // Inner stopped classification.
                closingEvent.Cancel = true;
                return;
            }

            // Checked again after the user query and the default button, so processing that is
            // visible by now is stopped instead of being closed under it.
            if (IsProcessingVisible)
            {
                ClassificationViewModel.StopArchiving.Cancel();
                closingEvent.Cancel = true;
            }
        }

        /// <summary>
        /// Builds a name and message for the yes/no question and returns true only when the user
        /// answers yes, which means the changes are abandoned.
        /// </summary>
        private bool QueryUserToAbortChanges()
        {
            string docName = "unknown";
            bool isNewDoc = false;
            bool isDocument = true;
            ClassificationViewModel viewModel = ClassificationViewModel;

            if (viewModel?.ClassificationDocumentVisible == true)
            {
                ClassificationDefaultDocumentViewModel document = viewModel.ClassificationDocumentViewModel;
                string fileName = document?._hierarchyDocument.WebDavName;
                // A visible WebDavName field takes priority over the stored hierarchy name, so an
                // edited name shows in the question.
                OneClassificationVisual elementFields = document.ClassificationElements.FirstOrDefault(a => a.Field == DocumentField.WebDavName);
                string docNameSearch = elementFields == null ? fileName : elementFields.ValueText;
                // A null Id marks a document that has not been saved yet.
                isNewDoc = document?._hierarchyDocument.Id == null;

                docName = docNameSearch ?? "<document with unknown WebDavName>";
            }
            else if (viewModel?.ClassificationElementVisible == true)
            {
                // For a folder the modified element is built as for a Create operation, and an Id
                // of 0 marks it as new.
                HierarchyElement element = viewModel.ClassificationElementViewModel?.GetModifiedHierarchyElement(viewModel.pluginsUsed, ItemOperation.Create, Window);
                string fileName = element?.WebDavName;
                isNewDoc = element?.Id == 0;

                docName = fileName ?? "<folder with unknown WebDavName>";
                isDocument = false;
            }

            // As a side effect, the window title becomes the name shown in the question.
            Window.Title = docName ?? "<unknown WebDavName>";

            string message;
            // A new document, a new folder and an existing item each get their own localized
            // message with the name filled in.
            if (isNewDoc)
            {
                if (isDocument)
                {
                    message = string.Format(Localization.Classification_AbortChanges_NewDocument, docName);
                }
                else
                {
                    message = string.Format(Localization.Classification_AbortChanges_NewElement, docName);
                }
            }
            else
            {
                message = string.Format(Localization.Classification_AbortChanges, docName);
            }

            if (CommonService.MessageBoxHelper.QueryYesNoUI(Window, message))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Hides OK and blocks Cancel and closing; RaiseCanExecuteChanged makes the Cancel button
        /// pick up the new CanCancel at once.
        /// </summary>
        public void DisableCommands()
        {
            IsOkCommandVisible = false;
            CanCancel = false;
            CancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Reverses DisableCommands; the two are expected to be called in pairs around a blocking
        /// operation.
        /// </summary>
        public void EnableCommands()
        {
            IsOkCommandVisible = true;
            CanCancel = true;
            CancelCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Maps a tab name to the commands shown while that tab is active.
        /// </summary>
        public Dictionary<string, List<IPropertyTabCommand>> CustomTabCommandsMap { get; private set; }

        /// <summary>
        /// Copies the mapped list into a new collection, so the setter raises a change and edits to
        /// the shown collection do not reach the map; an unknown tab name gives an empty collection
        /// and returns false.
        /// </summary>
        public bool SwitchCustomTabCommands(string tabName)
        {
            if (CustomTabCommandsMap.TryGetValue(tabName, out List<IPropertyTabCommand> commands))
            {
                CustomTabCommands = new ObservableCollection<IPropertyTabCommand>(commands);
                return true;
            }

            CustomTabCommands = new ObservableCollection<IPropertyTabCommand>();
            return false;
        }
    }
}
