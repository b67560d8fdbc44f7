/*
 * Turns one search parameter into a displayable token. The constructor keeps the parameter,
 * records its combined view text as the text the token stands for, and builds a label from a
 * localized name plus a colon and a localized value picked by the parameter's value type.
 * FromSearchParameters maps a whole parameter list to tokens. Delete sends removal to the owning
 * rich text box when ParentControl is set, and otherwise to DeleteAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using cyroRel.Common;
using cyroRel.Common.WPF;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using FileSize = Nornenia.Unify.Common.Search.FileSize;
using RelativeDate = Nornenia.Unify.Common.Search.RelativeDate;
using ValueType = Nornenia.Unify.Common.Search.ValueType;

namespace cyroRel.Forms.Controls.Search {
	public class TokenViewModel {
		public TokenizingSearchRichTextBox? ParentControl { get; set; }
		public Action<TokenViewModel>? DeleteAction { get; set; }
		/// <summary>
		/// The raw text this token replaces in the editor; the rich text box uses it both to cut
		/// that text out of a run and to rebuild the plain search string from tokens.
		/// </summary>
		public List<string> MatchedTexts { get; set; }
		public string DisplayName { get; set; } //Name of Parameter
		public string DisplayValue { get; set; } //Value of Parameter

		public List<SearchParam> SearchParams { get; set; }

		public TokenViewModel(SearchParam param) {
			SearchParams = new List<SearchParam> { param };
			MatchedTexts = new List<string> { param.GetCombinedForView() };

			string localizedValue = GetLocalizedValue(param);
			string localizedName = GetLocalizedName(param);

			DisplayName = localizedName + _nameValueSeparator;
			DisplayValue = localizedValue;
		}

		private static string GetLocalizedName(SearchParam param) {
			string localizedName = string.Empty;
			// Only these four common names, compared ignoring case, get a label from
			// SearchAttributeType; any other name is shown unchanged.
			if (string.Equals(param.CommonName, @"Erstellt_am", StringComparison.OrdinalIgnoreCase)) {
				localizedName = Common.WPF.Localizations.ValueFromSearchAttributeType(SearchAttributeType.CreationDate);
			} else if (string.Equals(param.CommonName, @"Geaendert_am", StringComparison.OrdinalIgnoreCase)) {
				localizedName = Common.WPF.Localizations.ValueFromSearchAttributeType(SearchAttributeType.ModifiedDate);
			} else if (string.Equals(param.CommonName, @"Groesse", StringComparison.OrdinalIgnoreCase)) {
				localizedName = Common.WPF.Localizations.ValueFromSearchAttributeType(SearchAttributeType.FileSize);
			} else if (string.Equals(param.CommonName, @"ItemType", StringComparison.OrdinalIgnoreCase)) {
				localizedName = Common.WPF.Localizations.ValueFromSearchAttributeType(SearchAttributeType.Type);
			} else {
				localizedName = param.CommonName;
			}

			return localizedName;
		}
		private static readonly string _nameValueSeparator = ":";

		private static string GetLocalizedValue(SearchParam param) {
			string localizedValue = string.Empty;
			switch (param.ValType) {
				case ValueType.String:
					localizedValue = param.Values.ToString();
					break;
				case ValueType.NumericBetween:
					// A two-element decimal list shows as a pair, e.g. 5 and 10 gives "5 and 10";
					// any other shape falls back to ToString.
					if (param.Values is IList<decimal> numbers && numbers.Count == 2) {
						var value1 = numbers.ElementAt(0);
						var value2 = numbers.ElementAt(1);
						localizedValue = $"{value1} and {value2}";
					} else {
						localizedValue = param.Values.ToString();
					}
					break;
				case ValueType.RelativeDate:
					localizedValue = Common.WPF.Localizations.ValueFromRelativeDate((RelativeDate)param.Values);
					break;
				case ValueType.DateRange:
					if (param.Values is IList<DateTime> dates && dates.Count == 2) {
						var date1 = dates.ElementAt(0);
						var date2 = dates.ElementAt(1);
						localizedValue = $"{date1} and {date2}";
					} else {
						// When Values is not a two-element date list, it is cast to a single
						// DateTime and formatted by the overload below.
						localizedValue = GetLocalizedValue((DateTime)param.Values);
					}
					break;
				case ValueType.FileSize:
					localizedValue = Common.WPF.Localizations.ValueFromFileSize((FileSize)param.Values);
					break;
				case ValueType.ItemType:
					localizedValue = Common.WPF.Localizations.ValueFromResultType((ItemType)param.Values);
					break;
				case ValueType.StringContainer:
				case ValueType.SearchValueContainer:
					localizedValue = param.GetValuesCombinedForView();
					// Value types with no case here leave the empty string as the displayed value.
					break;
			}

			return localizedValue;
		}

		private static string GetLocalizedValue(DateTime dateTime) {
			// No time was specified => No time part should be displayed:
			if (dateTime.TimeOfDay == default(TimeSpan)) {
				return CustomFormatsExtensions.FormattedValue(CustomFormats.Date_Date, dateTime, true, null);
			}

			return CustomFormatsExtensions.FormattedValue(CustomFormats.DateLong, dateTime, true, null);
		}

		public static List<TokenViewModel> FromSearchParameters(List<SearchParam> parameters) {
			// Null or empty input yields a new empty list, never null.
			if (parameters == null || parameters.Count == 0) {
				return new List<TokenViewModel>();
			}

			return parameters.Select(p => new TokenViewModel(p)).ToList();
		}

		/// <summary>
		/// Each read of this property builds a new DelegateCommand bound to Delete_Execute.
		/// </summary>
		public ICommand Delete => new DelegateCommand(Delete_Execute);
		/// <summary>
		/// ParentControl wins: DeleteAction is only invoked when no parent control has been set.
		/// </summary>
		public void Delete_Execute() {
			if (ParentControl != null) {
				ParentControl.RemoveToken(this);
			} else {
				DeleteAction?.Invoke(this);
			}
		}

	}
}
