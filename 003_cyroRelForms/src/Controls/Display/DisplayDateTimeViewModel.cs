/*
 * Turns one nullable date-time entry into search parameters for a search form.
 * DisplayDateTimeValueViewModel holds the picked value and, after each change, rebuilds its Value
 * as either no parameter or one DateTime SearchParam. DisplayDateTimeViewModel2 shows that control
 * after an operator label and copies its Value upward. It also shows or hides the clear button
 * from that value. For prefill, it picks one matching incoming parameter and writes its date back
 * into the inner control.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.Common.WPF;
using Serilog;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Forms.Controls.Display
{
	public class DisplayDateTimeValueViewModel : ValidatingDisplayViewModelBase<List<SearchParam>>
	{
		private readonly SearchOperator _op;
		private readonly string _fieldName;
		private readonly string _fieldCommonName;
		private readonly SearchFormFieldDisplayTypeEnum _displayType;
		private readonly DelayedAction _setValue;
		private readonly SearchFormAttribute _sfAttribute;
		private static readonly Serilog.ILogger _log = Log.ForContext<DisplayDateTimeValueViewModel>();

		private DisplayDateTimeValueViewModel(SearchFormAttribute attribute)
			: base(attribute)
		{
			Value = new List<SearchParam>();
			// ExtractAttributes runs only through this action, not in the DTValue setter. The
			// setter just calls Trigger, so Value is updated when the action runs rather than at
			// the moment of assignment.
			_setValue = new DelayedAction(() =>
			{
				_log.Debug("setting Value");
				Value = ExtractAttributes();
			}, 250);
		}

		public DisplayDateTimeValueViewModel(SearchFormAttribute attribute, DateTime? value, SearchOperator op, string fieldName, string fieldCommonName, SearchFormFieldDisplayTypeEnum dsType)
			: this(attribute)
		{
			_sfAttribute = attribute;
			_fieldName = fieldName;
			_fieldCommonName = fieldCommonName;
			_op = op;
			_dtValue = value;
			_displayType = dsType;
		}

		private DateTime? _dtValue;
		public DateTime? DTValue
		{
			get => _dtValue;
			set
			{
				// Trigger fires only when the stored value really changes, so assigning the same
				// date again, or clearing an already empty field, schedules nothing.
				var old = _dtValue;
				SetProperty(ref _dtValue, value);
				var newValue = _dtValue;
				if (newValue != old)
				{
					_log.Debug("invoking update trigger DTValue={DTValue} _fieldName={FieldName} _op={Op}", DTValue, _fieldName, _op);
					_setValue.Trigger();
				}
			}
		}

		private List<SearchParam> ExtractAttributes()
		{
			// With no date this returns an empty list rather than null; the parent reads Count 0
			// and collapses its clear button.
			if (!_dtValue.HasValue) { return new List<SearchParam>(); }
			return new List<SearchParam>
			{
				new SearchParam(){CommonName = _fieldCommonName, Values = _dtValue.Value, ValType = ValueType.DateTime,
					Occurance = SearchOccurance.Include, Operator = _op, BoostLeafNode = _sfAttribute?.BoostLeafNode, NodeType = (SearchNodeType)(_sfAttribute == null ? 0 : (int)(_sfAttribute.NodeType))}
			};
		}

		public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
		{
			// This control claims no parameters here because DisplayDateTimeViewModel2 handles
			// prefill by writing DTValue directly.
			processed = null;
		}

		#region ITypedValidatingViewModel Members
		protected override string ValidateInputIfRequiredField(string columnName)
		{
			// Required-field validation checks only that some date is present.
			if (!DTValue.HasValue) { return ValidateNotEmptyMessage; }
			return null;
		}
		#endregion
	}

	public class DisplayDateTimeViewModel2 : DisplayMultipleFieldViewModelSA
	{
		private readonly DisplayDateTimeValueViewModel _dtVM;
		private readonly string _fieldName;
		private readonly string _fieldCommonName;
		private readonly SearchOperator _op;
		private readonly SearchFormAttribute _sfAttribute;
		private static readonly Serilog.ILogger _log = Log.ForContext<DisplayDateTimeViewModel2>();

		public DisplayDateTimeViewModel2(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType)
			: base(true, attribute)
		{
			_sfAttribute = attribute;
			_fieldName = fieldName;
			_fieldCommonName = fieldCommonName;
			_op = op;
			ViewModelInstanceName = "DisplayDateTimeViewModel2 " + _op.ToString();
			_dtVM = new DisplayDateTimeValueViewModel(_sfAttribute, null, op, fieldName, fieldCommonName, dsType);

			// Clearing sets DTValue to null, which goes through the delayed rebuild and yields an
			// empty list, and that in turn collapses this button.
			var clearVM = new ClearButtonViewModel(() => { _dtVM.DTValue = null; });

			Add(new LabelViewModel(Localizations.LabelForSearchOperator(op, ValueType.DateTime)));
			Add(_dtVM);

			ClearButtonVM = clearVM;

			_dtVM.OnValueChanged(DtValueChanged);
			OnValueChanged(
				(sa) =>
				{
					if (sa.Count > 0) { clearVM.ClearVisibility = System.Windows.Visibility.Visible; }
					else { clearVM.ClearVisibility = System.Windows.Visibility.Collapsed; }
				});

			OnCallbackAdded = () =>
				{
					var value = _dtVM.Value;
					Value = value;
				};
		}

		private void DtValueChanged(List<SearchParam> newFromAttr)
		{
			_log.Information("DtValueChanged called");
			_log.Debug("newFromAttr={NewFromAttr}", newFromAttr);
			// ToList gives the composite its own list instance, separate from the child's Value
			// list.
			var sa = newFromAttr.ToList();
			Value = sa;
		}

		public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
		{
			var prefilledParams = new List<SearchParam>();
			if (prefill != null)
			{
				var dtParams = prefill.Where(x => x.CommonName == _fieldCommonName && x.ValType == ValueType.DateTime).ToList();
				// Operators are tried in the precedence order listed for this control's operator,
				// and the first one with a matching parameter wins. Only that single parameter is
				// reported as processed, so any other parameters are left for other controls.
				foreach (var op in DisplayViewModelBase._datePrefillOperatorPrecedenceMap[_op])
				{
					var param = dtParams.FirstOrDefault(x => x.Operator == op);
					if (param != null)
					{
						{
							// A list value such as a two-element range contributes only its first
							// element; any other value is cast directly to DateTime. Setting
							// DTValue then schedules the usual delayed rebuild of Value.
							if (param.Values is List<DateTime> list)
							{ _dtVM.DTValue = list.ElementAt(0); }
							else
							{ _dtVM.DTValue = (DateTime)param.Values; }
						}
						prefilledParams.Add(param);
						break;
					}
				}
			}

			processed = prefilledParams;
		}
	}
}
