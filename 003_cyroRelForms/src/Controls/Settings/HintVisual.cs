/*
 * Presents a hints object for editing. The constructor builds one TableHintVisual per contained
 * hint and picks display values for the sorted column and direction from the concrete hints type.
 * Edits to Enabled and SortedColumn are written back into the hints object and then reported to
 * the owning QueryHintsControl through UpdateValue. A change of the selected table hint only asks
 * the control to refresh its button states.
 */
using Nornenia.Unify.Common;
using Prism.Mvvm;
using System.Collections.ObjectModel;
using System.Linq;

namespace cyroRel.Forms.Controls.Settings
{
	public class HintVisual : BindableBase
	{
		private readonly QueryHintsControl _control;
		private readonly cyroRel.Common.Hints.HintsBase _hints;
		private readonly string _sortDirection;
		private bool _isEnabled;
		private string _sortedColumn;
		private bool _sortedColumnEnabled;
		private ObservableCollection<TableHintVisual> _tableHints;
		private TableHintVisual _selectedTableHintIndex;

		public HintVisual(QueryHintsControl control, cyroRel.Common.Hints.HintsBase hints)
		{
			_control = control;
			_hints = hints;
			_tableHints = new ObservableCollection<TableHintVisual>();
			_isEnabled = _hints.Enabled;
			if (_hints?.Hints?.Count > 0)
			{
				foreach (var hint in _hints.Hints)
				{
					TableHints.Add(new TableHintVisual(_control, hint));
					// Assigned on every pass, but only the first pass changes the selection,
					// because the first entry stays the same; that one change calls the control's
					// UpdateButtonStates.
					SelectedTableHintIndex = _tableHints.FirstOrDefault();
				}
			}
			if (_hints is cyroRel.Common.Hints.HintsForCount)
			{
				// Count hints show a fixed column caption that cannot be edited, and they leave
				// SortDirection null.
				_sortedColumnEnabled = false;
				_sortedColumn = "Count";
			}
			else if (_hints is cyroRel.Common.Hints.HintsForSort hintsForSort)
			{
				// A sort hint without a column shows "Default" and stays read-only; any direction
				// other than Ascending is shown as "(DESC)".
				_sortedColumnEnabled = hintsForSort.SortedColumn != null;
				_sortedColumn = _sortedColumnEnabled ? hintsForSort.SortedColumn : "Default";
				_sortDirection = (hintsForSort.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? "(ASC)" : "(DESC)");
			}
		}

		public cyroRel.Common.Hints.HintsBase Hints => _hints;

		public string SortDirection => _sortDirection;

		public bool Enabled
		{
			get => _isEnabled;
			set
			{
				if (SetProperty(ref _isEnabled, value))
				{
					_hints.SetEnabled(value);
					_control.UpdateValue();
				}
			}
		}

		public string SortedColumn
		{
			get => _sortedColumn;
			set
			{
				// When the column is not editable, only the displayed text changes and the hints
				// object and control are left alone.
				if (SetProperty(ref _sortedColumn, value) && _sortedColumnEnabled)
				{
					(_hints as cyroRel.Common.Hints.HintsForSort).SortedColumn = value;
					_control.UpdateValue();
				}
			}
		}

		public bool SortedColumnEnabled
		{
			get => _sortedColumnEnabled;
			set => SetProperty(ref _sortedColumnEnabled, value);
		}

		public ObservableCollection<TableHintVisual> TableHints
		{
			get => _tableHints;
			set => SetProperty(ref _tableHints, value);
		}

		public TableHintVisual SelectedTableHintIndex
		{
			get => _selectedTableHintIndex;
			set
			{
				if (SetProperty(ref _selectedTableHintIndex, value))
				{
					_control.UpdateButtonStates();
				}
			}
		}
	}
}
