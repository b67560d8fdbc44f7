/*
 * A WPF dialog that lets the user pick a document template for a target element, preview the
 * document name it would produce, optionally edit the template, and then confirm or cancel. The
 * window is its own DataContext. Templates and TargetDocumentName raise PropertyChanged for the
 * bindings, while SelectedTemplate reads and writes the list control lst directly. Choosing an
 * item asks the parent command for the target name and re-raises the button command properties.
 * The caller learns the outcome from DialogResult, which is true after Create and false after
 * Cancel.
 */
using cyroRel.API;
using cyroRel.Common.DocTemplates;
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.CommonServices;
using cyroRel.Utils;
using log4net;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Plugins.CommandAction.DocTemplates
{
    public partial class TemplatesSelectionWindow : Window, INotifyPropertyChanged
    {
        #region Private fields

        static readonly ILog _log = LogManager.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        readonly DocumentCreateFromTemplateCommandAction _parentCommand;
        readonly IHierarchyProvider _hierarchyProvider;
        readonly string _targetElementItemUri;

        string _targetDocumentName = string.Empty;
        DocTemplate[] _templates;

        #endregion Private fields

        #region Commands

        /// <summary>
        /// Each getter builds a new DelegateCommand. Raising PropertyChanged for these names makes
        /// bindings fetch a fresh command, so CanExecute is checked again against the current
        /// selection.
        /// </summary>
        public DelegateCommand Button_Edit { get { return new DelegateCommand(buttonEditExecute, buttonEditCanExecute); } }
        public DelegateCommand Button_Create { get { return new DelegateCommand(buttonCreateExecute, buttonCreateCanExecute); } }
        public DelegateCommand Button_Cancel { get { return new DelegateCommand(buttonCancelExecute); } }

        private bool buttonEditCanExecute()
        {
            return SelectedTemplate != null;
        }
        private async void buttonEditExecute()
        {
            // The edit dialog receives a clone, so the instance shown in the list stays unchanged
            // unless the list is replaced below.
            var template = SelectedTemplate?.Clone();

            if (template != null)
            {
                var changes = await TemplateEditWindow.Show(this, template, _hierarchyProvider, _targetElementItemUri);

                // After an add or delete, the edited template's Id is removed from the list and
                // the first remaining item is selected, or null if the list is now empty.
                if (changes.HasFlag(DocTemplateChanges.AddOrDelete))
                {
                    DispatcherHelper.InvokeUi(() =>
                    {
                        Templates = Templates.Where(a => a.Id != template.Id).ToArray();
                        SelectedTemplate = Templates.FirstOrDefault();
                    });
                }

                // Both flags can be set at once; in that case this reload queries only the Ids
                // left after the filtering above.
                if (changes.HasFlag(DocTemplateChanges.Update))
                {
                    var filter = new DocTemplateFilter
                    {
                        IDs = Templates.Select(a => a.Id).ToArray()
                    };

                    var resultS = AsyncHelpers.RunSync(() => _hierarchyProvider.DocTemplate_FindAsync(filter));
                    // If the query fails or returns null, the current list and selection are kept.
                    if (resultS.OperationResult == HierarchyProviderOperationResult.Ok && resultS.Result != null)
                    {
                        Templates = resultS.Result.ToArray();
                        // The edited template is selected again by Id, falling back to the first
                        // item if it is no longer present.
                        SelectedTemplate = Templates.FirstOrDefault(a => a.Id == template.Id) ?? Templates.FirstOrDefault();
                    }
                }
            }
        }

        private bool buttonCreateCanExecute()
        {
            return SelectedTemplate != null;
        }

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

        #endregion

        #region Public properties

        public DocTemplate[] Templates { get { return _templates; } set { _templates = value; RaisePropertyChanged(); } }

        /// <summary>
        /// There is no backing field, so setting this changes lst's selection and therefore fires
        /// lst_SelectionChanged.
        /// </summary>
        public DocTemplate SelectedTemplate { get { return lst.SelectedItem as DocTemplate; } private set { lst.SelectedItem = value; } }

        public string TargetDocumentName { get { return _targetDocumentName; } set { _targetDocumentName = value; RaisePropertyChanged(); } }

        #endregion

        #region Constructors

        public TemplatesSelectionWindow(DocumentCreateFromTemplateCommandAction parentCommand, IHierarchyProvider hierarchyProvider,
            string targetElementItemUri)
        {
            _parentCommand = parentCommand ?? throw new ArgumentNullException(nameof(parentCommand));
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _targetElementItemUri = targetElementItemUri;
            // Setting DataContext before InitializeComponent lets the XAML bindings resolve
            // against this window as soon as they are created.
            DataContext = this;

            InitializeComponent();
        }

        #endregion

        #region Private methods

        private void lst_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // When the selection is cleared, TargetDocumentName keeps its previous value and only
            // the command notifications run.
            if (lst.SelectedItem != null)
            {
                try
                {
                    // RunSync blocks the UI thread until the parent command has computed the name
                    // for the selected template.
                    TargetDocumentName = AsyncHelpers.RunSync(() => _parentCommand.CalculateTargetDocumentName(SelectedTemplate));
                }
                catch (AggregateException ex)
                {
                    // If the aggregate wraps exactly one exception, that inner exception is
                    // logged; otherwise the whole aggregate is logged.
                    _log.Error("Error calculating document name.", ex.InnerExceptions.Count == 1 ? ex.InnerException : ex);
                    CommonService.MessageBoxHelper.ShowFailure(this, "Error calculating document name. See logs for details.");
                }
                catch (Exception ex)
                {
                    _log.Error("Error calculating document name.", ex);
                    CommonService.MessageBoxHelper.ShowFailure(this, "Error calculating document name. See logs for details.");
                }
            }

            RaisePropertyChanged(nameof(Button_Edit));
            RaisePropertyChanged(nameof(Button_Create));
        }

        #endregion

        #region INotifyPropertyChanged

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected void RaisePropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Compares the values with the default equality comparer; if they are equal, it returns
        /// false and raises nothing, otherwise it assigns the value, raises PropertyChanged and
        /// returns true.
        /// </summary>
        protected bool SetProperty<T>(ref T backingField, T value, [CallerMemberName]string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(backingField, value))
                return false;
            backingField = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        #endregion INotifyPropertyChanged
    }
}
