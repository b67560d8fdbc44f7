/*
 * Turns two number inputs into one numeric range criterion for a search form. The lower input
 * emits GreaterOrEqual parameters and the upper input emits Less parameters. Whenever either side
 * changes, its handler reads the other side's current Value and publishes a single Between
 * parameter on this container. The container's own Value then decides whether the clear button
 * shows. Prefill works the other way: it reads saved single bounds or a Between pair back into the
 * two inputs.
 */
using cyroRel.Resources;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Forms.Controls.Display
{
    /// <summary>
    /// Combines a "from" and a "to" number input into one search criterion: a Between parameter when
    /// both sides hold a value, and an empty list when either side is empty.
    /// </summary>
    public class DisplayFromToNumberViewModel : DisplayMultipleFieldViewModelSA
    {
        /// <summary>
        /// One logger shared by all instances, tagged with this type so the change-handler messages
        /// can be filtered by source.
        /// </summary>
        private static readonly ILogger _log = Log.ForContext<DisplayFromToNumberViewModel>();
        private DisplayNumberValueViewModel FromVM { get; }
        private DisplayNumberValueViewModel ToVM { get; }
        private SearchFormAttribute SfAttribute { get; } = null;
        private string FieldName { get; }
        private string FieldCommonName { get; }
        public DisplayFromToNumberViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchFormFieldDisplayTypeEnum dsType) : base(true, attribute)
        {
            ViewModelInstanceName = "DisplayFromToNumberViewModel";
            SfAttribute = attribute;
            FieldName = fieldName;
            FieldCommonName = fieldCommonName;
            // The lower bound is built with GreaterOrEqual and the upper bound with Less. Prefill
            // looks for these same operators when it restores saved criteria.
            FromVM = DisplayNumberValueViewModel.Create(SfAttribute, SearchOperator.GreaterOrEqual, fieldName, fieldCommonName, dsType);
            ToVM = DisplayNumberValueViewModel.Create(SfAttribute, SearchOperator.Less, fieldName, fieldCommonName, dsType);
            var clearVM = new ClearButtonViewModel(() => { FromVM.NValue = null; ToVM.NValue = null; }, null);
            // The order of the Add calls sets the visual order: "between" label, lower input,
            // "and" label, upper input.
            Add(new LabelViewModel(Localization.SearchOperator_Between));
            Add(FromVM);
            Add(new LabelViewModel(Localization.SearchOperator_Between_And));
            Add(ToVM);
            ClearButtonVM = clearVM;
            FromVM.OnValueChanged(FromValueChanged);
            ToVM.OnValueChanged(ToValueChanged);
            // The clear button is visible only while the combined Value holds at least one
            // parameter, so an incomplete range hides it.
            OnValueChanged((newVal) => clearVM.ClearVisibility = newVal.Count > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Hidden);
            // When a callback is attached, this publishes the two sides' parameters as separate
            // entries, not merged into Between. For example, from 5 and to 10 give a
            // GreaterOrEqual 5 entry followed by a Less 10 entry.
            OnCallbackAdded = () =>
            {
                List<SearchParam> newVal = FromVM.Value;
                newVal.AddRange(ToVM.Value);
                Value = newVal;
            };
        }

        /// <summary>
        /// Runs when the upper bound changes. It emits one Between parameter with the values [from,
        /// to] and takes its metadata from the "to" side. For example, from 5 and to 10 give Values
        /// = {5, 10}.
        /// </summary>
        private void ToValueChanged(List<SearchParam> newToAttr)
        {
            _log.Information("ToValueChanged called");
            _log.Debug("newToAttr={NewToAttr}", newToAttr);

            // The checks below use the copy made here together with the other side's current
            // Value, not the incoming list itself.
            List<SearchParam> toAttributes = newToAttr.ToList();
            if (toAttributes == null || FromVM.Value == null || toAttributes.Count == 0 || FromVM.Value.Count == 0)
            {
                Value = new List<SearchParam>();
                return;
            }
            // Only the first parameter from each side is used, and any further entries are
            // ignored. Values is cast to decimal, so each side must carry a single number.
            SearchParam fromFirstAttribute = FromVM.Value.First();
            SearchParam toFirst = toAttributes.First();
            SearchParam toFromAttribute = new SearchParam()
            {
                Operator = SearchOperator.Between,
                BoostLeafNode = toFirst.BoostLeafNode,
                CommonName = toFirst.CommonName,
                NodeType = toFirst.NodeType,
                Occurance = toFirst.Occurance,
                ValType = toFirst.ValType,
                Values = new List<decimal>() { (decimal)fromFirstAttribute.Values, (decimal)toFirst.Values }
            };
            Value = new List<SearchParam>() { toFromAttribute };
        }

        /// <summary>
        /// Mirror of ToValueChanged, but the metadata comes from the "from" side. For example, from
        /// 3 and to 8 give one Between parameter with Values {3, 8}, and its CommonName, NodeType
        /// and ValType are copied from the lower-bound parameter.
        /// </summary>
        private void FromValueChanged(List<SearchParam> newFromAttr)
        {
            _log.Information("FromValueChanged called");
            _log.Debug("newFromAttr={NewFromAttr}" , newFromAttr);

            List<SearchParam> fromAttributes = newFromAttr.ToList();
            // If the upper side has no value yet, the range stays empty until both bounds exist.
            if (fromAttributes == null || ToVM.Value == null || fromAttributes.Count == 0 || ToVM.Value.Count == 0)
            {
                Value = new List<SearchParam>();
                return;
            }
            SearchParam fromFirstAttribute = fromAttributes.First();
            SearchParam toFirst = ToVM.Value.First();
            SearchParam toFromAttribute = new SearchParam()
            {
                Operator = SearchOperator.Between,
                BoostLeafNode = fromFirstAttribute.BoostLeafNode,
                CommonName = fromFirstAttribute.CommonName,
                NodeType = fromFirstAttribute.NodeType,
                Occurance = fromFirstAttribute.Occurance,
                ValType = fromFirstAttribute.ValType,
                Values = new List<decimal>() { (decimal)fromFirstAttribute.Values, (decimal)toFirst.Values }
            };
            Value = new List<SearchParam>() { toFromAttribute };
        }

        /// <summary>
        /// Restores both bounds from saved criteria that match this field's common name and have a
        /// numeric type. Separate lower and upper bounds are read first, and a Between pair is used
        /// only when it has exactly two values. The parameters that were used are returned in
        /// processed.
        /// </summary>
        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            List<SearchParam> processedList = new List<SearchParam>();
            if (prefill != null)
            {
                // Only parameters for this field with a numeric value type take part. Parameters
                // for other fields pass through untouched and are not reported as processed.
                List<SearchParam> filterAttrib = prefill.Where(x => x.CommonName == FieldCommonName && x.ValType == Nornenia.Unify.Common.Search.ValueType.Number).ToList();
                // GreaterOrEqual is tried before Greater, and the first match stops the loop.
                // Either one fills the lower input, which then emits GreaterOrEqual.
                foreach (SearchOperator op in new[] { SearchOperator.GreaterOrEqual, SearchOperator.Greater })
                {
                    SearchParam sp = filterAttrib.FirstOrDefault(x => x.Operator == op);
                    if (sp != default(SearchParam))
                    {
                        FromVM.NValue = (decimal)sp.Values;
                        processedList.Add(sp);
                        break;
                    }
                }

                // A single-operator loop. It keeps the same first-match-then-break shape as the
                // other two blocks.
                foreach (SearchOperator op in new[] { SearchOperator.Less })
                {
                    SearchParam sp = filterAttrib.FirstOrDefault(x => x.Operator == op);
                    if (sp != default(SearchParam))
                    {
                        ToVM.NValue = (decimal)sp.Values;
                        processedList.Add(sp);
                        break;
                    }
                }
                foreach (SearchOperator op in new[] { SearchOperator.Between })
                {
                    SearchParam sp = filterAttrib.FirstOrDefault(x => x.Operator == op);
                    // A Between pair is applied after the single bounds, so when present it
                    // overwrites any bounds set above.
                    if (sp != default(SearchParam) && !processedList.Contains(sp))
                    {
                        // A Between value that is not a List<decimal>, or does not hold exactly
                        // two entries, is skipped and stays out of processed.
                        List<decimal> valueList = sp.Values as List<decimal>;
                        if (valueList != null && valueList.Count == 2)
                        {
                            FromVM.NValue = valueList.ElementAt(0);
                            ToVM.NValue = valueList.ElementAt(1);
                            processedList.Add(sp);
                            break;
                        }
                    }
                }

            }
            // processed is always assigned. It is empty when prefill is null or when nothing
            // matched.
            processed = processedList;
        }
    }
}
