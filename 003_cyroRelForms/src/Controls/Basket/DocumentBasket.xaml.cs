/*
 * Hosts the basket window and builds its document grid columns at run time. The constructor sets a
 * DocumentBasketViewModel as DataContext, gives it a way to close the window, and subscribes to
 * documentGrid's FieldLayoutInitialized event. When that event fires, the handler blocks while it
 * fetches element format 0 and passes its DocumentFieldViewSettings to CreateGridHeaders.
 * CreateGridHeaders clears the target layout, adds two fixed icon columns, then adds one column
 * per visible setting in ascending Order. Each setting becomes a column by mapping its
 * DocumentField to a binding name, a CLR type and an optional style key.
 */
using cyroRel.Common.WPF;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Configuration;
using cyroRel.Forms.Services;
using cyroRel.Forms.ViewModel;
using Infragistics.Windows.DataPresenter.Events;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace cyroRel.Forms.Controls.Basket;

using Infragistics.Windows.DataPresenter;
using System.Collections.Generic;

/// <summary>
/// Interaction logic for DocumentBasket.xaml
/// </summary>
public partial class DocumentBasket : CyroRelWindow
{
    private static readonly ILogger _log = Log.ForContext<DocumentBasket>();
    private readonly WindowSettings _settings;
    public HashSet<string> Attachments { get; set; }
    public DocumentBasket()
    {
        // Must run first so documentGrid and the XAML resources used by the field factories exist
        // before the handler below is attached.
        InitializeComponent();
        _settings =
            new WindowSettings(this, GetType().Name);
        // The view model fetches the format and starts a basket load in its own constructor.
        var model = new DocumentBasketViewModel(this);
        DataContext = model;
        // The view model's ClearAll and Button_Close call CloseWindow. The delegate is assigned
        // here only if nothing has set it already, so an existing one is kept.
        if (model.CloseWindow == null)
        {
            model.CloseWindow = () => this.Close();
        }
        // Columns are built when the grid initializes a field layout, not in the constructor. Each
        // time the event fires, the whole layout is rebuilt.
        documentGrid.FieldLayoutInitialized +=
            new System.EventHandler<FieldLayoutInitializedEventArgs>(documentGrid_FieldLayoutInitialized);
    }

    /// <summary>
    /// Runs on the UI thread and blocks it through AsyncHelpers.RunSync while the format with id 0
    /// is fetched. On success its column settings drive CreateGridHeaders. On failure the error is
    /// logged and this handler adds no columns.
    /// </summary>
    private void documentGrid_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
    {
        var formatResult = cyroRel.Utils.AsyncHelpers.RunSync(() => HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetByIdAsync(0));
        if (formatResult.IsSuccess)
        {
            CreateGridHeaders(formatResult.Result.DocumentFieldViewSettings);
        }
        else
        {
            _log.Error("Failed getting DefaultFormat");
        }
    }

    /// <summary>
    /// Fixed column bound to ExtensionIcon with a blank header. Minimum, maximum and cell width are
    /// all pinned to 22, and filtering and grouping are off. FindResource throws if
    /// extensionIconStyle cannot be found, unlike the TryFindResource call used for configurable
    /// columns.
    /// </summary>
    public Field CreateIconField()
    {
        return new Field("ExtensionIcon", " ")
        {
            Width = new FieldLength(22),
            Settings =
            {
                AllowRecordFiltering = false,
                AllowGroupBy = false,
                CellMaxWidth = 22,
                CellWidth=22,
                CellMinWidth=22,
                CellValuePresenterStyle = FindResource("extensionIconStyle") as Style
            }
        };
    }

    /// <summary>
    /// Looks in the first field layout only. First throws InvalidOperationException when no field
    /// is named ExtensionIcon, so call this only after CreateGridHeaders has added that field.
    /// </summary>
    public Field GetIconField()
    {
        return documentGrid.FieldLayouts[0].Fields.First(v => v.Name.Equals("ExtensionIcon"));
    }

    /// <summary>
    /// An empty style key leaves CellValuePresenterStyle untouched. A key that TryFindResource
    /// cannot resolve, or that resolves to something other than a Style, sets it to null instead of
    /// throwing.
    /// </summary>
    public Field CreateGridField(string fieldName, Type fieldType, string fieldLabel, int columnWidth, string style)
    {
        var result = new Field(fieldName, fieldType, fieldLabel);
        if (!String.IsNullOrEmpty(style))
        {
            result.Settings.CellValuePresenterStyle = TryFindResource(style) as Style;
        }
        // columnWidth comes straight from the setting's ColumnWidth and is converted by the
        // ToFieldLength extension.
        result.Width = columnWidth.ToFieldLength(); ;
        return result;
    }

    /// <summary>
    /// Returns the layout whose Description matches LayoutName, or else the grid's only layout if
    /// it has exactly one. With no layouts, or several that don't match, it returns a new
    /// FieldLayout that is not in documentGrid.FieldLayouts, so fields added to it are not attached
    /// to the grid here.
    /// </summary>
    internal FieldLayout GetFieldLayout(string LayoutName)
    {
        var layout = documentGrid.FieldLayouts.FirstOrDefault(x => x.Description == LayoutName);
        if (layout != null)
        {
            return layout;
        }

        if (documentGrid.FieldLayouts.Count == 1)
        {
            return documentGrid.FieldLayouts.ElementAt(0);
        }

        return new FieldLayout();
    }

    internal void CreateGridHeaders(List<DocumentFieldViewSettings> list)
    {
        // OrderBy is stable, so settings with equal Order keep their incoming sequence. For
        // example, Orders 3, 1, 3 give columns 1, 3, 3, with the two 3s in list order. A null list
        // throws here before the layout is touched.
        var sorted = list.OrderBy(v => v.Order).ToList();
        var defaulGrid = GetFieldLayout("HierarchyDocumentVisual");
        // Clearing first makes the rebuild repeatable: each FieldLayoutInitialized call replaces
        // the columns instead of appending duplicates.
        defaulGrid.Fields.Clear();
        // The two icon columns always come first, whatever Order values the settings carry.
        defaulGrid.Fields.Add(CreateIconField());
        defaulGrid.Fields.Add(CreateIconItemStatus());
        foreach (var setting in sorted)
        {
            // Settings for which IsVisible returns false get no column at all, rather than a
            // hidden one.
            if (setting.IsVisible())
            {
                defaulGrid.Fields.Add(CreateGridField(setting));
            }
        }
    }

    /// <summary>
    /// Status icon column with a blank header that sizes itself and that the user cannot hide.
    /// FindResource throws if itemStatusStyle is absent.
    /// </summary>
    public Field CreateIconItemStatus()
    {
        return new Field("IconItemStatus", " ")
        {
            Width = FieldLength.Auto,
            Settings =
            {
                AllowRecordFiltering = false,
                AllowGroupBy = false,
                CellValuePresenterStyle = FindResource("itemStatusStyle") as Style,
                AllowHiding = AllowFieldHiding.Never
            }
        };
    }

    /// <summary>
    /// Each listed case binds to the enum member's own name, so the bound record needs a property
    /// of that name. Dates map to DateTime, NumberN to decimal, FileSize to long, Status to int,
    /// and the rest to string. Only date, number and file size columns get a style key, which is
    /// the member name plus GridStyle. Example: Field FileSize, Caption "Size", ColumnWidth 80
    /// gives a long column bound to FileSize, labelled Size, using FileSizeGridStyle, width 80.
    /// </summary>
    public Field CreateGridField(DocumentFieldViewSettings setting)
    {
        string bindingName = String.Empty;
        string style = String.Empty;
        Type type = typeof(Object);
        string fieldLabel = setting.Caption;
        int columnWidth = setting.ColumnWidth;
        // A DocumentField value with no case here keeps an empty binding name, the object type and
        // no style, and still becomes a column.
        switch (setting.Field)
        {
            case DocumentField.WebDavName: 
                bindingName = DocumentField.WebDavName.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.ExportCode: 
                bindingName = DocumentField.ExportCode.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.CreationDate: 
                bindingName = DocumentField.CreationDate.ToString(); 
                type = typeof(DateTime); 
                style = "CreationDateGridStyle"; 
                break;
            case DocumentField.ModifiedDate: 
                bindingName = DocumentField.ModifiedDate.ToString(); 
                type = typeof(DateTime); 
                style = "ModifiedDateGridStyle"; 
                break;
            case DocumentField.FileName: 
                bindingName = DocumentField.FileName.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.FileSize: 
                bindingName = DocumentField.FileSize.ToString(); 
                type = typeof(long); 
                style = "FileSizeGridStyle"; 
                break;
            case DocumentField.Description: 
                bindingName = DocumentField.Description.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Keywords: 
                bindingName = DocumentField.Keywords.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Warnings: 
                bindingName = DocumentField.Warnings.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Message: 
                bindingName = DocumentField.Message.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Status: 
                bindingName = DocumentField.Status.ToString(); 
                type = typeof(int); 
                break;
            case DocumentField.Date1: 
                bindingName = DocumentField.Date1.ToString(); 
                type = typeof(DateTime); 
                style = "Date1GridStyle"; 
                break;
            case DocumentField.Date2: 
                bindingName = DocumentField.Date2.ToString(); 
                type = typeof(DateTime); 
                style = "Date2GridStyle"; 
                break;
            case DocumentField.Date3: 
                bindingName = DocumentField.Date3.ToString(); 
                type = typeof(DateTime); 
                style = "Date3GridStyle"; 
                break;
            case DocumentField.Date4: 
                bindingName = DocumentField.Date4.ToString(); 
                type = typeof(DateTime); 
                style = "Date4GridStyle"; 
                break;
            case DocumentField.Date5: 
                bindingName = DocumentField.Date5.ToString(); 
                type = typeof(DateTime); 
                style = "Date5GridStyle"; 
                break;
            case DocumentField.Date6: 
                bindingName = DocumentField.Date6.ToString(); 
                type = typeof(DateTime); 
                style = "Date6GridStyle"; 
                break;
            case DocumentField.Date7: 
                bindingName = DocumentField.Date7.ToString(); 
                type = typeof(DateTime); 
                style = "Date7GridStyle"; 
                break;
            case DocumentField.Date8: 
                bindingName = DocumentField.Date8.ToString(); 
                type = typeof(DateTime); 
                style = "Date8GridStyle"; 
                break;
            case DocumentField.Date9: 
                bindingName = DocumentField.Date9.ToString(); 
                type = typeof(DateTime); 
                style = "Date9GridStyle"; 
                break;
            case DocumentField.Date10: 
                bindingName = DocumentField.Date10.ToString(); 
                type = typeof(DateTime); 
                style = "Date10GridStyle"; 
                break;
            case DocumentField.Number1: 
                bindingName = DocumentField.Number1.ToString(); 
                type = typeof(decimal); 
                style = "Number1GridStyle"; 
                break;
            case DocumentField.Number2: 
                bindingName = DocumentField.Number2.ToString(); 
                type = typeof(decimal); 
                style = "Number2GridStyle"; 
                break;
            case DocumentField.Number3: 
                bindingName = DocumentField.Number3.ToString(); 
                type = typeof(decimal); 
                style = "Number3GridStyle"; 
                break;
            case DocumentField.Number4: 
                bindingName = DocumentField.Number4.ToString(); 
                type = typeof(decimal); 
                style = "Number4GridStyle"; 
                break;
            case DocumentField.Number5: 
                bindingName = DocumentField.Number5.ToString(); 
                type = typeof(decimal); 
                style = "Number5GridStyle"; 
                break;
            case DocumentField.Number6: 
                bindingName = DocumentField.Number6.ToString(); 
                type = typeof(decimal); 
                style = "Number6GridStyle"; 
                break;
            case DocumentField.Number7: 
                bindingName = DocumentField.Number7.ToString(); 
                type = typeof(decimal); 
                style = "Number7GridStyle"; 
                break;
            case DocumentField.Number8: 
                bindingName = DocumentField.Number8.ToString(); 
                type = typeof(decimal); 
                style = "Number8GridStyle"; 
                break;
            case DocumentField.Number9: 
                bindingName = DocumentField.Number9.ToString(); 
                type = typeof(decimal); 
                style = "Number9GridStyle"; 
                break;
            case DocumentField.Number10: 
                bindingName = DocumentField.Number10.ToString(); 
                type = typeof(decimal); 
                style = "Number10GridStyle"; 
                break;
            case DocumentField.Number11: 
                bindingName = DocumentField.Number11.ToString(); 
                type = typeof(decimal); 
                style = "Number11GridStyle"; 
                break;
            case DocumentField.Number12: 
                bindingName = DocumentField.Number12.ToString(); 
                type = typeof(decimal); 
                style = "Number12GridStyle"; 
                break;
            case DocumentField.Number13: 
                bindingName = DocumentField.Number13.ToString(); 
                type = typeof(decimal); 
                style = "Number13GridStyle"; 
                break;
            case DocumentField.Number14: 
                bindingName = DocumentField.Number14.ToString(); 
                type = typeof(decimal); 
                style = "Number14GridStyle"; 
                break;
            case DocumentField.Number15: 
                bindingName = DocumentField.Number15.ToString(); 
                type = typeof(decimal); 
                style = "Number15GridStyle"; 
                break;
            case DocumentField.Text1: 
                bindingName = DocumentField.Text1.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Text2: 
                bindingName = DocumentField.Text2.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Text3: 
                bindingName = DocumentField.Text3.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Text4: 
                bindingName = DocumentField.Text4.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Text5: 
                bindingName = DocumentField.Text5.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Text6: 
                bindingName = DocumentField.Text6.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Text7: 
                bindingName = DocumentField.Text7.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Text8: 
                bindingName = DocumentField.Text8.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Text9: 
                bindingName = DocumentField.Text9.ToString(); 
                type = typeof(string); 
                break;
            case DocumentField.Text10: 
                bindingName = DocumentField.Text10.ToString(); 
                type = typeof(string); 
                break;
        }
        // Caption and ColumnWidth pass through unchanged from the setting.
        return CreateGridField(bindingName, type, fieldLabel, columnWidth, style);
    }

    /// <summary>
    /// Brings the window to the foreground once it has loaded.
    /// </summary>
    private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
    {
        this.Activate();
    }
}
