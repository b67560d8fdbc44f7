/*
 * Wraps one circle input with a label chosen by display type and a clear button. Changes in the
 * inner input are copied into this container's Value, which controls the clear button's
 * visibility. Attaching a callback republishes the inner value, and prefill goes straight to the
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
    public class DisplayGeoRadiusViewModel : DisplayMultipleFieldViewModelSA
    {
        private readonly DisplayGeoRadiusValueViewModel _dtVM;

        public DisplayGeoRadiusViewModel(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType, Nornenia.Unify.Common.Search.ValueType valType) : base(true, attribute)
        {
            ViewModelInstanceName = $"DisplayGeoRadiusViewModel {op.ToString()}";
            _dtVM = new DisplayGeoRadiusValueViewModel(attribute, fieldName, fieldCommonName, op, dsType, valType);
            // Clearing resets both parts. Setting the radius to 0 puts it back in its "not set"
            // state, so the inner input emits no circle.
            var clearVM = new ClearButtonViewModel(() => {
                _dtVM.Coordinates = null;
                _dtVM.Radius = 0;
            }, null);
            Add(new LabelViewModel(cyroRel.Common.WPF.Localizations.LabelFromFieldDisplayType(dsType)));
            Add(_dtVM);
            ClearButtonVM = clearVM;
            // A copy of the inner list becomes this container's Value. An empty list hides the
            // clear button through the handler below.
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
