/*
 * Handles a selection change of an embedded grid: in edit mode it first moves the view to the
 * chosen row and rebuilds the repeater form, then copies that row's values into the flat form
 * dictionary.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Data;
using cyroRel.Plugins.Classification.ExtraAttributes.EditorControl;
using Nornenia.Unify.Common;

namespace cyroRel.Plugins.WPF.Classification.ExtraAttributes.EditorControl
{
    public partial class EmbeddedGridColumnFactory
    {
        /// <summary>Keeps the detail form and the flat form dictionary in line with the selected grid row; with nothing
        /// selected every configured column key is cleared. Read-only grids suspend property-changed meanwhile.</summary>
        private void Grid_SelectionChanged(object s, IDictionary<string, object> expando, ObservableDictionary<string, object> dictionary)
        {
            var grid = s as DataGrid;
            if (IsReadonly)
            {
                Scope.SuspendPropertyChanged = true;
            }
            else
            {
                // Stores the whole row collection under Path before the per-column values are
                // written below.
                dictionary[Path] = Data;
                // With nothing selected the index is -1, which also passes, so the view's current
                // position moves before the first item.
                if (grid.SelectedIndex < ((ListCollectionView)_view).Count)
                {
                    _view.MoveCurrentToPosition(grid.SelectedIndex);
                    this.ctl.repeaterForm.MakeForm(true);
                }
            }

            if (grid.SelectedItem == null)
            {
                foreach (GridEditorControl.GridColumn c in Config.Columns)
                    dictionary[c.CommonName] = null;
            }
            else if (grid.SelectedIndex < Data.Count)
            {
                var current = grid.SelectedItem as IDictionary<string, object>;
                // Each expando key takes the row's own value if present, else the expando's value;
                // e.g. expando {A:1, B:2} and row {A:5} give A=5, B=2.
                foreach (var key in expando.Keys)
                {
                    if (!current.TryGetValue(key, out var val))
                        val = expando[key];
                    dictionary[key] = val;
                }
            }

            if (IsReadonly)
            {
                Scope.SuspendPropertyChanged = false;
            }
        }
    }
}
