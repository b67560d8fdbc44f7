/*
 * Edits one hint. The constructor checks the hint's concrete type, switches on the visibility
 * flags of the editors that type uses, and loads the hint's values into them. Each value setter
 * writes back into the hint only when its editor is visible, then calls the control's UpdateValue
 * and UpdateButtonStates. Because the constructor sets each flag before its value, these
 * write-backs already run during construction, putting the same value back into the hint unless it
 * equals the field's default. QueryTableTypeVisual entries call back into UpdateQueryTableTypes
 * when they are toggled.
 */
using cyroRel.Common.Hints;
using cyroRel.Common.Hints.Oracle;
using Nornenia.Unify.Common;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace cyroRel.Forms.Controls.Settings
{
	public class TableHintVisual : BindableBase
	{
		private readonly QueryHintsControl _control;
		private readonly HintBase _hint;
		private string _name;
		private bool _isTableTypeVisible;
		private bool _isIndexNameVisible;
		private bool _isListColumnsVisible;
		private bool _isQueryBlockNameVisible;
		private bool _isRowsNumberVisible;
		private bool _isListIndexNamesVisible;
		private bool _isTableTypesVisible;
		private string _indexName;
		private string _listColumns;
		private QueryTableType _selectedQueryTableType;
		private ObservableCollection<QueryTableTypeVisual> _queryTableTypes;
		private QueryBlockName _selectedQueryBlockName;
		private int _rowsNumber;
		private string _listIndexNames;

		public TableHintVisual(QueryHintsControl control, HintBase hint)
		{
			_control = control;
			_hint = hint;
			// The caption is the runtime type name of the hint, for example "ForceSeek" for a
			// ForceSeek hint.
			_name = _hint.GetType().Name;
			// Two distinct Index types exist, one in cyroRel.Common.Hints and one in its Oracle
			// namespace, and both are imported, so each branch names its type in full.
			if (_hint is cyroRel.Common.Hints.Index index)
			{
				IsTableTypeVisible = true;
				SelectedQueryTableType = index.TableType;
				IsIndexNameVisible = true;
				IndexName = index.IndexName;
			}
			else if (_hint is ForceSeek forceSeek)
			{
				IsTableTypeVisible = true;
				SelectedQueryTableType = forceSeek.TableType;
			}
			else if (_hint is ForceScan forceScan)
			{
				IsTableTypeVisible = true;
				SelectedQueryTableType = forceScan.TableType;
			}
			else if (_hint is OptimizeFor optimizeFor)
			{
				IsListColumnsVisible = true;
				// Column names are shown as one comma-joined string; the ListColumns setter splits
				// edited text back with ExtractFromCommaSeparated.
				ListColumns = optimizeFor.ColumnNames.ToStringJoin(",");
			}
			else if (_hint is Recompile recompile)
			{
				//nothing extra to set
			}
			else if (_hint is All_Rows all_Rows)
			{
				IsQueryBlockNameVisible = true;
				SelectedQueryBlockName = all_Rows.QueryBlockName;
			}
			else if (_hint is First_Rows first_Rows)
			{
				IsQueryBlockNameVisible = true;
				SelectedQueryBlockName = first_Rows.QueryBlockName;
				IsRowsNumberVisible = true;
				RowsNumber = first_Rows.RowsNumber;
			}
			else if (_hint is Full full)
			{
				IsTableTypeVisible = true;
				SelectedQueryTableType = full.TableType;
			}
			else if (_hint is cyroRel.Common.Hints.Oracle.Index index1)
			{
				IsTableTypeVisible = true;
				SelectedQueryTableType = index1.TableType;
				IsIndexNameVisible = true;
				IndexName = index1.IndexName;
			}
			else if (_hint is OracleMultiIndexHint oracleMultiIndexHint)
			{
				IsTableTypeVisible = true;
				SelectedQueryTableType = oracleMultiIndexHint.TableType;
				IsListIndexNamesVisible = true;
				ListIndexNames = oracleMultiIndexHint.IndexNames.ToStringJoin(",");
			}
			else if (_hint is OracleMultiTablesHint multiTables)
			{
				IsTableTypesVisible = true;
				// Creates one entry per type in the control's AllQueryTableTypes, pre-selected
				// when the hint already holds that type. Assigning the collection after the flag
				// rebuilds the hint's list in that order. For example, a hint holding C then A
				// becomes A then C when AllQueryTableTypes is A, B, C.
				QueryTableTypes = new ObservableCollection<QueryTableTypeVisual>(_control.AllQueryTableTypes.Select(q => new QueryTableTypeVisual(this, q, multiTables.TableTypes.Contains(q))));
			}
		}

		public HintBase Hint => _hint;

		public string Name
		{
			get => _name;
			set
			{
				SetProperty(ref _name, value);
			}
		}

		public bool IsTableTypeVisible
		{
			get => _isTableTypeVisible;
			set
			{
				SetProperty(ref _isTableTypeVisible, value);
			}
		}

		public bool IsIndexNameVisible
		{
			get => _isIndexNameVisible;
			set
			{
				SetProperty(ref _isIndexNameVisible, value);
			}
		}

		public bool IsListColumnsVisible
		{
			get => _isListColumnsVisible;
			set
			{
				SetProperty(ref _isListColumnsVisible, value);
			}
		}

		public bool IsQueryBlockNameVisible
		{
			get => _isQueryBlockNameVisible;
			set
			{
				SetProperty(ref _isQueryBlockNameVisible, value);
			}
		}

		public bool IsRowsNumberVisible
		{
			get => _isRowsNumberVisible;
			set
			{
				SetProperty(ref _isRowsNumberVisible, value);
			}
		}

		public bool IsListIndexNamesVisible
		{
			get => _isListIndexNamesVisible;
			set
			{
				SetProperty(ref _isListIndexNamesVisible, value);
			}
		}

		public bool IsTableTypesVisible
		{
			get => _isTableTypesVisible;
			set
			{
				SetProperty(ref _isTableTypesVisible, value);
			}
		}

		public string IndexName
		{
			get => _indexName;
			set
			{
				// The name is written into whichever Index type the hint is; other hint types only
				// keep the displayed text.
				if (SetProperty(ref _indexName, value) && _isIndexNameVisible)
				{
					if (_hint is cyroRel.Common.Hints.Index mssqlIndex)
					{
						mssqlIndex.SetIndexName(value);
					}
					else if (_hint is cyroRel.Common.Hints.Oracle.Index oracleIndex)
					{
						oracleIndex.SetIndexName(value);
					}
					_control.UpdateValue();
					_control.UpdateButtonStates();
				}
			}
		}

		public string ListColumns
		{
			get => _listColumns;
			set
			{
				if (SetProperty(ref _listColumns, value) && _isListColumnsVisible)
				{
					(_hint as OptimizeFor).SetColumnNames(value.ExtractFromCommaSeparated());
					_control.UpdateValue();
					_control.UpdateButtonStates();
				}
			}
		}

		public QueryTableType SelectedQueryTableType
		{
			get => _selectedQueryTableType;
			set
			{
				// Only these three hint types take a single TableType. For any other hint the
				// value is only displayed, though the control is still told to update.
				if (SetProperty(ref _selectedQueryTableType, value) && _isTableTypeVisible)
				{
					if (_hint is MSSQLTableHint mssqlHints)
					{
						mssqlHints.TableType = value;
					}
					else if (_hint is OracleTableHint oracleTableHints)
					{
						oracleTableHints.TableType = value;
					}
					else if (_hint is OracleMultiIndexHint oracleMultiIndexHint)
					{
						oracleMultiIndexHint.TableType = value;
					}
					_control.UpdateValue();
					_control.UpdateButtonStates();
				}
			}
		}
		public ObservableCollection<QueryTableTypeVisual> QueryTableTypes
		{
			get => _queryTableTypes;
			set
			{
				if (SetProperty(ref _queryTableTypes, value) && _isTableTypesVisible)
				{
					UpdateQueryTableTypes();
				}
			}
		}

		public QueryBlockName SelectedQueryBlockName
		{
			get => _selectedQueryBlockName;
			set
			{
				if (SetProperty(ref _selectedQueryBlockName, value) && _isQueryBlockNameVisible)
				{
					(_hint as OracleStatementHint).QueryBlockName = value;
					_control.UpdateValue();
					_control.UpdateButtonStates();
				}
			}
		}

		public int RowsNumber
		{
			get => _rowsNumber;
			set
			{
				// RowsNumber is made visible only for First_Rows hints, so the write-back targets
				// that type.
				if (SetProperty(ref _rowsNumber, value) && _isRowsNumberVisible)
				{
					(_hint as First_Rows).RowsNumber = value;
					_control.UpdateValue();
					_control.UpdateButtonStates();
				}
			}
		}

		public string ListIndexNames
		{
			get => _listIndexNames;
			set
			{
				if (SetProperty(ref _listIndexNames, value) && _isListIndexNamesVisible)
				{
					(_hint as OracleMultiIndexHint).SetIndexNames(value.ExtractFromCommaSeparated());
					_control.UpdateValue();
					_control.UpdateButtonStates();
				}
			}
		}

		/// <summary>
		/// Replaces the hint's table types with the selected entries in collection order, so
		/// deselecting every entry gives an empty list.
		/// </summary>
		public void UpdateQueryTableTypes()
		{
			(_hint as OracleMultiTablesHint).SetTableTypes(_queryTableTypes.Where(q => q.IsSelected).Select(q => q.QueryTableType).ToList());
			_control.UpdateValue();
			_control.UpdateButtonStates();
		}
	}
}
