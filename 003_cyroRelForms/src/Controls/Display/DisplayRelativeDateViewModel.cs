/*
 * Builds a relative-date search row from a label, a DisplayRelativeDateValueViewModel child and a
 * clear button. Lists the child emits are copied into this control's Value, and Value in turn
 * shows or hides the clear button. Prefill picks at most one matching parameter and pushes it into
 * the child.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.Common.WPF;
using Serilog;
using System.Linq;
using cyroRel.Forms.Controls.ComboBox;
using ValueType = Nornenia.Unify.Common.Search.ValueType;
using cyroRel.Forms.Controls.Search;
using cyroRel.Common;
using cyroRel.Forms.Controls.Display;
using cyroRel.Resources;
using RelativeDate = Nornenia.Unify.Common.Search.RelativeDate;

namespace cyroRel.Forms.Controls.Display
{
    public class DisplayRelativeDateViewModel : DisplayMultipleFieldViewModelSA
    {
        private static readonly ILogger _log = Log.ForContext<DisplayRelativeDateViewModel>();

        private readonly DisplayRelativeDateValueViewModel _reldateVM;
        private readonly string _fieldName;
        private readonly string _fieldCommonName;
        private readonly SearchOperator _op;
        private readonly SearchFormAttribute _sfAttribute;

        public DisplayRelativeDateViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType) : base(true, attribute)
        {
            _sfAttribute = attribute;
            _fieldName = fieldName;
            _fieldCommonName = fieldCommonName;
            _op = op;
            ViewModelInstanceName = "DisplayRelativeDateViewModel "+_op.ToString();

            // The child starts at the default member, meaning nothing is selected.
            _reldateVM = new DisplayRelativeDateValueViewModel( _sfAttribute,default(RelativeDate), op, fieldName, fieldCommonName, dsType );

            var clearVM = new ClearButtonViewModel(() => {
                // Resetting to default makes the child emit an empty list. That empties Value
                // here, which hides the clear button.
                _reldateVM.RelativeDateValue = default(RelativeDate);
            });

            Add(new LabelViewModel(Localizations.LabelForSearchOperator(op, ValueType.RelativeDate)));
            Add(_reldateVM);
            ClearButtonVM = clearVM;

            // The child's lists are relayed through RelDateValueChanged.
            _reldateVM.OnValueChanged(RelDateValueChanged);

            OnValueChanged(newVal => {
                if(newVal.Count > 0) {
                    clearVM.ClearVisibility = Visibility.Visible;
                }
                else {
                    clearVM.ClearVisibility = Visibility.Hidden;
                }
            });

            // When invoked, republishes the child's current list as this control's Value.
            OnCallbackAdded = () => {
                var searchParams = _reldateVM.Value;
                Value = searchParams;
            };
        }
        private void RelDateValueChanged(List<SearchParam> newRelDateAttr) {
            _log.Information("RelDateValueChanged called");
            _log.Debug("newRelDateAttr={NewRelDateAttr}", newRelDateAttr);
            
            // ToList gives this control its own list rather than sharing the child's instance.
            List<SearchParam> attrs = newRelDateAttr.ToList();
            Value = attrs;
        }

        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed) {
            var tmpProcessed = new List<SearchParam>();
            if(prefill != null){
                // Only parameters for this field's common name that carry a RelativeDate value are
                // candidates.
                var newDates = prefill.Where(x => x.CommonName == _fieldCommonName && x.ValType == ValueType.RelativeDate).ToList();
                // Operators are tried in the precedence order mapped for this control's operator.
                // The first match wins and is the only parameter reported as processed.
                foreach (var op in _datePrefillOperatorPrecedenceMap[_op]){
                    var tmpparam = newDates.FirstOrDefault(x => x.Operator == op);
                    if(tmpparam != null){
                        _reldateVM.RelativeDateValue = (RelativeDate)tmpparam.Values;
                        tmpProcessed.Add(tmpparam);
                        break;
                    }
                }
            }
            processed = tmpProcessed;
        }
    }
}
