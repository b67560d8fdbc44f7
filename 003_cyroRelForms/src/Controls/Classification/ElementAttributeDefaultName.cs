/*
 * Holds an element's editable name and validates it through IDataErrorInfo. The indexer's result
 * is returned to the view and also stored in the shared error collector. Setting Name marks the
 * owning view model dirty.
 */
using Nornenia.Unify.Common;
using cyroRel.Resources;
using System.ComponentModel;

namespace cyroRel.Forms.Controls.Classification
{
    public class ElementAttributeDefaultName : ElementAttribute, IDataErrorInfo
    {
        private readonly int _maxLength;
        private bool _isVisible;
        private string _name;

        public ElementAttributeDefaultName(ElementFieldViewSettings setting, string name, ClassificationDefaultElementViewModel viewModel, ErrorCollectorTracker tracker)
            : base(setting.MaxLength, !setting.ReadOnly, setting.Field, viewModel, tracker)
        {
            _name = name;
            CaptionName = setting.Caption;
            _isRequired = setting.IsRequired;
            _maxLength = setting.MaxLength;
        }

        public override ElementAttributeType ElementAttributeType => ElementAttributeType.DefaultName;

        public bool IsVisible { get => _isVisible; set => this.SetProperty(ref _isVisible, value); }

        public string Name
        {
            get => _name;
            // Marks the view model dirty and notifies on every assignment, even when the value has
            // not changed, because it skips SetProperty's equality check.
            set
            {
                _name = value;
                ViewModel.IsDirty = true;
                Notify(nameof(Name));
            }
        }

        public string CaptionName { get; private set; }

        /// <summary>
        /// Marked obsolete as an error, so any compiled reference to it fails; it returns null.
        /// </summary>
        [System.Obsolete("Not used in WPF!", true)]
        public string Error => null;

        public string this[string columnName]
        {
            get
            {
                string errorMessage = string.Empty;

                // Only Name is validated. Emptiness is checked first when the field is required;
                // then, for the WebDavName field only, invalid folder characters are checked
                // before length. Example: with a max length of 10, QuarterlyPlan (13 characters)
                // gives the too-long message quoting 10.
                if (columnName == "Name")
                {
                    if (IsRequired && string.IsNullOrWhiteSpace(Name))
                    {
                        errorMessage = Localization.ValidationError_FieldEmpty;
                    }
                    else if (Field == ElementField.WebDavName)
                    {
                        if (!PathHelper.IsValidFolderName(Name))
                        {
                            errorMessage = Localization.ValidationError_InvalidFileNameChars;
                        }
                        else if (Name.Length > _maxLength)
                        {
                            errorMessage = string.Format(Localization.ValidationError_FileNameToLong, _maxLength);
                        }
                    }
                }

                // Reported for every query, including an empty result.
                ErrorCollector.Update(columnName, errorMessage);
                return errorMessage;
            }
        }

        internal override string GetValueAsString()
        {
            return _name;
        }
    }
}
