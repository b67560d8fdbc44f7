/*
 * Runs a WPF dialog where the user picks a document template, sees the target document name
 * computed for it, may edit it, and then confirms creation or cancels. The window is its own
 * DataContext, so bindings read Templates, TargetDocumentName and the command properties straight
 * from it. The selection lives in the list control lst rather than in a field. Each selection
 * change recomputes the name through the parent command and re-raises change notices for the Edit
 * and Create commands. Editing opens a separate edit window, then prunes or reloads Templates
 * according to the change flags it returns, and callers read the outcome from DialogResult.
 */
#nullable enable

using cyroRel.API;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using AsyncHelpers = cyroRel.Utils.AsyncHelpers;
using System.Windows;
using System.Windows.Controls;
using Serilog;

namespace cyroRel.Plugins.WPF.CommandAction.DocTemplates
{
    public partial class TemplatesSelectionWindow : Window, INotifyPropertyChanged
    {
        /*****************************************************************************************************/
        #region Static Fields
        private static readonly ILogger _log = Log.ForContext<TemplatesSelectionWindow>();
        #endregion Static Fields

        /*****************************************************************************************************/
        #region Instance Fields
        private readonly DocumentCreateFromTemplateCommandAction _parentCommand;
        private readonly IHierarchyProvider _hierarchyProvider;
        private readonly string _targetElementItemUri;
        /// <summary>
        /// Has no initial value, so Templates must be assigned before the Edit command runs,
        /// because that path enumerates it.
        /// </summary>
        private DocTemplate[] _templates;
        private string? _targetDocumentName = string.Empty;
        #endregion Instance Fields        

        public TemplatesSelectionWindow(DocumentCreateFromTemplateCommandAction parentCommand, IHierarchyProvider hierarchyProvider, string targetElementItemUri)
        {
            _parentCommand = parentCommand ?? throw new ArgumentNullException(nameof(parentCommand));
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _targetElementItemUri = targetElementItemUri;
            // Set before InitializeComponent so bindings resolve against this window as soon as
            // the XAML loads.
            DataContext = this;
            this.InitializeComponent();
        }

        #region Properties

        /// <summary>
        /// Each read builds a new DelegateCommand, so raising PropertyChanged for these names makes
        /// bindings fetch a fresh instance, and its CanExecute is evaluated again.
        /// </summary>
        public DelegateCommand Button_Edit => new DelegateCommand(buttonEditExecute, buttonEditCanExecute);
        public DelegateCommand Button_Create => new DelegateCommand(buttonCreateExecute, buttonCreateCanExecute);
        public DelegateCommand Button_Cancel => new DelegateCommand(buttonCancelExecute);

        private bool buttonEditCanExecute() => SelectedTemplate != null;
        private async void buttonEditExecute()
        {
            // Edits a clone, so the instance shown in the list is not changed until the list is
            // replaced below.
            DocTemplate? selectedTemplate = this.SelectedTemplate?.Clone();
            if (selectedTemplate != null)
            {
                DocTemplateChanges changes = await TemplateEditWindow.Show(this, selectedTemplate, _hierarchyProvider, _targetElementItemUri);
                if (changes.HasFlag(DocTemplateChanges.DocTemplateDeleted))
                {
                    //remove it from available templates immediately because it can take time to actually refresh
                    DispatcherHelper.InvokeUi(() =>
                    {
                        // Filters by Id. For example, with templates A, B and C, deleting B leaves
                        // A and C and selects A.
                        Templates = Templates.Where(a => a.Id != selectedTemplate.Id).ToArray();
                        SelectedTemplate = Templates.FirstOrDefault();
                    });
                }
                if (changes.HasFlag(DocTemplateChanges.DocTemplateChanged))
                {
                    // Reloads only the IDs still listed, so a template just removed above is not
                    // requested again.
                    DocTemplateFilter filter = new DocTemplateFilter
                    {
                        IDs = Templates.Select(a => a.Id).ToList()
                    };
                    // Blocks until the find finishes. A failed result or a null list leaves the
                    // current templates and selection unchanged.
                    var findResult = AsyncHelpers.RunSync(() => _hierarchyProvider.DocTemplate_FindAsync(filter));
                    if (findResult.IsSuccess && findResult.Result != null)
                    {
                        Templates = findResult.Result.ToArray();
                        // Restores the selection to the edited template by Id and falls back to
                        // the first template if it is no longer returned.
                        SelectedTemplate = Templates.FirstOrDefault(a => a.Id == selectedTemplate.Id) ?? Templates.FirstOrDefault();
                    }
                }
            }
        }

        private bool buttonCreateCanExecute() => SelectedTemplate != null;
        private void buttonCreateExecute()
        {
            DialogResult = true;
            Close();
        }

        private void buttonCancelExecute()
        {
            DialogResult = false;
            Close();
        }


        public DocTemplate[] Templates
        {
            get { return _templates; }
            set
            {
                _templates = value;
                RaisePropertyChanged();
            }
        }

        public DocTemplate? SelectedTemplate
        {
            // Returns null when nothing is selected or when the selected item is not a
            // DocTemplate.
            get { return lst.SelectedItem as DocTemplate; }
            private set { lst.SelectedItem = value; }
        }

        public string? TargetDocumentName
        {
            get { return _targetDocumentName; }
            set
            {
                _targetDocumentName = value;
                RaisePropertyChanged();
            }
        }

        #endregion Properties

        public event PropertyChangedEventHandler? PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName] string? propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Leaves the field unchanged, raises no notice and returns false when the new value equals
        /// the current one under the default comparer.
        /// </summary>
        protected bool SetProperty<T>(ref T backingField, T value, [CallerMemberName] string? propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingField, value))
            {
                return false;
            }
        
            backingField = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (lst.SelectedItem != null)
            {
                try
                {
                    TargetDocumentName = AsyncHelpers.RunSync(() => _parentCommand.CalculateTargetDocumentName(SelectedTemplate));
                }
                catch (AggregateException ex)
                {
                    // Logs the single inner exception directly so the real error is recorded. An
                    // aggregate with several inner exceptions is logged whole.
                    _log.Error(ex.InnerExceptions.Count == 1 ? ex.InnerException : ex, "Error calculating document name.");
                    CommonService.MessageBoxHelper.ShowFailure(this, "Error calculating document name. See logs for details.");

                }
                catch(Exception ex)
                {
                    _log.Error(ex, "Error calculating document name.");
                    CommonService.MessageBoxHelper.ShowFailure(this, "Error calculating document name. See logs for details.");
                }
            }
            // Raised even when the selection is cleared, so Edit and Create are disabled again.
            RaisePropertyChanged(nameof(Button_Edit));
            RaisePropertyChanged(nameof(Button_Create));
        }
    }
}
