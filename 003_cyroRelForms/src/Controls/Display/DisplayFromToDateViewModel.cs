/*
 * Combines two date-only pickers into one day-range search on a field, with the same layout and
 * combining rule as the date-and-time range: when both ends hold a param, Value becomes a single
 * Between param, otherwise an empty list. GetValues widens the pair to whole days, running from
 * midnight of the from day to the last millisecond of the to day. The clear button listens to this
 * control's combined Value rather than to each end. Prefill puts incoming params back onto the two
 * ends and reports which ones it used.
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
    public class DisplayFromToDateViewModel : DisplayMultipleFieldViewModelSA
    {
        private readonly DisplayDateValueViewModel _fromVM;
        private readonly DisplayDateValueViewModel _toVM;
        private readonly string _fieldName;
        private readonly string _fieldCommonName;
        private readonly SearchFormAttribute _sfAttribute;

        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<DisplayFromToDateViewModel>();

        public DisplayFromToDateViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchFormFieldDisplayTypeEnum dsType) : base(true, attribute) 
        {
            ViewModelInstanceName = "DisplayFromToDateViewModel";
            _sfAttribute = attribute;
            _fieldName = fieldName;
            _fieldCommonName = fieldCommonName;
            
            // Both ends start empty with Greater and Less operators; only the Between param built
            // by the handlers is written to Value.
            _fromVM = new DisplayDateValueViewModel(_sfAttribute, null, SearchOperator.Greater, fieldName, fieldCommonName, dsType);
            _toVM = new DisplayDateValueViewModel(_sfAttribute, null, SearchOperator.Less, fieldName, fieldCommonName, dsType);

            Add(new LabelViewModel(Localization.SearchOperator_Between));
            Add(_fromVM);
            Add(new LabelViewModel(Localization.SearchOperator_Between_And));
            Add(_toVM);
            ClearButtonViewModel clearVM = new (() =>
            {
                _fromVM.DTValue = null;
                _toVM.DTValue = null;
            }, null);
            ClearButtonVM = clearVM;

            _fromVM.OnValueChanged(FromValueChanged);
            _toVM.OnValueChanged(ToValueChanged);
            // Visibility follows this control's combined value: a non-empty list shows the clear
            // button and an empty one collapses it. Because the handlers leave Value empty unless
            // both ends hold a param, a single filled end does not count as a value here.
            OnValueChanged((newVal) => {
                if (newVal.Count > 0)
                    clearVM.ClearVisibility = Visibility.Visible;
                else
                    clearVM.ClearVisibility = Visibility.Collapsed; 
            });
            // New callbacks get the combined value rebuilt from both ends, without changing either
            // end's list.
            OnCallbackAdded = () => FromValueChanged(_fromVM.Value);
        }

        /// <summary>
        /// Runs when the to end changes. Value is reset to an empty list unless both ends hold a
        /// param, and only the first param of each end is used.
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
            // Metadata is copied from the to end here and from the from end in FromValueChanged,
            // and both ends' Values must be boxed DateTime. GetValues then stretches the pair to
            // whole days: a from of 14:30 and a to of 09:15 two days later give midnight of the
            // first day and 23:59:59.999 of the third.
            SearchParam newVal = new ()
            {
                Operator = SearchOperator.Between,
                BoostLeafNode = to.BoostLeafNode,
                CommonName = to.CommonName,
                NodeType = to.NodeType,
                Occurance = to.Occurance,
                ValType = to.ValType,
                Values = GetValues((DateTime)from.Values, (DateTime)to.Values)
            };
            Value = new List<SearchParam>() { newVal };
        }

        /// <summary>
        /// Mirror of ToValueChanged for the from end. OnCallbackAdded also calls it with the from
        /// end's current list, so a newly added callback gets the combined range.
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
            SearchParam newVal = new SearchParam()
            {
                Operator = SearchOperator.Between,
                BoostLeafNode = from.BoostLeafNode,
                CommonName = from.CommonName,
                NodeType = from.NodeType,
                Occurance = from.Occurance,
                ValType = from.ValType,
                Values = GetValues((DateTime)from.Values, (DateTime)to.Values)
            };
            Value = new List<SearchParam>() { newVal };
        }

        /// <summary>
        /// convert dates to have 00:00:00:000 in the From and 23:59:59:999 in the To
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        private List<DateTime> GetValues(DateTime from, DateTime to) => new () {
            from.Date,
            to.Date
                .AddHours(23)
                .AddMinutes(59)
                .AddSeconds(59)
                .AddMilliseconds(999),
        };

        /// <summary>
        /// Prefill
        /// </summary>
        /// <param name="prefill"></param>
        /// <param name="processed"></param>
        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            // processed collects the params applied to the ends; it stays empty when prefill is
            // null or nothing matches.
            List<SearchParam> prefilled = new();
            if (prefill != null)
            {
                // Only params with this field's common name and a DateTime value type are
                // considered.
                var tmpPref = prefill.Where(x => (x.CommonName == _fieldCommonName && x.ValType == ValueType.DateTime)).ToList();

                // handling of SearchOperator.GreaterOrEqual + SearchOperator.Equal
                SearchOperator[] fromOperators = new SearchOperator[] { SearchOperator.GreaterOrEqual, SearchOperator.Equal };
                // iterate over all available operators
                foreach (SearchOperator op in fromOperators)
                {
                    // GreaterOrEqual is tried before Equal. The first hit fills the from end cut
                    // to its date, so an Equal param sets only the lower bound.
                    var found = tmpPref.FirstOrDefault(x => x.Operator == op);
                    if (found != null)
                    {
                        DateTime date1 = (DateTime)found.Values;
                        _fromVM.DTValue = date1.Date;
                        prefilled.Add(found);
                        break;
                    }
                }

                // handling of SearchOperator.LessOrEqual
                SearchOperator[] toOperators = new SearchOperator[] { SearchOperator.LessOrEqual };
                foreach (SearchOperator op in toOperators)
                {
                    // The first LessOrEqual param fills the to end, also cut to its date; the
                    // end-of-day time is added only later by GetValues.
                    var found = tmpPref.FirstOrDefault(x => x.Operator == op);
                    if (found != null && prefilled.Contains(found) == false)
                    {
                        DateTime date2 = (DateTime)found.Values; ;
                        _toVM.DTValue = date2.Date;
                        prefilled.Add(found);
                        break;
                    }
                }

                // handling of SearchOperator.Between
                SearchOperator[] betOperators = new SearchOperator[] { SearchOperator.Between };
                foreach (SearchOperator op in betOperators)
                {
                    // A Between param needs a List<DateTime> of exactly two entries. Its entries
                    // go onto the ends as given, without the date cut used above, and overwrite
                    // any bound already set. The param is also added to processed, which can then
                    // hold three params.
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
