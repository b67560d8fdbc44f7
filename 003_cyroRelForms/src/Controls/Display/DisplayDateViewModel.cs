/*
 * Turns one nullable date entry into search parameters for a search form.
 * DisplayDateValueViewModel holds the picked value and, after each change, rebuilds its Value as
 * either no parameter or one DateTime SearchParam, widening an Equal search into a whole-day
 * range. DisplayDateViewModel2 labels that control and copies its Value upward. It toggles the
 * clear button from that value and prefills the control from a matching incoming parameter,
 * truncated to its date.
 */
using System;
using System.Collections.Generic;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.Common.WPF;
using Serilog;
using System.Linq;
using SearchOccurance = Nornenia.Unify.Common.Search.SearchOccurance;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Forms.Controls.Display
{
	public class DisplayDateValueViewModel : ValidatingDisplayViewModelBase<List<SearchParam>>
	{
		private readonly SearchOperator _op;
		private readonly string _fieldName;
		private readonly string _fieldCommonName;
		private readonly SearchFormFieldDisplayTypeEnum _displayType;
		private readonly DelayedAction _setValue;
		private readonly SearchFormAttribute _sfAttribute;
		private static readonly Serilog.ILogger _log = Log.ForContext<DisplayDateValueViewModel>();

		private DisplayDateValueViewModel(SearchFormAttribute attribute)
			: base(attribute)
		{
			Value = new List<SearchParam>();
			// The DTValue setter only calls Trigger, and ExtractAttributes runs when this action
			// fires, so Value lags behind the assignment.
			_setValue = new DelayedAction(() =>
				{
					Value = ExtractAttributes();
				}, 250);
		}

		public DisplayDateValueViewModel(SearchFormAttribute attribute, DateTime? value, SearchOperator op, string fieldName, string fieldCommonName, SearchFormFieldDisplayTypeEnum dsType)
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
				// Comparing old and new means Trigger fires only on a real change; re-setting the
				// same date or clearing an empty field schedules nothing.
				var old = _dtValue;
				SetProperty(ref _dtValue, value);
				var newValue = _dtValue;
				if (newValue != old)
				{
					_log.Debug("invoking update delay DTValue={DTValue} _fieldName={FieldName} _op={Op}", DTValue, _fieldName, _op);
					_setValue.Trigger();
				}
			}
		}

		private List<SearchParam> ExtractAttributes()
		{
			// With no date this returns an empty list rather than null, which the parent treats as
			// empty and uses to hide the clear button.
			if (!_dtValue.HasValue) { return new List<SearchParam>(); }
			var param = new SearchParam()
			{
				CommonName = _fieldCommonName,
				Values = _dtValue.Value,
				ValType = ValueType.DateTime,
				Occurance = SearchOccurance.Include,
				Operator = _op,
				BoostLeafNode = _sfAttribute?.BoostLeafNode,
				NodeType = (SearchNodeType)(_sfAttribute == null ? 0 : (int)(_sfAttribute.NodeType))
			};

			if (_op == SearchOperator.Equal)
			{
				// An Equal search becomes an inclusive range covering the whole day. For example,
				// a value at 14:30 on day D yields [D 00:00:00, D 23:59:59] with the combined
				// range operator, so any time on that day matches.
				param.Values = new List<DateTime> { _dtValue.Value.Date, _dtValue.Value.Date.AddDays(1).AddSeconds(-1) };
				param.Operator = SearchOperator.GreaterThanEqualTo_LessThanEqualTo;
			}
			return new List<SearchParam> { param };
		}

		public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
		{
			// This control claims no parameters because DisplayDateViewModel2 prefills by setting
			// DTValue directly.
			processed = null;
		}

		#region ITypedValidatingViewModel Members
		protected override string ValidateInputIfRequiredField(string columnName)
		{
			// Required-field validation checks only that a date is present.
			if (!DTValue.HasValue) { return ValidateNotEmptyMessage; }
			return null;
		}
		#endregion
	}

	public class DisplayDateViewModel2 : DisplayMultipleFieldViewModelSA
	{
		private readonly DisplayDateValueViewModel _dtVM;
		private readonly string _fieldName;
		private readonly string _fieldCommonName;
		private readonly SearchOperator _op;
		private readonly SearchFormAttribute _sfAttribute;
		private static readonly Serilog.ILogger _log = Log.ForContext<DisplayDateViewModel2>();

		public DisplayDateViewModel2(SearchFormAttribute attribute, string fieldName, string fieldCommonName, SearchOperator op, SearchFormFieldDisplayTypeEnum dsType)
			: base(true, attribute)
		{
			_sfAttribute = attribute;
			_fieldName = fieldName;
			_fieldCommonName = fieldCommonName;
			_op = op;
			ViewModelInstanceName = "DisplayDateViewModel2 " + _op.ToString();
			_dtVM = new DisplayDateValueViewModel(_sfAttribute, null, op, fieldName, fieldCommonName, dsType);
			// Clearing sets DTValue to null; after the delayed rebuild that gives an empty list,
			// which collapses this button.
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
			// ToList gives the composite its own list instance rather than sharing the child's
			// Value list.
			var sa = newFromAttr.ToList();
			Value = sa;
		}

		public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed)
		{
			var prefilledParams = new List<SearchParam>();
			if (prefill != null)
			{
				var dtParams = prefill.Where(x => x.CommonName == _fieldCommonName && x.ValType == ValueType.DateTime).ToList();
				// Operators are tried in the precedence order mapped for this control's operator,
				// and the first one with a matching parameter wins. Only that parameter goes into
				// processed, and the rest remain for other controls.
				foreach (var op in DisplayViewModelBase._datePrefillOperatorPrecedenceMap[_op])
				{
					var param = dtParams.FirstOrDefault(x => x.Operator == op);
					if (param != null)
					{
						{
							// Only the first element of a list value is used and its time part is
							// dropped, so a whole-day range built by ExtractAttributes prefills
							// back to its start day.
							if (param.Values is List<DateTime> list)
							{ _dtVM.DTValue = list.ElementAt(0).Date; }
							else
							{ _dtVM.DTValue = ((DateTime)param.Values).Date; }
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
