// Stand-in for Infragistics WPF DataPresenter internals (Infragistics.WPF.DataPresenter), not served by any registry.
// Written minimally for the repo's fragment 071 (private half of Field and FieldLayout, DataPresenterBaseAutomationPeer).
namespace Infragistics.Windows.DataPresenter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Threading;

    public abstract partial class DataPresenterBase
    {
        internal static readonly DependencyProperty RecordsInViewVersionProperty =
            DependencyProperty.Register("RecordsInViewVersion", typeof(int), typeof(DataPresenterBase), new PropertyMetadata(0));

        private ViewBase currentView;
        private int groupByAreaStyleVersion;
        private int scrollCountRecalcVersion;
        private int generatedStylesVersion;
        private bool fieldChooserFieldsDirty;

        /// <summary>The texts of the presenter's messages.</summary>
        internal static string GetString(string resourceName)
        {
            switch (resourceName)
            {
                case "LE_InvalidOperationException_9":
                    return "The field already belongs to another field layout.";
                default:
                    return resourceName;
            }
        }

        /// <summary>
        /// Always a GridView in this stub, created on first use. The library's presenters take
        /// their view from their View setting (grid, card or carousel), so here every view-specific
        /// default is the grid's.
        /// </summary>
        internal ViewBase CurrentViewInternal => this.currentView ??= new GridView();

        internal bool HasFieldSettings => this.FieldSettingsIfAllocated != null;

        internal bool IsSynchronousControl => false;

        internal bool IsDataSourceAsyncPaging => this.DataSource is DataSources.AsyncPagingDataSourceBase;

        internal CustomizationHistory History { get; } = new CustomizationHistory();

        internal void BumpGroupByAreaStyleVersion() => this.groupByAreaStyleVersion++;

        internal void BumpScrollCountRecalcVersion() => this.scrollCountRecalcVersion++;

        internal void DirtyFieldChooserFields() => this.fieldChooserFieldsDirty = true;

        internal void InvalidateGeneratedStyles(bool regenerateTemplates, bool invalidateItemsHost, bool clearCachedPresenters)
        {
            this.generatedStylesVersion++;
            if (invalidateItemsHost)
                this.InvalidateItemsHost();
        }

        internal void InvalidateGeneratedStylesAsync(bool regenerateTemplates)
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => this.InvalidateGeneratedStyles(regenerateTemplates, false, false)));
        }

        internal void InvalidateItemsHost()
        {
            this.InvalidateMeasure();
        }

        /// <summary>
        /// The library raises a CellsInViewChanged notice from here. This stub raises no event; it
        /// only increments RecordsInViewVersion later, through the dispatcher.
        /// </summary>
        internal void RaiseCellsInViewChangedAsyncHelper()
        {
            this.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => this.SetValue(RecordsInViewVersionProperty, (int)this.GetValue(RecordsInViewVersionProperty) + 1)));
        }

        /// <summary>Sorts the records again after a layout's sort criteria changed.</summary>
        internal void OnSortCriteriaChanged(FieldLayout fieldLayout)
        {
            // RebuildRecords only refilters and regroups; it does not order records by the sort
            // descriptions. A sort here therefore leaves the records in source order, unlike the
            // library, which re-sorts them.
            this.RebuildRecords();
        }

        /// <summary>The record presenters shown (the stand-in creates none).</summary>
        internal List<RecordPresenter> GetRecordPresentersInView(bool includeNested, bool includeHeaders, bool includeSpecial, bool includeFixed)
        {
            return new List<RecordPresenter>();
        }
    }

    /// <summary>The view (grid, card…) of a data presenter.</summary>
    internal abstract class ViewBase
    {
        internal virtual CellClickAction DefaultCellClickAction => CellClickAction.Default;
        internal virtual CellContentAlignment DefaultCellContentAlignment => CellContentAlignment.Default;
        internal virtual LabelClickAction DefaultLabelClickAction => LabelClickAction.Default;

        internal virtual FieldLayoutTemplateGenerator GetFieldLayoutTemplateGenerator(FieldLayout fieldLayout) => new FieldLayoutTemplateGenerator(fieldLayout);
    }

    internal sealed class GridView : ViewBase
    {
        internal override LabelClickAction DefaultLabelClickAction => LabelClickAction.SortByOneFieldOnly;
    }

    /// <summary>Generates the cell and label styles of a layout.</summary>
    internal class FieldLayoutTemplateGenerator
    {
        internal FieldLayoutTemplateGenerator(FieldLayout fieldLayout)
        {
            this.FieldLayout = fieldLayout;
        }

        internal FieldLayout FieldLayout { get; }
        internal bool UseCellPresenters => true;
        internal CellContentAlignment DefaultCellContentAlignment => CellContentAlignment.LabelAboveValueAlignLeft;
        internal CellContentAlignment PrimaryFieldDefaultCellContentAlignment => CellContentAlignment.LabelAboveValueAlignLeft;

        /// <summary>One star column per visible field.</summary>
        internal ColumnDefinition[] GetCellAreaColumnDefinitions()
        {
            return this.FieldLayout.Fields.Where(f => f.Visibility == Visibility.Visible)
                .Select(f => new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }).ToArray();
        }

        internal RowDefinition[] GetCellAreaRowDefinitions()
        {
            int rows = this.FieldLayout.Fields.Count == 0 ? 1 : this.FieldLayout.Fields.Max(f => f.Row) + 1;
            return Enumerable.Range(0, rows).Select(_ => new RowDefinition { Height = GridLength.Auto }).ToArray();
        }
    }

    /// <summary>An undoable user action of a data presenter.</summary>
    internal abstract class DataPresenterAction
    {
        internal abstract bool Perform();
    }

    /// <summary>Sorts by a field as a label click does (shift adds to the sort).</summary>
    internal sealed class SortingAction : DataPresenterAction
    {
        private readonly Field field;
        private readonly bool isInGroupByArea;
        private readonly ModifierKeys modifiers;

        internal SortingAction(Field field, bool isInGroupByArea, ModifierKeys modifiers)
        {
            this.field = field;
            this.isInGroupByArea = isInGroupByArea;
            this.modifiers = modifiers;
        }

        internal override bool Perform()
        {
            var layout = this.field.Owner;
            if (layout == null)
                return false;
            var existing = layout.SortedFields.FirstOrDefault(s => s.FieldName == this.field.Name);
            var direction = existing != null && existing.Direction == System.ComponentModel.ListSortDirection.Ascending
                ? System.ComponentModel.ListSortDirection.Descending
                : System.ComponentModel.ListSortDirection.Ascending;
            if ((this.modifiers & ModifierKeys.Shift) == 0)
            {
                foreach (var s in layout.SortedFields.Where(s => !s.IsGroupBy).ToList())
                    layout.SortedFields.Remove(s);
            }
            else if (existing != null)
                layout.SortedFields.Remove(existing);

            layout.SortedFields.Add(new FieldSortDescription(this.field.Name, direction, this.isInGroupByArea || existing?.IsGroupBy == true));
            layout.DataPresenter?.OnSortCriteriaChanged(layout);
            return true;
        }
    }

    /// <summary>Runs the presenter's user actions and reports customization changes.</summary>
    internal sealed class CustomizationHistory
    {
        internal event EventHandler<CustomizationType> CustomizationsChanged;

        /// <summary>
        /// Performs the action and ignores context; nothing is kept for undo here. The library's
        /// customization history records performed actions so they can be undone.
        /// </summary>
        internal bool PerformAction(DataPresenterAction action, object context) => action.Perform();

        internal void OnCustomizationsChanged(FieldLayout fieldLayout, CustomizationType customizations)
        {
            this.CustomizationsChanged?.Invoke(fieldLayout, customizations);
        }
    }

    internal static class GridUtilities
    {
        internal delegate void MethodDelegate();

        internal static void LogDebuggerError(string message)
        {
            System.Diagnostics.Debug.WriteLine(message);
        }

        /// <summary>Sets <paramref name="property"/> unless it already has a value from some source other than its default.</summary>
        internal static void SetCurrentValueIfSourceDefault(DependencyObject target, DependencyProperty property, object value)
        {
            if (DependencyPropertyHelper.GetValueSource(target, property).BaseValueSource == BaseValueSource.Default)
                target.SetCurrentValue(property, value);
        }
    }

    public class RecordPresenter : ContentControl
    {
        public Record Record { get; set; }
    }

    public class TreeCellValuePresenter : CellValuePresenter
    {
    }
}
