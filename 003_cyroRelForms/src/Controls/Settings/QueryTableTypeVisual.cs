/*
 * Wraps one QueryTableType value as a selectable entry in a TableHintVisual's list, so a checkbox
 * can bind to IsSelected.
 */
using cyroRel.Common.Hints;
using Nornenia.Unify.Common;
using Prism.Mvvm;

namespace cyroRel.Forms.Controls.Settings
{
	public class QueryTableTypeVisual : BindableBase
	{
		private QueryTableType _querTableType;
		private TableHintVisual _hintVisual;
		private bool _isSelected;

		public QueryTableTypeVisual(TableHintVisual hintVisual, QueryTableType queryTableType, bool isSelected = false)
		{
			_hintVisual = hintVisual;
			_querTableType = queryTableType;
			_isSelected = isSelected;
		}

		public string Name => _querTableType.ToString();
		public QueryTableType QueryTableType => _querTableType;

		public bool IsSelected
		{
			get => _isSelected;
			set
			{
				// Only a real change makes the owning TableHintVisual rebuild its hint's table
				// types from all selected entries.
				if (SetProperty(ref _isSelected, value))
				{
					_hintVisual.UpdateQueryTableTypes();
				}
			}
		}
	}
}
