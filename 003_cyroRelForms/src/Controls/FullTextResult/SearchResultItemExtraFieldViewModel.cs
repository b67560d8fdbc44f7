/*
 * Copies one search result extra field into a bindable view model, works out its display text up
 * front and decides whether it is shown.
 */
namespace cyroRel.Forms.Controls.FullTextResult {
    using cyroRel.Forms.ViewModel;
    using Nornenia.Unify.Common;

    public class SearchResultItemExtraFieldViewModel : ViewModelBase {
        public string Caption {
            get;
            set;
        }
        public ElementField? ElementField {
            get;
            set;
        }
        public DocumentField? DocumentField {
            get;
            set;
        }
        public object Value {
            get;
            set;
        }
        /// <summary>
        /// Returns an empty string instead of null, so bindings always get text.
        /// </summary>
        public string ValueString {
            get {
                if (Value != null) {
                    return Value.ToString();
                }
                return "";
            }
        }
        public string FormattedValue {
            get;
            set;
        }
        public CustomFormats Format {
            get;
            set;
        }
        public bool Visible {
            get;
            set;
        }
        /// <summary>
        /// SubfileIDREC element fields and ThacID document fields are hidden whatever Visible says,
        /// as are values whose text is null or empty; a Value of 0, for example, gives "0" and
        /// follows Visible.
        /// </summary>
        public bool IsVisible {
            get {
                if (ElementField.HasValue) {
                    if (ElementField.Value == Nornenia.Unify.Common.ElementField.SubfileIDREC) {
                        return false;
                    }
                }

                if (DocumentField.HasValue) {
                    if (DocumentField.Value == Nornenia.Unify.Common.DocumentField.ThacID) {
                        return false;
                    }
                }

                if (Value == null || string.IsNullOrEmpty(Value.ToString()))
                    return false;
                return Visible;
            }
        }
        public int Order {
            get;
            set;
        }

        /// <summary>
        /// The constructor copies sResField's values, so later reassignments of the source's
        /// properties do not reach this view model.
        /// </summary>
        public SearchResultItemExtraFieldViewModel(SearchResultItemExtraField sResField) {
            Caption = sResField.Caption;
            ElementField = sResField.ElementField;
            DocumentField = sResField.DocumentField;
            Value = sResField.Value;
            Format = sResField.Format;
            Visible = sResField.Visible;
            Order = sResField.Order;
            if (DocumentField.HasValue) {
                // A FileSize document field is formatted with the FileSize format, not its own Format.
                if (DocumentField.Value == Nornenia.Unify.Common.DocumentField.FileSize) {
                    FormattedValue = CustomFormats.System_Number_FileSize.FormattedValue(Value);
                    return;
                }
            }
            // All other fields use their own Format; FormattedValue is fixed here and does not
            // follow later changes to Value or Format.
            FormattedValue = Format.FormattedValue(Value);
        }

        /// <summary>
        /// The attribute is obsolete with error set, so any code that calls this constructor fails
        /// to compile; it leaves every property at its default.
        /// </summary>
        [System.Obsolete("Design data ctor", true)]
        public SearchResultItemExtraFieldViewModel () { }
    }
}
