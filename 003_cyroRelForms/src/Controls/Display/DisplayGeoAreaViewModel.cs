/*
 * Wraps one area input with a label chosen by display type and a clear button. The inner input's
 * changes are copied into this container's Value, which decides whether the clear button is
 * visible. Attaching a callback republishes the inner value, and prefill is passed straight to the
 * inner input.
 */
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using cyroRel.Common;

namespace cyroRel.Forms.Controls.Display
{
    public class DisplayGeoAreaViewModel : DisplayMultipleFieldViewModelSA
    {
        private readonly DisplayGeoAreaValueViewModel _dtVM;

        public DisplayGeoAreaViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType, Nornenia.Unify.Common.Search.ValueType valType) : base(true, attribute)
        {
            // The operator is included in the instance name, so area inputs for the same field
            // with different operators get different names.
            ViewModelInstanceName = $"DisplayGeoAreaViewModel {op.ToString()}";
            _dtVM = new DisplayGeoAreaValueViewModel(attribute, fieldName, fieldCommonName, op, dsType, valType);
            // Clearing only resets the coordinate text. The inner input then reports an empty
            // value, which hides the button.
            var clearVM = new ClearButtonViewModel(() => { _dtVM.Coordinates = null; }, null);
            Add(new LabelViewModel(cyroRel.Common.WPF.Localizations.LabelFromFieldDisplayType(dsType)));
            Add(_dtVM);
            ClearButtonVM = clearVM;
            _dtVM.OnValueChanged((newValue) => Value = newValue.ToList());
            OnValueChanged((newVal) => clearVM.ClearVisibility = newVal.Count > 0 ? Visibility.Visible : Visibility.Hidden);
            OnCallbackAdded = () =>
            {

                List<SearchParam> newVal = _dtVM.Value;
                Value = newVal;
            };
        }

        public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
        {
            _dtVM.Prefill(prefill, out processed);
        }
    }
}
