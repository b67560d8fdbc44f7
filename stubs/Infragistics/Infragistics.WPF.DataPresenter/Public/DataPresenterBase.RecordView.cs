// Stand-in for Infragistics WPF DataPresenter (Infragistics.WPF.DataPresenter), not served by any registry: the two
// DataPresenterBase members cyroRel.Forms (003 FTDocList, KidsGridView over its DocList) calls and the stand-in lacked.
namespace Infragistics.Windows.DataPresenter
{
    using Infragistics.Windows.Controls;
    using Infragistics.Windows.DataPresenter.Events;

    public abstract partial class DataPresenterBase
    {
        /// <summary>
        /// Brings <paramref name="record"/> into view: the group-by records above it are expanded (the stand-in has no
        /// scroll viewer to move). False for no record or a record of another presenter.
        /// </summary>
        public bool BringRecordIntoView(Record record)
        {
            if (record == null || !ReferenceEquals(record.DataPresenter, this))
                return false;
            for (var parent = record.ParentRecord; parent != null; parent = parent.ParentRecord)
            {
                if (parent is GroupByRecord group && !group.IsExpanded)
                    group.SetIsExpanded(true, null);
            }
            return true;
        }

        /// <summary>
        /// Shows the field chooser in a tool window titled <paramref name="title"/> (FieldChooserOpening raised first, as
        /// ShowFieldChooser()). The stand-in's chooser has no layout selector, so the layout flags change nothing.
        /// </summary>
        public void ShowFieldChooser(FieldLayout fieldLayout, bool showSingleFieldLayout, bool showFieldLayoutSelector, string title)
        {
            var chooser = new FieldChooser { DataPresenter = this };
            var window = new ToolWindow { Content = chooser, Title = title };
            var args = new FieldChooserOpeningEventArgs(chooser, window);
            this.FieldChooserOpening?.Invoke(this, args);
            window.Show(this);
        }
    }

    /// <summary>SelectedRecordCollection.AddRange(records, clearExistingSelection, fireSelectionChangeEvent) over the stand-in's
    /// selected-records collection (003 KidsGridView "select all"): the selection is cleared first when asked, records already
    /// selected are not added twice. The collection raises its own change notifications, so the flag changes nothing.</summary>
    public static class SelectedRecordsExtensions
    {
        public static void AddRange(this System.Collections.ObjectModel.ObservableCollection<Record> selectedRecords, Record[] records, bool clearExistingSelection, bool fireSelectionChangeEvent)
        {
            System.ArgumentNullException.ThrowIfNull(selectedRecords);
            if (clearExistingSelection)
                selectedRecords.Clear();
            foreach (var record in records ?? System.Array.Empty<Record>())
            {
                if (record != null && !selectedRecords.Contains(record))
                    selectedRecords.Add(record);
            }
        }
    }
}
