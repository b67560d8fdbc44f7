/*
 * Combines two date-and-time pickers into one range search on a single field. The from end is
 * built with Greater and the to end with Less, and they sit between two localized labels. When
 * either end reports a new value, its handler reads the other end's current list. If both hold a
 * param, this control's Value becomes one Between param whose Values are the from and to DateTime,
 * in that order; otherwise Value becomes an empty list. Prefill works the other way, spreading
 * incoming params onto the two ends, and the clear button nulls both ends.
 */
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Forms.Controls.Display
{
    /// <summary>
    /// Display control for comparative search between two DateTime fields  
    /// </summary>
    public class DisplayFromToDateTimeViewModel : DisplayMultipleFieldViewModelSA
    {
        private readonly DisplayDateTimeValueViewModel _fromVM;
        private readonly DisplayDateTimeValueViewModel _toVM;
        private readonly string _fieldName;
        private readonly string _fieldCommonName;
        private readonly SearchFormAttribute _sfAttribute;

        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<DisplayFromToDateTimeViewModel>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="attribute"></param>
        /// <param name="fieldName"></param>
        /// <param name="fieldCommonName"></param>
        /// <param name="dsType"></param>
        public DisplayFromToDateTimeViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchFormFieldDisplayTypeEnum dsType) : base(true, attribute)
        {
            ViewModelInstanceName = "DisplayFromToDateTimeViewModel";
            _sfAttribute = attribute;
            _fieldName = fieldName;
            _fieldCommonName = fieldCommonName;

            // Both ends start with no value and carry their own one-sided operator; only the
            // combined Between param built by the handlers is written to this control's Value.
            _fromVM = new DisplayDateTimeValueViewModel(_sfAttribute, null, SearchOperator.Greater, fieldName, fieldCommonName, dsType);
            _toVM = new DisplayDateTimeValueViewModel(_sfAttribute, null, SearchOperator.Less, fieldName, fieldCommonName, dsType);

            Add(new LabelViewModel(Localization.SearchOperator_Between));
            Add(_fromVM);
            Add(new LabelViewModel(Localization.SearchOperator_Between_And));
            Add(_toVM);
            ClearButtonViewModel clearBtnVM = new(() =>
            {
                _toVM.DTValue = null;
                _fromVM.DTValue = null;
            }, null);
            ClearButtonVM = clearBtnVM;

            // Each end registers two callbacks: one rebuilds the combined range, and one shows the
            // clear button while that end's list is non-empty and collapses it when the list is
            // empty. Each end decides visibility from its own list alone, so the button reflects
            // whichever end reported last.
            _fromVM.OnValueChanged(FromValueChanged);
            _fromVM.OnValueChanged((newVal) => {
                if (newVal.Count > 0) clearBtnVM.ClearVisibility = Visibility.Visible; else clearBtnVM.ClearVisibility = Visibility.Collapsed;
            });
            
            _toVM.OnValueChanged(ToValueChanged);
            _toVM.OnValueChanged((newVal) => {
                if (newVal.Count > 0) clearBtnVM.ClearVisibility = Visibility.Visible; else clearBtnVM.ClearVisibility = Visibility.Collapsed;
            });

            // on each new callback added, trigger the ValueChangeCallbacks
            OnCallbackAdded = () =>
            {
                _log.Debug("on callback added invoked, will trigger ValueChangedCallbacks");
                // The combined value is rebuilt from both ends, without changing either end's list.
                FromValueChanged(_fromVM.Value);
            };
        }

        private void ClearTo() => _toVM.DTValue = null;
        private void ClearFrom() => _fromVM.DTValue = null;

        /// <summary>
        /// Runs when the to end changes. If either end has no param, Value is reset to an empty
        /// list, so a half-filled range gives no search param for this field. Only the first param
        /// of each end is used.
        /// </summary>
        private void ToValueChanged(List<SearchParam> newToAttr)
        {
            _log.Information("ToValueChanged called");
            _log.Debug("newToAttr={NewToAttr}", newToAttr);
            var tmpVM = newToAttr.ToList();

            if (tmpVM == null || _fromVM.Value == null || tmpVM.Count == 0 || _fromVM.Value.Count == 0)
            {
                Value = new List<SearchParam>();
                return;
            }
            SearchParam from = _fromVM.Value.First();
            SearchParam to = tmpVM.First();
            // Operator metadata (boost, common name, node type, occurrence, value type) is copied
            // from the to end here, while FromValueChanged copies it from the from end. Values is
            // always ordered from, then to. Each end's Values must hold a boxed DateTime for the
            // casts to succeed.
            SearchParam newVal = new ()
            {
                Operator = SearchOperator.Between,
                BoostLeafNode = to.BoostLeafNode,
                CommonName = to.CommonName,
                NodeType = to.NodeType,
                Occurance = to.Occurance,
                ValType = to.ValType,
                Values = new List<DateTime>() { (DateTime)from.Values, (DateTime)to.Values }
            };
            Value = new List<SearchParam>() { newVal };
        }

        /// <summary>
        /// Mirror of ToValueChanged, run when the from end changes and also by OnCallbackAdded. It
        /// follows the same empty-list rule and the same from-then-to order of the two DateTime
        /// values.
        /// </summary>
        private void FromValueChanged(List<SearchParam> newFromAttr)
        {
            _log.Information("FromValueChanged called");
            _log.Debug("newFromAttr={NewFromAttr}", newFromAttr);
            var tmpVM = newFromAttr.ToList();
            
            if (tmpVM == null || _toVM.Value == null || tmpVM.Count == 0 || _toVM.Value.Count == 0)
            {
                Value = new List<SearchParam>();
                return;
            }
            SearchParam from = tmpVM.First();
            SearchParam to = _toVM.Value.First();
            SearchParam newVal = new()
            {
                Operator = SearchOperator.Between,
                BoostLeafNode = from.BoostLeafNode,
                CommonName = from.CommonName,
                NodeType = from.NodeType,
                Occurance = from.Occurance,
                ValType = from.ValType,
                Values = new List<DateTime>() { (DateTime)from.Values, (DateTime)to.Values }
            };
            Value = new List<SearchParam>() { newVal };
        }

        /// <summary>
        /// Prefill
        /// </summary>
        /// <param name="prefill"></param>
        /// <param name="processed"></param>
        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            // Gathers the params this control takes over and hands them back through processed;
            // the list stays empty when prefill is null or nothing matches.
            List<SearchParam> prefilled = new();
            if (prefill != null)
            {
                // Only params with this field's common name and a DateTime value type are
                // considered.
                var tmpPref = prefill.Where(x => (x.CommonName == _fieldCommonName && x.ValType == ValueType.DateTime)).ToList();
                
                // handling of SearchOperator.GreaterOrEqual + SearchOperator.Equal
                SearchOperator[] fromOperators = new SearchOperator[] { SearchOperator.GreaterOrEqual, SearchOperator.Equal };
                // GreaterOrEqual is tried before Equal, and the first hit fills the from end. An
                // Equal param therefore sets only the lower bound.
                foreach (SearchOperator op in fromOperators)
                {
                    var found = tmpPref.FirstOrDefault(x => x.Operator == op);
                    if (found != null)
                    {
                        _fromVM.DTValue = (DateTime)found.Values;
                        prefilled.Add(found);
                        break;
                    }
                }

                // handling of SearchOperator.LessOrEqual
                SearchOperator[] toOperators = new SearchOperator[] { SearchOperator.LessOrEqual };
                // The first LessOrEqual param fills the to end.
                foreach (SearchOperator op in toOperators)
                {
                    var found = tmpPref.FirstOrDefault(x => x.Operator == op);
                    if (found != null && prefilled.Contains(found)==false)
                    {
                        _toVM.DTValue = (DateTime)found.Values;
                        prefilled.Add(found);
                        break;
                    }
                }

                // handling of SearchOperator.Between
                SearchOperator[] betOperators = new SearchOperator[] { SearchOperator.Between };
                // A Between param is taken only if its Values is a List<DateTime> of exactly two
                // entries. It then overwrites both ends, including any bound set above, and is
                // added to processed as well, so processed can hold up to three params.
                foreach (SearchOperator op in betOperators)
                {
                    var found = tmpPref.FirstOrDefault(x => x.Operator == op);
                    if (found != null && prefilled.Contains(found) == false)
                    {
                        if (found.Values is List<DateTime> list && list.Count == 2)
                        {
                            _fromVM.DTValue = list.ElementAt(0);
                            _toVM.DTValue = list.ElementAt(1);
                            prefilled.Add(found);
                            break;
                        }
                    }
                }
            }
            processed = prefilled;
        }
    }
}
