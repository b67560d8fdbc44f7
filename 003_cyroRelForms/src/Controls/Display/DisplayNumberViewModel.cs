/*
 * DisplayNumberValueViewModel holds one entered decimal and, through a DelayedAction created with
 * 250, rebuilds its Value as either an empty list or a single Must SearchParam carrying that
 * number. DisplayNumberViewModel is a horizontal composite of an operator label, that number input
 * and a clear button. It subscribes to the inner model's value changes and copies each new list
 * into its own Value, which also switches the clear button's visibility. Prefill enters through
 * the outer model, which sets the inner NValue; that change triggers the delayed rebuild in turn.
 */
namespace cyroRel.Forms.Controls.Display
{
    using cyroRel.Common.WPF;
    using Nornenia.Unify.Common;
    using Nornenia.Unify.Common.Search;
    using Prism.Mvvm;
    using Serilog;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Linq.Expressions;
    using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;
    using ValueType = Nornenia.Unify.Common.Search.ValueType;

    /// <summary>
    /// Number input used by <see cref="DisplayNumberViewModel"/>.
    /// </summary>
    public class DisplayNumberValueViewModel : ValidatingDisplayViewModelBase<List<SearchParam>>
    {
        private static readonly ILogger _log = Log.ForContext<DisplayNumberValueViewModel>();
        /// <summary>
        /// Null means no number is entered; ExtractAttributes turns that into an empty list.
        /// </summary>
        private decimal? _nValue;

        public SearchFormAttribute SfAttribute { get; }
        public string FieldName { get; }
        public string FieldCommonName { get; }
        public SearchOperator Op { get; }
        public ValueType FieldValueType { get; }

        /// <summary>
        /// Runs ExtractAttributes and assigns the result to Value, so Value lags behind NValue
        /// until the delayed action fires.
        /// </summary>
        private DelayedAction SetValue { get; }
        private SearchFormFieldDisplayTypeEnum DisplayType { get; }

        /// <summary>
        /// No field type is passed, so the value type comes only from what FindValType derives from
        /// the attribute.
        /// </summary>
        internal static DisplayNumberValueViewModel Create(SearchFormAttribute attribute, SearchOperator op, string fieldName, string fieldCommonName, SearchFormFieldDisplayTypeEnum dsType) =>
            new DisplayNumberValueViewModel(attribute, null, op, fieldName, fieldCommonName, null, dsType);

        /// <summary>
        /// With no attribute, SfAttribute stays null, so built params get a null BoostLeafNode and
        /// SearchNodeType.None.
        /// </summary>
        internal static DisplayNumberValueViewModel CreateWithType(SearchOperator op, string fieldName, string fieldCommonName, SearchFormFieldTypeEnum? fieldType, SearchFormFieldDisplayTypeEnum dsType) =>
            new DisplayNumberValueViewModel(null, null, op, fieldName, fieldCommonName, fieldType, dsType);

        internal static DisplayNumberValueViewModel CreateWithAttribute(SearchFormAttribute attribute, SearchOperator op, string fieldName, string fieldCommonName, SearchFormFieldDisplayTypeEnum dsType) =>
            new DisplayNumberValueViewModel(attribute, null, op, fieldName, fieldCommonName, null, dsType);

        /// <summary>
        /// Chains to the public constructor first, so Value and SetValue exist before the field
        /// metadata is stored; each factory passes null for the initial value.
        /// </summary>
        private DisplayNumberValueViewModel(SearchFormAttribute attribute, decimal? value, SearchOperator op, string fieldName, string fieldCommonName, SearchFormFieldTypeEnum? fieldType, SearchFormFieldDisplayTypeEnum dsType)
            : this(attribute)
        {
            SfAttribute = attribute;
            FieldName = fieldName;
            FieldCommonName = fieldCommonName;
            Op = op;
            DisplayType = dsType;
            FieldValueType = MyFindValType(SfAttribute, fieldType);
            _nValue = value;
        }

        public DisplayNumberValueViewModel(SearchFormAttribute attribute)
            : base(attribute)
        {
            Value = new List<SearchParam>();

            SetValue = new DelayedAction(() => Value = ExtractAttributes(), 250);
        }

        private ValueType MyFindValType(SearchFormAttribute attribute, SearchFormFieldTypeEnum? fieldType)
        {
            // Used when FindValType yields null, for example with a null attribute and a null
            // field type.
            ValueType valType = ValueType.String;
            return FindValType(attribute, fieldType) ?? valType;
        }

        /// <summary>
        /// The entered number.
        /// </summary>
        public decimal? NValue
        {
            get
            {
                return _nValue;
            }
            set
            {
                var oldNVal = _nValue;
                // SetProperty's result is ignored; comparing against the saved old value decides
                // the trigger instead. Setting 5 over null triggers, while setting 5 over 5 does
                // not.
                SetProperty(ref _nValue, value);
                if (_nValue != oldNVal)
                {
                    _log.Debug("invoking update delay NValue={NValue} FieldName={FieldName} Op={Op}", NValue, FieldName, Op);
                    SetValue.Trigger();
                }
            }
        }

        /// <summary>
        /// Builds a <see cref="List{SearchParam}"/> to use with the Search Api from the entered number, if no number
        /// is entered then emits an empty list.
        /// </summary>
        /// <returns>List&lt;SearchParam&gt;</returns>
        private List<SearchParam> ExtractAttributes()
        {
            // A cleared number yields an empty list, which the outer model uses to collapse the
            // clear button.
            if (!_nValue.HasValue)
            {
                return new List<SearchParam>();
            }

            var sps = new List<SearchParam>
            {
                new SearchParam
                {
                    // Values holds the boxed decimal itself, not a list. NodeType is mapped
                    // through int and falls back to SearchNodeType.None when there is no
                    // attribute.
                    CommonName =FieldCommonName,
                    Values = _nValue.Value,
                    ValType = FieldValueType,
                    Occurance = SearchOccurance.Must,
                    Operator = Op,
                    BoostLeafNode = SfAttribute?.BoostLeafNode,
                    NodeType = (SearchNodeType)((int?)SfAttribute?.NodeType ?? (int)SearchNodeType.None)
                }
            };
            return sps;
        }

        /// <summary>
        /// Prefill is not applied here, the processed value is always null.
        /// </summary>
        /// <param name="prefill"></param>
        /// <param name="processed"></param>
        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            // Prefill for this field is handled by the owning DisplayNumberViewModel, which sets
            // NValue directly.
            processed = null;
        }

        #region Overrides of ValidatingDisplayViewModelBase
        /// <summary>
        /// Validates only if its required and no value exists
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        protected override string ValidateInputIfRequiredField(string columnName)
        {
            // Returns the message whenever no number is present; the base class decides when this
            // check runs.
            if (!NValue.HasValue)
            {
                return ValidateNotEmptyMessage;
            }
            return null;
        }
        #endregion
    }

    /// <summary>
    /// Composite shown horizontally (base called with true), exposing the inner number model's
    /// search params as its own Value.
    /// </summary>
    public class DisplayNumberViewModel : DisplayMultipleFieldViewModelSA
    {
        private static readonly ILogger _log = Log.ForContext<DisplayNumberViewModel>();

        /// <summary>
        /// The inner model owns all field metadata; the properties below only read through to it.
        /// </summary>
        private DisplayNumberValueViewModel NVM { get; }
        private SearchFormAttribute SfAttribute => NVM.SfAttribute;
        private string FieldName => NVM.FieldName;
        private string FieldCommonName => NVM.FieldCommonName;
        private SearchOperator Op => NVM.Op;
        private ValueType FieldValueType => NVM.FieldValueType;

        public static DisplayNumberViewModel CreateForAttribute(SearchFormAttribute attribute, string fieldName, string fieldCommonName,
            SearchOperator op, SearchFormFieldDisplayTypeEnum dsType) =>
            new DisplayNumberViewModel(attribute, fieldName, fieldCommonName, null, op, dsType);

        public static DisplayNumberViewModel CreateForField(string fieldName, string fieldCommonName,
            SearchFormFieldTypeEnum fieldType, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType) =>
            new DisplayNumberViewModel(null, fieldName, fieldCommonName, fieldType, op, dsType);

        private DisplayNumberViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchFormFieldTypeEnum? fieldType, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType) :
            base(true, attribute)
        {
            // Without an attribute, the field type decides the value type; with one, the attribute
            // does.
            NVM = attribute == null ? DisplayNumberValueViewModel.CreateWithType(op, fieldName, fieldCommonName, fieldType, dsType)
                : DisplayNumberValueViewModel.CreateWithAttribute(attribute, op, fieldName, fieldCommonName, dsType);
            // Reads Op through NVM, so this line must stay after NVM is assigned.
            ViewModelInstanceName = "DisplayNumberViewModel" + Op;

            // Clearing sets NValue to null, which triggers the delayed rebuild to an empty list.
            ClearButtonViewModel clearVM = new ClearButtonViewModel(() => NVM.NValue = null, null);
            // Added first, so Add marks this label with IsFirst.
            Add(new LabelViewModel(Localizations.LabelForSearchOperator(op, FieldValueType)));
            Add(NVM);
            ClearButtonVM = clearVM;
            NVM.OnValueChanged(DtValueChanged);
            // The clear button is visible only while Value holds at least one param.
            OnValueChanged((newVal) => clearVM.ClearVisibility = newVal.Count > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed);

            OnCallbackAdded = () =>
            {
                // Copies the inner model's current list into Value when this hook runs.
                var values = NVM.Value;
                Value = values;
            };
        }

        private void DtValueChanged(List<SearchParam> newFromAttr)
        {
            _log.Information("DtValueChanged called");
            _log.Debug("newFromAttr={NewFromAttr}", newFromAttr);
            // ToList gives the outer Value its own list instance rather than sharing the inner
            // one.
            var valueReceived = newFromAttr.ToList();
            Value = valueReceived;
        }

        /// <summary>
        /// Sets the number from the first prefill value matching the field, following the
        /// operator precedence, and returns the matched parameters.
        /// </summary>
        /// <param name="prefill"></param>
        /// <param name="processed"></param>
        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            var matchingValues = new List<SearchParam>();
            if (prefill?.Any() == true)
            {
                // Only params with the same common name and value type are candidates. For
                // example, a param for another field, or one with the same name but a different
                // ValType, is ignored.
                var opSpecificPrefills = prefill.Where(x => x.CommonName == FieldCommonName && x.ValType == FieldValueType).ToList();
                // Operators are tried in the precedence order listed for this field's Op, so the
                // first operator that has a match wins.
                foreach (var op in DisplayViewModelBase._datePrefillOperatorPrecedenceMap[Op])
                {
                    var prefillMatch = opSpecificPrefills.FirstOrDefault(x => x.Operator == op);
                    if (prefillMatch != null)
                    {
                        // A list prefill uses its first element; an empty list makes ElementAt
                        // throw.
                        if (prefillMatch.Values is List<decimal> decimals)
                        {
                            NVM.NValue = decimals.ElementAt(0);
                        }
                        else
                        {
                            // An unboxing cast needs a boxed decimal exactly; a boxed int here
                            // throws InvalidCastException.
                            NVM.NValue = (decimal)prefillMatch.Values;
                        }

                        matchingValues.Add(prefillMatch);
                        // Stops at the highest-precedence match, so at most one param is reported
                        // as processed.
                        break;
                    }
                }
            }
            // Empty when the prefill is null or empty, or when no operator in the precedence list
            // matches.
            processed = matchingValues;
        }
    }
}
