/*
 * Wraps one contextor dropdown view model in a labelled display field and forwards its value,
 * clear button, prefill, popup state and disposal to it. The outer Value follows the inner one
 * both when a callback is added and on each inner change.
 */
using System.Collections.Generic;
using Nornenia.Unify.Common;
using Nornenia.Unify.Common.Search;
using cyroRel.Common.WPF;

namespace cyroRel.Forms.Controls.Display
{
	public class DisplayContextorViewModel : DisplayMultipleFieldViewModelSA, System.IDisposable
	{
		private DisplayContextorDDViewModel _contextorDD;

		public DisplayContextorViewModel(
			SearchFormAttribute attribute,
			cyroRel.Forms.Controls.SearchForm.CurrentSearchQueryViewModel searchUriVM,
			SearchOperator searchAsYouTypeOperator = SearchOperator.SearchAsYouTypeStartsWith)
			: base(true, attribute)
		{
			_contextorDD = new DisplayContextorDDViewModel(attribute, searchUriVM, searchAsYouTypeOperator);

			Add(new LabelViewModel(Localizations.LabelForSearchOperator(searchAsYouTypeOperator, attribute.AsValueType)));
			Add(_contextorDD);

			// pass up clear
			ClearButtonVM = _contextorDD.ClearButtonVM;

			// Copies the inner value when a callback is added, besides the change subscription
			// below.
			OnCallbackAdded = () =>
			{
				Value = _contextorDD.Value;
			};

			_contextorDD.OnValueChanged(sa => Value = sa);
		}

		/// <summary>
		/// The dropdown alone consumes the prefill and reports what it processed.
		/// </summary>
		public override void Prefill(List<SearchParam> prefill, out List<SearchParam> processed) { _contextorDD.Prefill(prefill, out processed); }
		public void Dispose() { _contextorDD.Dispose(); }
		public bool PopupIsOpen
		{
			get => _contextorDD.PopupIsOpen;
			set => _contextorDD.PopupIsOpen = value;
		}
	}
}
