using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.DocList;
using cyroRel.Forms.Services;
using cyroRel.Utils;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace cyroRel.Forms.Controls.IPDocList;

/// <summary>
/// The document list of the element view: lists the documents of the folder selected in the tree
/// through its <see cref="IPDocListViewModel"/> and hands the selected rows to the
/// <see cref="UIStateService"/>, from where the ribbon and the document commands read them.
/// </summary>
public partial class IPDocList
{
    private readonly IPDocListViewModel _vm;

    public IPDocList()
    {
        InitializeComponent();

        // The view model is created in XAML; the list control and its actions are handed to it.
        _vm = (IPDocListViewModel)DataContext;
        _vm.DocListControl = docList;
        _vm.RefreshUriAction ??= docList.RefreshUri;
        _vm.RefreshAllAction ??= docList.RefreshAll;
        _vm.SelectItemUris ??= SelectItemUris;

        docList.SelectedItemsChanged += docList_SelectedItemsChanged;
        docList.IsLoadingChanged += docList_IsLoadingChanged;
        docList.FieldLayoutInitialized += docList_FieldLayoutInitialized;
    }

    /// <summary>
    /// The item URIs of the selected rows become the selected documents; rows without one are left
    /// out, and an empty selection selects no document.
    /// </summary>
    private void docList_SelectedItemsChanged(object sender, SelectedItemsChangedEventArgs e)
    {
        var itemUris = new List<string>();
        if (docList.SelectedItems?.Records != null)
        {
            foreach (var record in docList.SelectedItems.Records)
            {
                var itemUri = DocList.DocList.GetItemUri(record as DataRecord);
                if (!string.IsNullOrEmpty(itemUri))
                    itemUris.Add(itemUri);
            }
        }

        UIStateService.Instance.SelectedDocumentsItemUris = itemUris;
    }

    /// <summary>
    /// When a folder starts loading, its saved layout is handed to the list, which applies it once
    /// the rows are in; when loading ends, preselected documents are selected again.
    /// </summary>
    private void docList_IsLoadingChanged(object sender, DocList.IsLoadingEventArgs e)
    {
        if (e.NewValue)
            _vm.LoadCustomization();
        _vm.IsLoadingChanged(e.NewValue);
    }

    /// <summary>
    /// Columns take caption, width and visibility from the selected folder's format (the mail
    /// columns in a mailbox); columns the format does not name are hidden, except the two icons.
    /// </summary>
    private void docList_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
    {
        if (e?.FieldLayout?.Fields == null)
            return;

        IEnumerable<FieldViewSettings> settings = UIStateService.Instance.SelectedHierarchySiteType == HierarchySiteType.MailBox
            ? HierarchyProviderService.Instance.HierarchyProvider.MailFields
            : (UIStateService.Instance.SelectedElementFormat ?? ElementFormat.GetCompleteDefaultElementFormat()).DocumentFieldViewSettings;

        foreach (var f in e.FieldLayout.Fields)
        {
            var fvs = settings?.FirstOrDefault(s => string.Equals(s.CommonName, f.Name));
            if (fvs != null)
            {
                f.Label = fvs.Caption;
                f.Width = new FieldLength(fvs.ColumnWidth);
                f.Visibility = fvs.IsVisible() ? Visibility.Visible : Visibility.Collapsed;
                if (fvs is DocumentFieldViewSettings docFvs && docFvs.Field == DocumentField.FileSize)
                    f.Settings.CellValuePresenterStyle = FindResource("FileSizeStyle2") as Style;
                else if (fvs.Format != CustomFormats.None)
                    f.Settings.CellValuePresenterStyle = DocList.DocList.InitializeField_CellValuePresenterStyleForCustomFormat(fvs.Format);
            }
            else if (f.Name.Equals("ExtensionIcon"))
            {
                f.Label = " ";
                f.Width = new FieldLength(22);
                f.Settings.CellValuePresenterStyle = FindResource("ExtensionIconStyle2") as Style;
                f.Settings.AllowHiding = AllowFieldHiding.Never;
            }
            else if (f.Name.Equals("IconItemStatus"))
            {
                DocList.DocList.InitializeField_SetupIconItemStatus(f, FindResource);
            }
            else
            {
                f.Visibility = Visibility.Collapsed;
                f.Settings.AllowHiding = AllowFieldHiding.Never;
            }
        }
    }

    /// <summary>
    /// Selects the rows of the given item URIs (case ignored) among the loaded rows, grouped rows
    /// included. In a paged list whose rows are not loaded yet, the last URI is found by its
    /// position on the server.
    /// </summary>
    private void SelectItemUris(string[] itemUris)
    {
        if (itemUris == null || itemUris.Length == 0 || docList.Records == null)
            return;

        var wanted = new HashSet<string>(itemUris, StringComparer.InvariantCultureIgnoreCase);
        var found = DataRecords(docList.Records).Where(r => wanted.Contains(DocList.DocList.GetItemUri(r) ?? string.Empty)).ToList();

        if (found.Count == 0 && _vm.IsVirtualizationEnabled && _vm.CurrentProvider != null)
        {
            var request = new DocListPageRequest
            {
                Filter = docList.GetFilter(),
                Sort = docList.GetSort(),
                PageSize = 0,
                RequestedIndex = 0,
                Uri = _vm.CurrentItemUri
            };
            // The server counts positions from 1, the records from 0.
            int index = AsyncHelpers.RunSync(() => _vm.CurrentProvider.GetDocPositionForSelect(request, itemUris.Last())) - 1;
            if (index > -1 && index < docList.Records.Count && docList.Records[index] is DataRecord record)
                found.Add(record);
        }

        if (found.Count == 0)
            return;

        docList.SelectedItems.Records.Clear();
        foreach (var record in found)
            docList.SelectedItems.Records.Add(record);
        docList.BringRecordIntoView(found[^1]);
        found[^1].IsActive = true;
    }

    private static IEnumerable<DataRecord> DataRecords(IEnumerable<Record> records) =>
        records.SelectMany(r => r is GroupByRecord group ? DataRecords(group.ChildRecords)
            : r is DataRecord data ? new[] { data } : Enumerable.Empty<DataRecord>());

    /// <summary>
    /// A double click on the active row opens its document.
    /// </summary>
    private void DRP_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
        if (sender is DataRecordPresenter presenter && presenter.IsActive && presenter.DataRecord != null)
            _vm.OpenDocument(DocList.DocList.GetItemUri(presenter.DataRecord));
    }

    /// <summary>
    /// Files and documents dropped on the list are pasted into the selected folder, where it
    /// accepts them.
    /// </summary>
    private void docList_DragOver(object sender, DragEventArgs e)
    {
        e.Effects = _vm.DragOverGrid(e);
        e.Handled = true;
    }

    private void docList_Drop(object sender, DragEventArgs e)
    {
        _vm.Drop_Execute(e);
    }

    private void docList_PreviewKeyDown(object sender, KeyEventArgs e)
    {
        if (e.Key == Key.Delete)
            _vm.DeleteDocuments();
        else if (e.Key == Key.C && Keyboard.Modifiers == ModifierKeys.Control)
            _vm.CopyToClipboard();
        else if (e.Key == Key.V && Keyboard.Modifiers == ModifierKeys.Control)
            _vm.PasteFromClipboard();
        else if (e.Key == Key.X && Keyboard.Modifiers == ModifierKeys.Control)
            _vm.CutDocuments();
    }

    /// <summary>
    /// A row gets the document menu, the area without rows the menu of the folder; an empty menu
    /// does not open.
    /// </summary>
    private void docList_ContextMenuOpening(object sender, ContextMenuEventArgs e)
    {
        bool onRow = e.OriginalSource is DependencyObject source &&
                     Infragistics.Windows.Utilities.GetAncestorFromType(source, typeof(DataRecordPresenter), true) != null;
        var items = onRow ? _vm.DocumentContextMenuItems : _vm.ContextMenuItems;

        _vm.RaiseCanExecuteContextMenus();
        ContextMenuManagerBase.CheckMenuConditions(items);
        if (items == null || !items.Any(i => i != null && i.Visibility == Visibility.Visible))
        {
            e.Handled = true;
            return;
        }

        docList.ContextMenu.ItemsSource = items;
    }
}
