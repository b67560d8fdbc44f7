/*
 * Opens a WPF window that lists the documents related to one document in an Infragistics
 * hierarchical grid, builds the grid's columns from a fetched format, and can export the grid to
 * an Excel file. Initialize must run first: it loads the document, creates and initializes the
 * view model, hands it the close and export callbacks, sets the DataContext and title, and
 * subscribes the Loaded and FieldLayoutInitialized handlers. Once the window loads, the view model
 * searches for relations. When the grid creates a field layout, the columns are added in a fixed
 * order: icon, status, relation and breadcrumb columns, then the visible configured fields sorted
 * by Order, then a Children field for nested rows.
 */
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using cyroRel.API;
using cyroRel.Common.WPF;
using cyroRel.Resources;
using cyroRel.Utils;
using Microsoft.Win32;
using Nornenia.Unify.Common;
using Prism.Events;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Nornenia.Unify.CommonItemURI;
using Infragistics.Documents.Excel;
using Infragistics.Windows.DataPresenter.ExcelExporter;
using System.Windows;
using System.Windows.Media;
using cyroRel.Forms.Controls.Related.Utils;
using Localization = cyroRel.Resources.Localization;

namespace cyroRel.Forms.Controls.Related.Documents
{
	/// <summary>
	/// Interaction logic for RelatedDocumentsWindow.xaml
	/// </summary>
	public partial class RelatedDocumentsWindow : CyroRelWindow
    {
        /// <summary>
        /// One static logger, tagged with this window's type, is shared by all instances.
        /// </summary>
        private static readonly Serilog.ILogger _log = Serilog.Log.ForContext<RelatedDocumentsWindow>();

        public HashSet<string> Attachments { get; set; }
        /// <summary>
        /// The three injected services are checked in the constructor, so they are never null
        /// afterwards; they are passed on to the view model in Initialize.
        /// </summary>
        private readonly IHierarchyProvider _hierarchyProvider;
        private readonly IEventAggregator _eventAggregator;
        private readonly IRelatedFactory _rf;

        /// <summary>
        /// Stays null until Initialize creates it; btnReloadRelations_Click and the Loaded handler
        /// rely on it being set.
        /// </summary>
        private RelatedDocumentsViewModel _vm;

        public RelatedDocumentsWindow(IHierarchyProvider hierarchyProvider,
            IEventAggregator eventAggregator,
            IRelatedFactory relatedFactory)
        {
            InitializeComponent();
            // Each dependency is null-checked right after InitializeComponent, so a missing
            // service throws ArgumentNullException naming that parameter.
            _hierarchyProvider = hierarchyProvider ?? throw new ArgumentNullException(nameof(hierarchyProvider));
            _eventAggregator = eventAggregator ?? throw new ArgumentNullException(nameof(eventAggregator));
            _rf = relatedFactory ?? throw new ArgumentNullException(nameof(relatedFactory));
        }

        /// <summary>
        /// Returns false, leaving the window without a DataContext or handlers, when the document
        /// cannot be fetched or the view model fails to initialize. It returns true only after all
        /// wiring is done, so a caller should show the window only on true.
        /// </summary>
        public async Task<bool> Initialize(ItemURI documentItemURIorShortcut)
        {
            // The fetched document is needed only for its WebDavName in the title; a null result
            // stops setup before any view model is created.
            var document = await _rf.ItemFetcher.GetDocument(this, documentItemURIorShortcut);
            if (document == null)
                return false;

            _vm = new RelatedDocumentsViewModel(documentItemURIorShortcut, this, _hierarchyProvider, _eventAggregator, _rf);
            // If view-model initialization fails, the method returns before DataContext, the
            // callbacks and the event handlers are set up.
            if (!await _vm.Initialize())
                return false;

            // A close action already set by the view model is kept; only a missing one is replaced
            // with a lambda that closes this window.
            if (_vm.CloseWindow == null)
                _vm.CloseWindow = () => { Close(); };

            // Lets the view model trigger the Excel export that lives in this window, since the
            // export needs direct access to documentGrid.
            _vm.ExportAction = exportToExcel;

            DataContext = _vm;
            // The localized title is a format string whose first placeholder receives the
            // document's WebDavName.
            this.Title = string.Format(Localization.RelatedDocuments_Title, document.WebDavName);

            // Relation search starts only after the window has loaded, so it runs once the
            // DataContext and grid are in place, and again on every later Loaded event.
            Loaded += (s, e) => { _vm.FindAllRelations(); };


            // Column creation is deferred to this event so that columns are built when the grid
            // creates its layout for the bound data.
            documentGrid.FieldLayoutInitialized += documentGrid_FieldLayoutInitialized;

            return true;
        }

        /// <summary>
        /// Brings the window to the foreground once it has loaded.
        /// </summary>
        private void CyroRelWindow_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Activate();
        }

        /// <summary>
        /// Fetches the format and builds the columns for the layout that was just initialized. When
        /// no format comes back, the error is logged and the layout gets no columns from this
        /// handler.
        /// </summary>
        private void documentGrid_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            try
            {
                // The event handler is synchronous, so the async fetch is run to completion here
                // and the UI thread waits until it finishes.
                var format = AsyncHelpers.RunSync(() => _rf.ItemFetcher.GetElementFormat(this, 0));
                if (format != null)
                {
                    CreateGridHeaders(format.DocumentFieldViewSettings, e.FieldLayout);
                }
                else
                {
                    _log.Error("Failed getting DefaultFormat");
                }
            }
            catch
            {
                // The bare throw rethrows the original exception with its stack trace; nothing is
                // handled here.
                throw;
            }            
        }


        /// <summary>
        /// Fixed 22-pixel column with a blank label that cannot be filtered, grouped or resized.
        /// WPF FindResource throws when the key is not found, and "as Style" yields null if the
        /// resource is not a Style.
        /// </summary>
        public Field CreateIconField()
        {
            return new Field("ExtensionIcon", " ")
            {
                Width = new FieldLength(22),
                Settings = { AllowRecordFiltering = false, AllowGroupBy = false, AllowResize = false, CellValuePresenterStyle = FindResource("extensionIconStyle") as Style }
            };
        }


        /// <summary>
        /// Width scales with the largest icon count found anywhere in the tree: 3 icons give 3 × 22
        /// = 66 pixels. Hiding is set to Never so the column stays present.
        /// </summary>
        public Field CreateIconItemStatus()
        {
            var maxOfShownIcons = getMaxNumberOfShownIcons();
            return new Field("IconItemStatus", " ")
            {
                Width = new FieldLength(maxOfShownIcons * 22),
                Settings =
                {
                    AllowResize = false,
                    AllowRecordFiltering = false,
                    AllowGroupBy = false,
                    CellValuePresenterStyle = FindResource("itemStatusStyle") as Style,
                    AllowHiding = AllowFieldHiding.Never
                }
            };
        }

        /// <summary>
        /// Blank-labelled column whose cells are drawn by the "breadcrumbStyle" resource.
        /// </summary>
        public Field CreateBreadcrumbField()
        {
            return new Field("Breadcrumb", " ")
            {
                Settings =
                {
                    CellValuePresenterStyle = FindResource("breadcrumbStyle") as Style
                }
            };
        }


        /// <summary>
        /// Shared builder for the configured columns. An empty or null style name keeps the grid's
        /// default cell presenter; otherwise the named resource is looked up.
        /// </summary>
        public Field CreateGridField(string fieldName, Type fieldType, string fieldLabel, int columnWidth, string style)
        {
            var field = new Field(fieldName, fieldType, fieldLabel);
            if (!string.IsNullOrEmpty(style))
            {
                field.Settings.CellValuePresenterStyle = this.FindResource(style) as Style;
            }
            field.Width = columnWidth.ToFieldLength();
            return field;
        }

        /// <summary>
        /// Looks up a layout by its Description. If none matches but the grid has exactly one
        /// layout, that one is used. Otherwise a new FieldLayout is returned that is not part of
        /// documentGrid.FieldLayouts.
        /// </summary>
        internal FieldLayout GetFieldLayout(string LayoutName)
        {
            var fl = documentGrid.FieldLayouts.FirstOrDefault(x => x.Description == LayoutName);

            if (fl != null)
                return fl;
            else if (documentGrid.FieldLayouts.Count == 1)
                return documentGrid.FieldLayouts.ElementAt(0);
            else
                return new FieldLayout();

        }

        /// <summary>
        /// Runs at most once per layout: a layout that already has fields is left as it is, so
        /// raising the event again does not add duplicate columns.
        /// </summary>
        internal void CreateGridHeaders(List<DocumentFieldViewSettings> list, FieldLayout fieldLayout)
        {
            // A null layout is resolved by the name "HierarchyDocumentVisualWithChildren", the
            // same name exportToExcel looks up.
            if (fieldLayout == null)
                fieldLayout = GetFieldLayout("HierarchyDocumentVisualWithChildren");

            if (fieldLayout.Fields.Any())
                return;

            fieldLayout.Fields.Clear();

            // The icon column must be added first: exportToExcel hides Fields[0] on the assumption
            // that it is this column.
            fieldLayout.Fields.Add(CreateIconField());
            fieldLayout.Fields.Add(CreateIconItemStatus());
            fieldLayout.Fields.Add(new Field("Relation"));
            fieldLayout.Fields.Add(CreateBreadcrumbField());

            // OrderBy is a stable sort, so settings with equal Order keep their order in the list.
            // Only settings whose IsVisible returns true get a column.
            foreach (var setting in list.OrderBy(v => v.Order))
            {
                if (setting.IsVisible())
                    fieldLayout.Fields.Add(CreateGridField(setting));
            }            

            //Add Children field to show recursive
            var childField = new Field("Children");
            // Added last so the child rows are tied to the Children field and show as nested
            // records under each row.
            fieldLayout.Fields.Add(childField);
        }

        /// <summary>
        /// Counts over every row at every depth, not only the top level, so the status column is
        /// wide enough for any nested row.
        /// </summary>
        private int getMaxNumberOfShownIcons()
        {
            // When the data source is not this kind of sequence, "as" yields null and the
            // recursive enumerator produces no items.
            var items = documentGrid.DataSource as IEnumerable<HierarchyDocumentVisualWithChildren>;
            return enumerateElementsRecursive(items).Select(a => a.IconItemStatus.NumberOfIconsShown).Max();
        }

        /// <summary>
        /// Depth-first, parent before children. For A with children B and C, where B has child D,
        /// it yields A, B, D, C. A null collection at any level yields nothing, and the recursion
        /// depth equals the depth of the tree.
        /// </summary>
        private IEnumerable<HierarchyDocumentVisualWithChildren> enumerateElementsRecursive(IEnumerable<HierarchyDocumentVisualWithChildren> elements)
        {
            if (elements == null)
                yield break;

            foreach (var element in elements)
            {
                yield return element;
                foreach (var e in enumerateElementsRecursive(element.Children))
                    yield return e;
            }
        }

        /// <summary>
        /// Turns one configured document field into a column. The column name is the enum member's
        /// name, its data type depends on the field kind, and date and number fields get their own
        /// style named after the field. Caption and width come from the setting unchanged.
        /// </summary>
        public Field CreateGridField(DocumentFieldViewSettings setting)
        {
            var fieldName = string.Empty;
            var style = string.Empty;
            var type = typeof(object);

            var lable = setting.Caption;
            var columnWidth = setting.ColumnWidth;
            // A DocumentField value without a case here keeps the defaults: an empty name, type
            // object and no style.
            switch (setting.Field)
            {
                // Identifier and name fields are plain string columns without a style.
                case DocumentField.ClientId:
                    fieldName = DocumentField.ClientId.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.ClientName:
                    fieldName = DocumentField.ClientName.ToString();
                    type = typeof(string);
                    break;
                // Date fields use DateTime and a per-field style key such as
                // "CreationDateGridStyle".
                case DocumentField.CreationDate:
                    fieldName = DocumentField.CreationDate.ToString();
                    type = typeof(DateTime);
                    style = "CreationDateGridStyle";
                    break;
                case DocumentField.ModifiedDate:
                    fieldName = DocumentField.ModifiedDate.ToString();
                    type = typeof(DateTime);
                    style = "ModifiedDateGridStyle";
                    break;
                case DocumentField.DocumentType:
                    fieldName = DocumentField.DocumentType.ToString();
                    type = typeof(string);
                    break;
                // File size is a long column with its own style, "FileSizeGridStyle".
                case DocumentField.FileSize:
                    fieldName = DocumentField.FileSize.ToString();
                    type = typeof(long);
                    style = "FileSizeGridStyle";
                    break;
                case DocumentField.Id:
                    fieldName = DocumentField.Id.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.OutboundCommunication:
                    fieldName = DocumentField.OutboundCommunication.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.OwnerDisplayName:
                    fieldName = DocumentField.OwnerDisplayName.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.OwnerId:
                    fieldName = DocumentField.OwnerId.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.PackageNo:
                    fieldName = DocumentField.PackageNo.ToString();
                    type = typeof(string);
                    break;
                // Version is the one int column and has no style.
                case DocumentField.Version:
                    fieldName = DocumentField.Version.ToString();
                    type = typeof(int);
                    break;
                // Date1 to Date10 follow one pattern: DateTime type and the key "DateNGridStyle"
                // for DateN.
                case DocumentField.Date1:
                    fieldName = DocumentField.Date1.ToString();
                    type = typeof(DateTime);
                    style = "Date1GridStyle";
                    break;
                case DocumentField.Date2:
                    fieldName = DocumentField.Date2.ToString();
                    type = typeof(DateTime);
                    style = "Date2GridStyle";
                    break;
                case DocumentField.Date3:
                    fieldName = DocumentField.Date3.ToString();
                    type = typeof(DateTime);
                    style = "Date3GridStyle";
                    break;
                case DocumentField.Date4:
                    fieldName = DocumentField.Date4.ToString();
                    type = typeof(DateTime);
                    style = "Date4GridStyle";
                    break;
                case DocumentField.Date5:
                    fieldName = DocumentField.Date5.ToString();
                    type = typeof(DateTime);
                    style = "Date5GridStyle";
                    break;
                case DocumentField.Date6:
                    fieldName = DocumentField.Date6.ToString();
                    type = typeof(DateTime);
                    style = "Date6GridStyle";
                    break;
                case DocumentField.Date7:
                    fieldName = DocumentField.Date7.ToString();
                    type = typeof(DateTime);
                    style = "Date7GridStyle";
                    break;
                case DocumentField.Date8:
                    fieldName = DocumentField.Date8.ToString();
                    type = typeof(DateTime);
                    style = "Date8GridStyle";
                    break;
                case DocumentField.Date9:
                    fieldName = DocumentField.Date9.ToString();
                    type = typeof(DateTime);
                    style = "Date9GridStyle";
                    break;
                case DocumentField.Date10:
                    fieldName = DocumentField.Date10.ToString();
                    type = typeof(DateTime);
                    style = "Date10GridStyle";
                    break;
                // Number1 to Number15 are decimal columns, each with the style key
                // "NumberNGridStyle".
                case DocumentField.Number1:
                    fieldName = DocumentField.Number1.ToString();
                    type = typeof(decimal);
                    style = "Number1GridStyle";
                    break;
                case DocumentField.Number2:
                    fieldName = DocumentField.Number2.ToString();
                    type = typeof(decimal);
                    style = "Number2GridStyle";
                    break;
                case DocumentField.Number3:
                    fieldName = DocumentField.Number3.ToString();
                    type = typeof(decimal);
                    style = "Number3GridStyle";
                    break;
                case DocumentField.Number4:
                    fieldName = DocumentField.Number4.ToString();
                    type = typeof(decimal);
                    style = "Number4GridStyle";
                    break;
                case DocumentField.Number5:
                    fieldName = DocumentField.Number5.ToString();
                    type = typeof(decimal);
                    style = "Number5GridStyle";
                    break;
                case DocumentField.Number6:
                    fieldName = DocumentField.Number6.ToString();
                    type = typeof(decimal);
                    style = "Number6GridStyle";
                    break;
                case DocumentField.Number7:
                    fieldName = DocumentField.Number7.ToString();
                    type = typeof(decimal);
                    style = "Number7GridStyle";
                    break;
                case DocumentField.Number8:
                    fieldName = DocumentField.Number8.ToString();
                    type = typeof(decimal);
                    style = "Number8GridStyle";
                    break;
                case DocumentField.Number9:
                    fieldName = DocumentField.Number9.ToString();
                    type = typeof(decimal);
                    style = "Number9GridStyle";
                    break;
                case DocumentField.Number10:
                    fieldName = DocumentField.Number10.ToString();
                    type = typeof(decimal);
                    style = "Number10GridStyle";
                    break;
                case DocumentField.Number11:
                    fieldName = DocumentField.Number11.ToString();
                    type = typeof(decimal);
                    style = "Number11GridStyle";
                    break;
                case DocumentField.Number12:
                    fieldName = DocumentField.Number12.ToString();
                    type = typeof(decimal);
                    style = "Number12GridStyle";
                    break;
                case DocumentField.Number13:
                    fieldName = DocumentField.Number13.ToString();
                    type = typeof(decimal);
                    style = "Number13GridStyle";
                    break;
                case DocumentField.Number14:
                    fieldName = DocumentField.Number14.ToString();
                    type = typeof(decimal);
                    style = "Number14GridStyle";
                    break;
                case DocumentField.Number15:
                    fieldName = DocumentField.Number15.ToString();
                    type = typeof(decimal);
                    style = "Number15GridStyle";
                    break;
                // Text1 to Text15 are unstyled string columns.
                case DocumentField.Text1:
                    fieldName = DocumentField.Text1.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text2:
                    fieldName = DocumentField.Text2.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text3:
                    fieldName = DocumentField.Text3.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text4:
                    fieldName = DocumentField.Text4.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text5:
                    fieldName = DocumentField.Text5.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text6:
                    fieldName = DocumentField.Text6.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text7:
                    fieldName = DocumentField.Text7.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text8:
                    fieldName = DocumentField.Text8.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text9:
                    fieldName = DocumentField.Text9.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text10:
                    fieldName = DocumentField.Text10.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text11:
                    fieldName = DocumentField.Text11.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text12:
                    fieldName = DocumentField.Text12.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text13:
                    fieldName = DocumentField.Text13.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text14:
                    fieldName = DocumentField.Text14.ToString();
                    type = typeof(string);
                    break;
                case DocumentField.Text15:
                    fieldName = DocumentField.Text15.ToString();
                    type = typeof(string);
                    break;
            }

            // The style string may be empty here, which tells the builder to keep the default cell
            // presenter.
            return CreateGridField(fieldName, type, lable, columnWidth, style);
        }

        /// <summary>
        /// Asks for a target file and returns without changes if the dialog is cancelled. It then
        /// hides the icon column, sets a red bold label format and writes the grid to the chosen
        /// path in Strict Open XML format.
        /// </summary>
        protected void exportToExcel()
        {
            var sfd = new SaveFileDialog();
            sfd.Filter = "Excel File|*.xlsx";
            if (sfd.ShowDialog() != true)
                return;
            // Uses the same layout lookup as CreateGridHeaders, so it finds the layout whose
            // columns were built there.
            var mainFieldLayout = GetFieldLayout("HierarchyDocumentVisualWithChildren");
            // Index 0 is the icon column because CreateGridHeaders adds it first; a layout whose
            // fields were ordered differently would hide another column.
            mainFieldLayout.Fields[0].Visibility = System.Windows.Visibility.Hidden; //Hides Icon field
            var f = new FormatSettings();
            f.FontColor = Colors.Red;
            f.FontWeight = FontWeights.Bold;
            // The label format is attached to the grid's FieldSettings, so header cells in the
            // exported sheet appear in red bold.
            DataPresenterExcelExporter.SetExcelLabelFormatSettings(this.documentGrid.FieldSettings, f);
            var exporter = new DataPresenterExcelExporter();
            // Export writes the file to the path chosen in the dialog; any exception from the
            // exporter propagates to the caller.
            exporter.Export(this.documentGrid, sfd.FileName, WorkbookFormat.StrictOpenXml);
        }

        #region ViewmodelActions
        private void btnCloseClick()
        {
            Close();
        }

        /// <summary>
        /// Runs the relation search again through the view model, which exists only after
        /// Initialize has succeeded.
        /// </summary>
        private void btnReloadRelations_Click(object s, System.Windows.RoutedEventArgs e)
        {
            _vm.FindAllRelations();
        }
        #endregion
    }
}
