/*
 * Lets a user pick one relative-date value for a search field from a combo box and turns that
 * choice into search parameters. The combo lists every RelativeDate enum value, and choosing an
 * item writes RelativeDateValue. That setter keeps the combo selection in step and, on a real
 * change, triggers a delayed rebuild of Value. The rebuild yields an empty list for the default
 * enum value and otherwise one Must-occurrence SearchParam. When the field is required, validation
 * treats the default value as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using cyroRel;
using cyroRel.Resources;
using Infragistics;
using cyroRel.Forms.Controls.MicroControls;
using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.ComboBox;
using cyroRel.Forms.Controls.List;
using cyroRel.Forms.Controls.Search;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;
using RelativeDate = Nornenia.Unify.Common.Search.RelativeDate;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Forms.Controls.Display
{
    public class DisplayRelativeDateValueViewModel : ValidatingDisplayViewModelBase<List<SearchParam>>
    {
        private static readonly ILogger _log = Log.ForContext<DisplayRelativeDateValueViewModel>();

        private readonly SearchOperator _op;
        private readonly string _fieldName;
        private readonly string _fieldCommonName;
        /// <summary>
        /// Debounces rebuilding Value. It is created in the private constructor, so it exists
        /// before any setter can call Trigger.
        /// </summary>
        private readonly DelayedAction _setValue;
        private readonly SearchFormAttribute _sfAttribute;
        private readonly SearchFormFieldDisplayTypeEnum _displayType;

        /// <summary>
        /// Chains to the private constructor first, so Value and _setValue are ready. The initial
        /// value is written to the backing field directly, so construction queues no rebuild and
        /// Value stays an empty list until the value changes.
        /// </summary>
        public DisplayRelativeDateValueViewModel(SearchFormAttribute attribute,  RelativeDate value, SearchOperator op, string fieldName, string fieldCommonName, SearchFormFieldDisplayTypeEnum dsType) : this(attribute) {
            _sfAttribute = attribute;
            _fieldName = fieldName;
            _fieldCommonName = fieldCommonName;
            _op = op;
            _relativeDateValue = value;
            _displayType = dsType;
            this.RelativeDateVM = ComboBoxViewModel.FromIEnumerable(
                ListValidator,
                (RelativeDate[])Enum.GetValues(typeof(RelativeDate)),
                (RelativeDate relVal) => {
                    var item = new MicroItem(Localizations.ValueFromRelativeDate(relVal), null);
                    // The default enum value gets a blank label and is kept as the item the setter
                    // selects when a value matches no item.
                    if(relVal == default(RelativeDate)){
                        item.Name = "";
                        _nullItem = item;
                    }
                    item.Value = relVal;
                    return item;
                },
                ListViewModelMode.AutoSelectFirst,
                value
            );

            // Routes the user's selection back through the RelativeDateValue setter, which is
            // where the debounced rebuild is queued.
            this.RelativeDateVM.OnPropertyChanged(() => this.RelativeDateVM.SelectedDDItem, (dditem) => {
                    MicroItem item = dditem as MicroItem;
                    if(item != null){
                        var val = (RelativeDate)item.Value;
                        RelativeDateValue = val;
                    }
                }
            );
        }

        private DisplayRelativeDateValueViewModel(SearchFormAttribute attribute) : base(attribute) {
            Value = new List<SearchParam>();
            // The closure reads the fields when the action runs, so Value reflects the latest
            // selection rather than the one current at trigger time.
            _setValue = new DelayedAction(() => {
                Value = extractAttributes();
            }, 250);
        }

        public ComboBoxViewModel RelativeDateVM {
            get;
            set;
        }
        private MicroItem _nullItem;

        private RelativeDate _relativeDateValue;
        public RelativeDate RelativeDateValue {
            get {
                return _relativeDateValue;
            }
            set {
                var oldRelativeDateValue = _relativeDateValue;
                SetProperty(ref _relativeDateValue, value);
                // If no item holds the value, the blank default item is selected instead.
                MicroItem item = RelativeDateVM.DDItems.FirstOrDefault( x => (RelativeDate)x.Value == _relativeDateValue);
                if(item != null){
                    RelativeDateVM.SelectedDDItem = item;
                }
                else{
                    RelativeDateVM.SelectedDDItem = _nullItem; // if not found set to null item
                }
                // Comparing with the saved old value means re-selecting the same item, as happens
                // when the combo callback calls this setter, queues no extra rebuild.
                if(_relativeDateValue != oldRelativeDateValue) {
                    _log.Debug("invoking update delay RelativeDateValue={RelativeDateValue} _fieldName={FieldName} _op={Op}", RelativeDateValue, _fieldName, _op);
                    _setValue.Trigger();
                }
            }
        }

        private List<SearchParam> extractAttributes() {
            // The default value means no choice was made, so it adds no search clause.
            if(_relativeDateValue == default(RelativeDate)){
                return new List<SearchParam>();
            }
            return new List<SearchParam> {
                new SearchParam {
                    // The common name, not _fieldName, identifies the field in the search.
                    // NodeType goes through int? so a missing attribute or a null NodeType falls
                    // back to TERM.
                    CommonName = _fieldCommonName,
                    Values = _relativeDateValue,
                    ValType = ValueType.RelativeDate,
                    Occurance = SearchOccurance.Must,
                    Operator = _op,
                    BoostLeafNode = _sfAttribute?.BoostLeafNode,
                    NodeType = (SearchNodeType?)(int?)_sfAttribute?.NodeType ?? SearchNodeType.TERM

                }
            };
        }

        /// <summary>
        /// Prefill data is ignored, and processed is always null.
        /// </summary>
        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed) {
            processed = null;
        }

        /// <summary>
        /// Runs only when the attribute marks the field as required. The message names _fieldName
        /// when it is set, otherwise _fieldCommonName, and uses the generic wording when both are
        /// null.
        /// </summary>
        private string ListValidator(ComboBoxViewModel owner, string columnName) {
            if(_sfAttribute?.RequiredField != true){
                return null;
            }
            if(RelativeDateValue == default(RelativeDate)){
                if(_fieldName == null && _fieldCommonName == null){
                    return Localization.SearchForm_ValidateNotEmpty;
                }
                else{
                    return string.Format(Localization.SearchForm_ValidateNotEmptyFormat, _fieldName ?? _fieldCommonName);
                }
            }
            return null;
        }

        protected override string ValidateInputIfRequiredField(string columnName) {
            // Same emptiness rule as ListValidator, but it returns the base class's message.
            if(RelativeDateValue == default(RelativeDate)){ // 0 == not initialized
                return ValidateNotEmptyMessage;
            }
            else {
                return null;
            }
        }

    }
}
