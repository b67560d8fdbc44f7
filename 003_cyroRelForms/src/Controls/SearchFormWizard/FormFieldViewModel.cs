using System.Diagnostics;
using Prism.Commands;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using cyroRel.Forms.ViewModel;

namespace cyroRel.Forms.Controls.SearchFormWizard
{
using Resources = cyroRel.Resources;
    [DebuggerDisplay("FormFieldViewModel({" + nameof(FieldDisplayText) + "})")]
    public class FormFieldViewModel : ViewModelBase
    {
        private FormFieldViewModel() => ShowDebugInfo = new DelegateCommand<object>(ShowDebugInfo_Execute);

        public FormFieldViewModel Clone() => new(this);

        private FormFieldViewModel(FormFieldViewModel template) : this()
        {
            FieldName = template?.FieldName;
            FieldCommonName = template?.FieldCommonName;
            ElementFormatFiltered = template?.ElementFormatFiltered ?? false;
            FieldDescriptions = template?.FieldDescriptions?.Select(a => a.Clone()).ToList();
            FieldDisplayText = template?.FieldDisplayText;
        }
        public FormFieldViewModel(Nornenia.Unify.Common.FormField field) : this()
        {
            FieldName = field.FieldName;
            FieldCommonName = field.FieldCommonName;
            ElementFormatFiltered = false;
            FieldDescriptions = new List<ElementFormatFieldDescriptionViewModel>();
            if (field.FieldDescriptions != null)
            {
                foreach (var desc in field.FieldDescriptions)
                {
                    FieldDescriptions.Add(new ElementFormatFieldDescriptionViewModel(desc));
                }
            }

            if (field.FieldDescriptions != null && field.FieldDescriptions.Count(f => f.LocalizationID > 0) > 1)
            {
                // If the Dictionary field has more then one Display Name it should be visible in the FieldDisplayText.
                FieldDisplayText = FieldCommonName + " <" + Resources.Localization.SearchFormWizard_FieldSelection_multipleDisplaynames + ">";
            }
            else
            {
                // Default case
                FieldDisplayText = FieldCommonName + " (" + FieldName + ")";
            }
        }

        public string FieldName { get; set; }

        public string FieldCommonName { get; set; }

        public string FieldDisplayText { get; set; }

        public bool ElementFormatFiltered { get; set; }

        public List<ElementFormatFieldDescriptionViewModel>? FieldDescriptions { get; set; }

        /// <summary>
        /// Retrieves the LocalizationIDs from the individual ElementFormatFieldDescriptions
        /// </summary>
        public IEnumerable<int> LocalizationIDs => FieldDescriptions?.Select(a => a.LocalizationID) ?? new int[] { };

        /// <summary>
        /// Retrieves, if the debug mode of cyrorel is activated.
        /// </summary>
        public bool IsDebug
        {
#if DEBUG
            get => true;
#else
            get => false;
#endif
        }

        /// <summary>
        /// Command that opens a dialog with the advanced search form item details.
        /// </summary>
        public ICommand ShowDebugInfo { get; }

        private void ShowDebugInfo_Execute(object obj)
        {
            if (obj is FormFieldViewModel item)
            {
                var wnd = new SearchFormItemDetailWindow() { DataContext = item };
                wnd.Show();
            }
        }

        internal void SetElementFormatFilterProperty(List<int> elementFormatIdFilter)
        {
            // we will filter by the FormFieldsFilterViewModel.ElementFormatFilter attribute
            if (!FieldDescriptions.Any(x => elementFormatIdFilter.Contains(x.ElementFormatID)))
            {
                ElementFormatFiltered = true;
            }
            else
            {
                ElementFormatFiltered = false;
            }
        }
    }
}
