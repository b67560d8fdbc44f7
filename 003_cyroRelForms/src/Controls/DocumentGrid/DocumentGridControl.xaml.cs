/*
 * Code-behind for a WPF document grid built on a data presenter. It builds the grid's column
 * layouts from view settings, loads and saves the user's grid layout, and turns mouse, keyboard,
 * drag-drop and context-menu input into calls on view models. The control's own DataContext is a
 * DocumentGridViewModel, but most input handlers act on whatever DocumentGridBaseViewModel the
 * inner grid's DataContext holds, and the event aggregator delivers field-chooser, jump-to and
 * activate requests. Column building runs on the dispatcher: find or create a FieldLayout by
 * Description, clear it, add two icon columns, then one column per setting. Left-button down,
 * mouse move and left-button up share the pressed record and start point to decide between
 * dragging, keeping a multi-selection and narrowing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Controls.Charts;
using Infragistics.Windows.Controls;
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using cyroRel.API;
using cyroRel.Common;
using cyroRel.Common.WPF.Services.ContextMenuManager;
using cyroRel.Forms.Controls.DataGrid;
using cyroRel.Forms.View;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Events;

namespace cyroRel.Forms.Controls.DocumentGrid
{
    /// <summary>
    /// Interaction logic for DocumentGridControl.xaml
    /// </summary>
    public partial class DocumentGridControl
    {
        /// <summary>
        /// Shared by all instances; every log line in this class goes through it, with errors
        /// logged and swallowed instead of rethrown.
        /// </summary>
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger(typeof(DocumentGridControl));

        /// <summary>
        /// The time in milliseconds for judging whether the second mouse click was valid for the double click event 
        /// </summary>
        private int _doubleClickTimeInMilliSec;

        /// <summary>
        /// The time when the user clicked the first time on a record
        /// </summary>
        private DateTime _firstClickedRecordTime;

        // for Jumping to Document
        private DateTime _jumpToFirstTime;
        /// <summary>
        /// The character typed on the previous key press, paired with _jumpToFirstTime; it is what
        /// a quick second key press passes to the jump window.
        /// </summary>
        private string _jumpToFirstChar;
        /// <summary>
        /// Window in milliseconds within which a second typed key opens the jump window instead of
        /// selecting by the first letter again.
        /// </summary>
        public const double JumpToOpenTimeSpanInMilliSec = 1000;

        /// <summary>
        /// Screen-relative position of the last left-button press on a record, compared in
        /// DRP_PreviewMouseMove against the system drag distances.
        /// </summary>
        private Point _startPoint;
        /// <summary>
        /// True only while DRP_PreviewMouseMove is inside its StartDragDrop call; during that time
        /// the drag handlers of this grid refuse the drop.
        /// </summary>
        private bool _isDragging;

        #region autoReapply Layout
        /// <summary>
        /// Holds the single pending retry of a failed layout load; a new layout request stops it so
        /// an older layout cannot be reapplied over a newer one.
        /// </summary>
        private DispatcherTimer _reapplyTimer;
        #endregion

        // ContextMenu managment
        private bool _emptyMenuDocuments;
        /// <summary>
        /// Set by the cell-area context menu handler, which runs before the grid's own handler for
        /// the same right click, and reset by the grid handler; it tells the grid handler which
        /// menu list to judge.
        /// </summary>
        private bool _wasCellCTX;

        /// <summary>
        /// Reads the user's Windows double-click interval in milliseconds, so the click timing
        /// below follows the system setting rather than a fixed value.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetDoubleClickTime")]
        private static extern uint GetDoubleClickTime();

        /// <summary>
        /// Exposes the drag flag; DRP_PreviewMouseMove starts a drag only while it is false.
        /// </summary>
        public bool IsDragging
        {
            get { return _isDragging; }
            set { _isDragging = value; }
        }

        /// <summary>
        /// Builds the view model before InitializeComponent, so the DataContext is already in place
        /// when the XAML tree is created and first bound.
        /// </summary>
        public DocumentGridControl()
        {
            // The view model gets both the application's main view model and this control, so it
            // can call back into the grid.
            var threadCtrl = new DocumentGridViewModel(MainViewModel.Instance, this);
            DataContext = threadCtrl;

            // initialize the GUI
            InitializeComponent();

            // Read once per control; a later change to the system setting is seen only by controls
            // created after it.
            _doubleClickTimeInMilliSec = (int)GetDoubleClickTime(); // to calculate with the WIN32 method, automatically adapt to user changes
            // Seeds the click clock so the first press is timed against control creation and not
            // against DateTime.MinValue.
            _firstClickedRecordTime = DateTime.Now;

            // The jump-to and activate handlers marshal onto the dispatcher themselves, so these
            // events may be published from any thread; the field chooser handler calls the grid
            // directly.
            EventAggregatorService.Instance.EventAggregator.GetEvent<FieldChooserOpenCommandAction>().Subscribe(fieldChooserOpen);
            EventAggregatorService.Instance.EventAggregator.GetEvent<JumpToDoc>().Subscribe(o => JumpToDoc(o));
            EventAggregatorService.Instance.EventAggregator.GetEvent<DocumentActivateCurrentSelectedDoc>().Subscribe(o => ActivateSelectedDoc());
        }

        /// <summary>
        /// Handler for the field chooser event; it opens the grid's column chooser, whose ordering
        /// is set in documentGrid_FieldChooserOpening.
        /// </summary>
        private void fieldChooserOpen(object obj)
        {
            documentGrid.ShowFieldChooser();
        }

        /// <summary>
        /// Applies a saved layout string to the grid, with one delayed retry if loading throws.
        /// </summary>
        private void vmcyroRel_RequestApplyCustomLayout(string layout)
        {
            #region autoReapply Layout
            // Any pending retry from an earlier request is cancelled first; for example, if layout
            // A fails and layout B arrives 200 ms later, A's retry due at 500 ms never runs and B
            // is applied instead.
            if (_reapplyTimer != null && _reapplyTimer.IsEnabled)
            {
                _reapplyTimer.Stop();
            }
            #endregion

            // A failure is logged and not rethrown, so the caller never sees it; the grid keeps
            // whatever layout it had.
            try
            {
                documentGrid.LoadCustomizations(layout);
            }
            catch (Exception ex)
            {
                // Each failure creates a fresh timer, and the request's layout string is captured
                // in the Tick lambda so the retry applies the same layout.
                _log.MyError("Error while LoadCustomizations, retrying once", ex); //Log exception

                #region autoReapply Layout
                // DispatcherTimer ticks on the UI thread, so the retry can touch the grid
                // directly; the 500 ms delay gives the grid time to finish what it was doing.
                _reapplyTimer = new DispatcherTimer();
                _reapplyTimer.Interval = TimeSpan.FromMilliseconds(500);
                _reapplyTimer.Tick += (s, e) => _reapplyTimer_Tick(s, e, layout);
                _reapplyTimer.Start();
                #endregion
            }
        }

        #region autoReapply Layout
        /// <summary>
        /// Runs at most once per timer: the timer is stopped before loading, and a second failure
        /// is only logged, so there is never a third attempt.
        /// </summary>
        private void _reapplyTimer_Tick(object sender, EventArgs e, string layout)
        {
            // The sender is the timer that ticked, so stopping it keeps this retry from repeating
            // every 500 ms.
            DispatcherTimer timer = sender as DispatcherTimer;
            if (timer != null)
            {
                timer.Stop();
            }
            // A failure here is final; the grid keeps the layout it had before the failed load.
            try
            {
                documentGrid.LoadCustomizations(layout);
            }
            catch (Exception ex)
            {
                _log.MyError("Error while LoadCustomizations, giving up", ex); //Log exception
            }
        }
        #endregion

        /// <summary>
        /// Returns the grid's current layout as a string; it blocks the calling thread until the UI
        /// thread has produced it.
        /// </summary>
        private string vmcyroRel_RequestDocumentGridLayout()
        {
            //get the current gridlayout
            string layout = string.Empty;
            // Invoke runs synchronously, so the captured local is filled before return; it starts
            // as an empty string only so the lambda can assign it.
            Helper.CurrentDispatcher.Invoke(() =>
            {
                layout = documentGrid.SaveCustomizations(false);
            });
            return layout;
        }

        /// <summary>
        /// Gives the view model the ItemURIs of the records currently in view, in grid order, by
        /// reusing GetDocumentItemsCurrentView.
        /// </summary>
        private List<ItemURI> vmcyroRel_RequestDocItemURIs()
        {
            // Each ItemURI is built from the document's ItemUri value; the result is a new list,
            // so the caller may change it freely.
            return GetDocumentItemsCurrentView().Select(x => new ItemURI(x.HierarchyDocument.ItemUri)).ToList();
        }

        /// <summary>
        /// Creates NORNENIA column definition for gridview
        /// </summary>
        public void CreateNORNENIAGridHeaders(CreateNORNENIAGridHeadersPayload payload)
        {
            // Render priority lets pending layout and render work finish before the fields are
            // rebuilt; the caller waits because Invoke is synchronous.
            Helper.CurrentDispatcher.Invoke(() =>
            {
                // The layout is looked up or created under the mailbox key, so mail columns never
                // overwrite the document layout.
                var f = GetClearFieldLayout(DocumentGridViewModel.FIELDLAYOUT_MAILBOX_KEY);

                //use fields only if not already defined
                if (f.IsInitialized)
                {
                    modfieldsNORNENIA(payload, f);
                }
            }, DispatcherPriority.Render);
        }

        /// <summary>
        /// Rebuilds the document columns from scratch: two fixed icon columns, then one column per
        /// setting that has any visibility flag, all in row 0.
        /// </summary>
        private void modfieldsCyroRel(CreatecyroRelGridHeadersPayload payload, FieldLayout f)
        {
            // Running column index; the icons take 0 and 1, so the first payload field lands in
            // column 2.
            int col = 0;

            //clear all
            f.Fields.Clear();

            #region 1. item for icon display
            // The icon columns are always added first, whatever the payload holds, including an
            // empty payload.
            var item = CreateIconField();
            item.Row = 0;
            item.Column = col++;
            f.Fields.Add(item);

            var item2 = CreateIconItemStatus();
            item2.Row = 0;
            item2.Column = col++;
            f.Fields.Add(item2);
            #endregion

            // Settings with no visibility flag at all get no column. Settings with a flag other
            // than DocumentGrid still get a column, but CreateGridField collapses it, so it keeps
            // its column index and the user can show it later. Columns follow Order: settings with
            // Order 5, 1, 3 land in columns 4, 2, 3.
            foreach (var dfvs in payload.DocumentFieldViewSettings.Where(x => x.Visibility.HasAnyFlag()).OrderBy(x=>x.Order))
            {
                // Unknown DocumentField values still produce a field, with an empty name and type
                // object.
                Field item3 = CreateGridField(dfvs);
                item3.Row = 0;
                item3.Column = col++;

                // the default filter operator is set explicitly for these formats only
                switch (dfvs.Format)
                {
                    case CustomFormats.Text_Text:
                    case CustomFormats.Number_IntegerNumber:
                    case CustomFormats.Number_DecimalNumberOneDecimal:
                    case CustomFormats.Number_DecimalNumberTwoDecimal:
                    case CustomFormats.Number_CurrencyEuroTwoDecimal:
                    case CustomFormats.Number_CurrencyDollarTwoDecimal:
                    case CustomFormats.Number_DecimalNumberThreeDecimal:
                    case CustomFormats.Number_CurrencyEuroThreeDecimal:
                    case CustomFormats.Number_CurrencyDollarThreeDecimal:
                        // Contains replaces the grid's default filter operator, so typing into
                        // these columns' filter cells matches substrings; dates and every other
                        // format keep the grid's own default.
                        item3.Settings.FilterOperatorDefaultValue = ComparisonOperator.Contains;
                        break;
                    default:
                        // leave the filtering operator blank for the UI to decide
                        break;
                }

                f.Fields.Add(item3);
            }
            // The log lists the names of every setting in the payload, including those filtered
            // out above.
            _log.Debug( () => "modfieldsCyroRel: fields added='" + payload.DocumentFieldViewSettings.Select(x => x.CommonName).ToList().ToStringEx() + "'");
        }


        /// <summary>
        /// Same column scheme as modfieldsCyroRel, but the mail fields keep their payload order and
        /// invisible ones get no column at all.
        /// </summary>
        private void modfieldsNORNENIA(CreateNORNENIAGridHeadersPayload payload, FieldLayout f)
        {
            // Column counter as in modfieldsCyroRel: the icons take 0 and 1, and no index is given
            // here to the mail fields.
            int col = 0;

            //clear all
            f.Fields.Clear();

            #region 1. item for icon display
            var item = CreateIconField();
            item.Row = 0;
            item.Column = col++;
            f.Fields.Add(item);

            var item2 = CreateIconItemStatus();
            item2.Row = 0;
            item2.Column = col++;
            f.Fields.Add(item2);
            #endregion

            // Columns follow the payload order, and a hidden setting adds nothing, unlike the
            // document variant, which adds collapsed columns.
            foreach (var mailFieldViewSettings in payload.MailFieldViewSettings.Where(x => x.IsVisible()))
            {
                // The field's value type decides the column's CLR type, so the grid sorts and
                // filters dates and numbers by value rather than as text.
                var typeEnum = MailFieldViewSettings.Type(mailFieldViewSettings.Field);

                // We need this information to do typed GridCells
                Type type = typeof(string);
                // Only DateTime columns get a named cell style; any other type passes an empty
                // string, which CreateGridField treats as no style.
                string style = "";
                switch (typeEnum)
                {
                    case TypeEnum.String:
                        type = typeof(string);
                        break;
                    case TypeEnum.DateTime:
                        type = typeof(DateTime);
                        style = "DateTimeGridStyle";
                        break;
                    case TypeEnum.Number:
                        type = typeof(int);
                        break;
                    case TypeEnum.NotSet:
                    default:
                        break;
                }

                // Create new field in this column
                var item3 = CreateGridField(mailFieldViewSettings.Field.ToString().ToUpper(), type, mailFieldViewSettings.Caption, mailFieldViewSettings.ColumnWidth, style, Visibility.Visible);

                // Set default current filter operator
                if (type == typeof(string))
                {
                    // Only string columns get Contains as the default filter operator; dates and
                    // numbers keep the grid's default.
                    item3.Settings.FilterOperatorDefaultValue = ComparisonOperator.Contains;
                }

                // Add it
                f.Fields.Add(item3);
            }

            // sort descending
            f.SortedFields.Clear();
            // After every rebuild the mail view sorts newest first by ReceivedDate; the field name
            // is upper-cased the same way as the created field names, so the sort can match the
            // RECEIVEDDATE column.
            var sortdescription = new FieldSortDescription { Direction = System.ComponentModel.ListSortDirection.Descending, FieldName = MailField.ReceivedDate.ToString().ToUpper() };
            f.SortedFields.Add(sortdescription);
            _log.Debug("modfieldsNORNENIA: fields added"); 
        }

        public void CreatecyroRelGridHeaders(CreatecyroRelGridHeadersPayload payload)
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                //find fieldlayout
                var f = GetClearFieldLayout(DocumentGridViewModel.FIELDLAYOUT_DOCUMENT_KEY);

                //use fields only if not already defined
                if (f.IsInitialized)
                {
                    modfieldsCyroRel(payload, f);
                }
            }, DispatcherPriority.Render);
        }

        /// <summary>
        /// Despite its name it never clears anything: an existing layout with this Description is
        /// returned as is, and clearing happens in the modfields methods. Description works as the
        /// lookup key, so each key has at most one layout created here.
        /// </summary>
        internal FieldLayout GetClearFieldLayout(string LayoutName)
        {
            FieldLayout fieldLayout = null;

            // The first match wins, so layouts with the same Description added elsewhere would
            // leave all but the first unused here.
            FieldLayout existingFieldLayout = documentGrid.FieldLayouts.FirstOrDefault(x => x.Description == LayoutName);

            // log ruturn code
            if (existingFieldLayout != null)
            {
                _log.Debug(() =>string.Format("found fieldlayout for LayoutName='{0}'", LayoutName.ToStringEx()));
                return existingFieldLayout;
            }

            // create new fieldlayout
            fieldLayout = new FieldLayout();

            // set description as identifier
            fieldLayout.Description = LayoutName;

            // add to dataGrid
            documentGrid.FieldLayouts.Add(fieldLayout);

            _log.Debug(()=> string.Format("created new fieldlayout for LayoutName='{0}'", LayoutName.ToStringEx()));

            return fieldLayout;
        }

        public List<HierarchyDocumentVisual> GetDocumentItemsCurrentView()
        {
            var result = new List<HierarchyDocumentVisual>();

            // Three ways to list the visible records. With filtering allowed, only records passing
            // the current filters count. Otherwise, with grouping allowed, group rows are walked
            // down to their data rows. Otherwise the current top-level records are taken as they
            // are. Data items that are not HierarchyDocumentVisual become null entries, since `as`
            // is used.
            if (documentGrid.FieldSettings.AllowRecordFiltering.Value)
            {
                foreach (DataRecord record in documentGrid.RecordManager.GetFilteredInDataRecords())
                {
                    result.Add(record.DataItem as HierarchyDocumentVisual);
                }
            }
            else
            {
                // AllowGroupBy is checked for null before reading its value; a null setting falls
                // through to the flat record list.
                if (documentGrid.FieldSettings.AllowGroupBy != null && documentGrid.FieldSettings.AllowGroupBy.Value)
                {
                    foreach (DataRecord record in GetDataRecordWhenGroupByIsEnabled(documentGrid.RecordManager.Current))
                    {
                        result.Add(record.DataItem as HierarchyDocumentVisual);
                    }
                }
                else
                {
                    foreach (DataRecord record in documentGrid.RecordManager.Current)
                    {
                        result.Add(record.DataItem as HierarchyDocumentVisual);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Walks the record tree depth first and returns the data rows in display order; for groups
        /// A(doc1, doc2) and B(doc3) the result is doc1, doc2, doc3.
        /// </summary>
        private List<DataRecord> GetDataRecordWhenGroupByIsEnabled(RecordCollectionBase collection)
        {
            List<DataRecord> result = new List<DataRecord>();

            foreach (Record record in collection)
            {
                // Exact type comparison: subclasses of GroupByRecord or DataRecord, and any other
                // record kinds, are skipped, not walked or returned.
                if (record.GetType() == typeof(GroupByRecord))
                {
                    result.AddRange(GetDataRecordWhenGroupByIsEnabled(((GroupByRecord)record).ChildRecords));
                }
                else if (record.GetType() == typeof(DataRecord))
                {
                    result.Add(record as DataRecord);
                }
            }
            return result;
        }

        /// <summary>
        /// Creates a column with the file extension icon
        /// </summary>
        /// <returns></returns>
        public Field CreateIconField()
        {
            // The same value is used for the column width and the cell minimum, maximum and width,
            // so the icon column cannot be resized away from 22 pixels.
            double iconwidth = 22;

            // The field name must match the "ExtensionIcon" check in
            // DRP_PreviewMouseLeftButtonDown; the blank label keeps the header empty, and the user
            // can neither hide, filter nor group by it.
            Field item = new Field("ExtensionIcon", " ")
            {
                Width = new FieldLength(iconwidth),
                Settings =
                {
                    AllowRecordFiltering = false, // Disables the filtering dropdown
                    AllowGroupBy = false, // Disables the "Group By" dropdown menu
                    CellMaxWidth = iconwidth,
                    CellWidth = iconwidth,
                    CellMinWidth = iconwidth,
                    CellValuePresenterStyle = FindResource("extensionIconStyle") as Style,
                    AllowHiding = AllowFieldHiding.Never,
                }
            };
            return item;
        }

        public Field CreateIconItemStatus()
        {
            // Auto width sizes the status column to its content; the name "IconItemStatus" is also
            // tested in DRP_PreviewMouseLeftButtonDown to exclude it from click selection.
            Field item = new Field("IconItemStatus", " ")
            {
                Width = new FieldLength(FieldLength.Auto),
                Settings =
                {
                    AllowRecordFiltering = false, // Disables the filtering dropdown
                    AllowGroupBy = false, // Disables the "Group By" dropdown menu
                    CellValuePresenterStyle = FindResource("itemStatusStyle") as Style,
                    AllowHiding = AllowFieldHiding.Never
                }
            };
            return item;
        }

        #region CreateGridHelper
        /// <summary>
        /// Creates a new DataGrid field with the given parameters
        /// </summary>
        public Field CreateGridField(string fieldName, Type fieldType, string fieldLabel, double width, string style, Visibility visibility)
        {
            // Builds one typed column; every other column-building path in this file ends here.
            Field field = new Field(fieldName, fieldType, fieldLabel);
            // An empty or null style name skips the lookup; a non-empty name that is not a Style
            // resource leaves the presenter style null after the `as` cast.
            if (!string.IsNullOrEmpty(style))
            {
                field.Settings.CellValuePresenterStyle = FindResource(style) as Style;
            }
            // The width is applied as a fixed pixel length, not Auto.
            field.Width = new FieldLength(width);
            field.Visibility = visibility;
            return field;
        }

        public Field CreateGridField(DocumentFieldViewSettings setting)
        {

            // An empty name and the object type remain only for DocumentField values not listed in
            // the switch below.
            string fieldName = string.Empty;
            string style = string.Empty;

            // datagrid will evaluate RawFieldValue.ToString() already!
            Type fieldType = typeof(object);

            // we take the existing caption as we can not create from the field name itself (caption is needed in ini file!)
            string fieldLabel = setting.Caption;

            double width = setting.ColumnWidth;

            // Each listed field uses its enum name as the field name. Dates and numbers get a
            // value type plus a named style, and text fields get string with no style; for example
            // Number3 yields name "Number3", type decimal and style "Number3GridStyle".
            switch (setting.Field)
            {
                case DocumentField.SourcePath:
                    fieldName = DocumentField.SourcePath.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.SourcePathTags:
                    fieldName = DocumentField.SourcePathTags.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.CreationDate:
                    fieldName = DocumentField.CreationDate.ToString();
                    fieldType = typeof(DateTime);
                    style = "CreationDateGridStyle";
                    break;
                case DocumentField.ModifiedDate:
                    fieldName = DocumentField.ModifiedDate.ToString();
                    fieldType = typeof(DateTime);
                    style = "ModifiedDateGridStyle";
                    break;
                case DocumentField.DocTitle:
                    fieldName = DocumentField.DocTitle.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.FileSize:
                    fieldName = DocumentField.FileSize.ToString();
                    fieldType = typeof(Int64);
                    style = "FileSizeGridStyle";
                    break;
                case DocumentField.SourceAccount:
                    fieldName = DocumentField.SourceAccount.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Owner:
                    fieldName = DocumentField.Owner.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.OwnerGroups:
                    fieldName = DocumentField.OwnerGroups.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.ItemStatusHash:
                    fieldName = DocumentField.ItemStatusHash.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.ItemStatus:
                    fieldName = DocumentField.ItemStatus.ToString();
                    fieldType = typeof(int);
                    break;
                case DocumentField.Date1:
                    fieldName = DocumentField.Date1.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date1GridStyle";
                    break;
                case DocumentField.Date2:
                    fieldName = DocumentField.Date2.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date2GridStyle";
                    break;
                case DocumentField.Date3:
                    fieldName = DocumentField.Date3.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date3GridStyle";
                    break;
                case DocumentField.Date4:
                    fieldName = DocumentField.Date4.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date4GridStyle";
                    break;
                case DocumentField.Date5:
                    fieldName = DocumentField.Date5.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date5GridStyle";
                    break;
                case DocumentField.Date6:
                    fieldName = DocumentField.Date6.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date6GridStyle";
                    break;
                case DocumentField.Date7:
                    fieldName = DocumentField.Date7.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date7GridStyle";
                    break;
                case DocumentField.Date8:
                    fieldName = DocumentField.Date8.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date8GridStyle";
                    break;
                case DocumentField.Date9:
                    fieldName = DocumentField.Date9.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date9GridStyle";
                    break;
                case DocumentField.Date10:
                    fieldName = DocumentField.Date10.ToString();
                    fieldType = typeof(DateTime);
                    style = "Date10GridStyle";
                    break;
                case DocumentField.Number1:
                    fieldName = DocumentField.Number1.ToString();
                    fieldType = typeof(decimal);
                    style = "Number1GridStyle";
                    break;
                case DocumentField.Number2:
                    fieldName = DocumentField.Number2.ToString();
                    fieldType = typeof(decimal);
                    style = "Number2GridStyle";
                    break;
                case DocumentField.Number3:
                    fieldName = DocumentField.Number3.ToString();
                    fieldType = typeof(decimal);
                    style = "Number3GridStyle";
                    break;
                case DocumentField.Number4:
                    fieldName = DocumentField.Number4.ToString();
                    fieldType = typeof(decimal);
                    style = "Number4GridStyle";
                    break;
                case DocumentField.Number5:
                    fieldName = DocumentField.Number5.ToString();
                    fieldType = typeof(decimal);
                    style = "Number5GridStyle";
                    break;
                case DocumentField.Number6:
                    fieldName = DocumentField.Number6.ToString();
                    fieldType = typeof(decimal);
                    style = "Number6GridStyle";
                    break;
                case DocumentField.Number7:
                    fieldName = DocumentField.Number7.ToString();
                    fieldType = typeof(decimal);
                    style = "Number7GridStyle";
                    break;
                case DocumentField.Number8:
                    fieldName = DocumentField.Number8.ToString();
                    fieldType = typeof(decimal);
                    style = "Number8GridStyle";
                    break;
                case DocumentField.Number9:
                    fieldName = DocumentField.Number9.ToString();
                    fieldType = typeof(decimal);
                    style = "Number9GridStyle";
                    break;
                case DocumentField.Number10:
                    fieldName = DocumentField.Number10.ToString();
                    fieldType = typeof(decimal);
                    style = "Number10GridStyle";
                    break;
                case DocumentField.Number11:
                    fieldName = DocumentField.Number11.ToString();
                    fieldType = typeof(decimal);
                    style = "Number11GridStyle";
                    break;
                case DocumentField.Number12:
                    fieldName = DocumentField.Number12.ToString();
                    fieldType = typeof(decimal);
                    style = "Number12GridStyle";
                    break;
                case DocumentField.Number13:
                    fieldName = DocumentField.Number13.ToString();
                    fieldType = typeof(decimal);
                    style = "Number13GridStyle";
                    break;
                case DocumentField.Number14:
                    fieldName = DocumentField.Number14.ToString();
                    fieldType = typeof(decimal);
                    style = "Number14GridStyle";
                    break;
                case DocumentField.Number15:
                    fieldName = DocumentField.Number15.ToString();
                    fieldType = typeof(decimal);
                    style = "Number15GridStyle";
                    break;
                case DocumentField.Text1:
                    fieldName = DocumentField.Text1.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text2:
                    fieldName = DocumentField.Text2.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text3:
                    fieldName = DocumentField.Text3.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text4:
                    fieldName = DocumentField.Text4.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text5:
                    fieldName = DocumentField.Text5.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text6:
                    fieldName = DocumentField.Text6.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text7:
                    fieldName = DocumentField.Text7.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text8:
                    fieldName = DocumentField.Text8.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text9:
                    fieldName = DocumentField.Text9.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text10:
                    fieldName = DocumentField.Text10.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text11:
                    fieldName = DocumentField.Text11.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text12:
                    fieldName = DocumentField.Text12.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text13:
                    fieldName = DocumentField.Text13.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text14:
                    fieldName = DocumentField.Text14.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.Text15:
                    fieldName = DocumentField.Text15.ToString();
                    fieldType = typeof(string);
                    break;
                default:
                    break;
            }
            // Visible only if the DocumentGrid flag is set; a setting shown only elsewhere gets a
            // collapsed column.
            var visibility = setting.Visibility.HasFlag(DocumentVisibility.DocumentGrid) ? Visibility.Visible : Visibility.Collapsed;

            // The caption from the setting becomes the header label, and the width is the
            // setting's column width.
            return CreateGridField(fieldName, fieldType, fieldLabel, width, style, visibility);
        }
        #endregion

        #region Document GridView Events
        /// <summary>
        /// Handles context menus for the grid as a whole. When the cell-area handler ran first for
        /// this click, only its result counts; otherwise the grid-level menu items decide whether
        /// the menu opens.
        /// </summary>
        private void documentGrid_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // _wasCellCTX == false is a ContextMenu Event for DataGrid!
            if (!_wasCellCTX)
            {
                // This only repeats the value tested above; the flag set by a cell click is reset
                // in the cell branch below, so later openings on empty grid space come here.
                _wasCellCTX = false;

                // The menu lists come from the control's own view model, not from the inner grid's
                // DataContext.
                var viewModel = DataContext as DocumentGridViewModel;
                if (viewModel == null)
                {
                    return;
                }

                // Runs each item's conditions before the visible-item count is taken.
                ContextMenuManagerBase.CheckMenuConditions(viewModel.SelectedDocumentGrid.ContextMenuItems);

                // Open menu only if items are visible
                if (viewModel.SelectedDocumentGrid.ContextMenuItems != null && viewModel.SelectedDocumentGrid.ContextMenuItems.Count(i => i != null && i.Visibility == Visibility.Visible) == 0)
                {
                    // Marking the event handled cancels the menu; a null item list does not cancel
                    // it.
                    e.Handled = true;
                }
            }
            // _wasCellCTX == true DataRecordCellArea ContextMenuOpening is calling first
            else
            {
                // Resets the flag so the next right click on empty grid space takes the grid-level
                // branch.
                _wasCellCTX = false;
                if (_emptyMenuDocuments)
                {
                    //no Menu available -> do not open menu
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Runs for right clicks on a record's cell area, before documentGrid_ContextMenuOpening
        /// for the same click, and only records whether the document menu has anything visible.
        /// </summary>
        private void DRCA_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var viewModel = DataContext as DocumentGridViewModel;
            if (viewModel == null)
            {
                return;
            }
            // Item conditions are evaluated here so the Visibility values counted below are
            // current.
            ContextMenuManagerBase.CheckMenuConditions(viewModel.SelectedDocumentGrid.DocumentContextMenuItems);

            // Check if the Menu has items. Needed for handling the parent's Menu
            if (viewModel.SelectedDocumentGrid.DocumentContextMenuItems != null)
            {
                // The flags are set only when the list exists; with a null list _wasCellCTX stays
                // false and the grid handler judges the grid-level list.
                _emptyMenuDocuments = viewModel.SelectedDocumentGrid.DocumentContextMenuItems.Count(i => i != null && i.Visibility == Visibility.Visible) == 0;

                _wasCellCTX = true;
            }
        }

        /// <summary>
        /// Rewires the grid when its view model changes: every field layout is dropped, so headers
        /// must be built again, and the URI request event moves from the old view model to the new
        /// one.
        /// </summary>
        private void documentGrid_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Clearing first means no columns from the previous view model survive; the next
            // Create...GridHeaders call recreates its layout under its key.
            documentGrid.FieldLayouts.Clear();

            // Only the old document view model is unsubscribed, which matches the only
            // subscription made below.
            var oldVMCyroRel = e.OldValue as DocumentGridcyroRelViewModel;
            if (oldVMCyroRel != null)
            {
                oldVMCyroRel.RequestDocItemURIs -= vmcyroRel_RequestDocItemURIs;
            }

            // The new view model is read from the grid's current DataContext rather than from
            // e.NewValue.
            var newVM = documentGrid.DataContext as DocumentGridBaseViewModel;
            if (newVM != null)
            {
                var newVMCyroRel = newVM as DocumentGridcyroRelViewModel;
                if (newVMCyroRel != null)
                {
                    newVMCyroRel.RequestDocItemURIs += vmcyroRel_RequestDocItemURIs;
                    // Each known view model type is told it is now visible.
                    newVMCyroRel.IsVisible(true);
                }

                var newVMPAM = newVM as DocumentGridNORNENIAViewModel;
                if (newVMPAM != null)
                {
                    newVMPAM.IsVisible(true);
                }
            }

            //adjust field naming
            documentGrid.FieldSettings.LabelTextAlignment = TextAlignment.Left;
            // Header labels are set after rewiring, on every DataContext change.
            documentGrid.FieldSettings.LabelTextTrimming = TextTrimming.CharacterEllipsis;
            documentGrid.FieldSettings.LabelTextWrapping = TextWrapping.NoWrap;
        }

        /// <summary>
        /// While this grid's own drag is running the drop is refused, otherwise the grid's view
        /// model decides the drop effect.
        /// </summary>
        private void documentGrid_DragEnter(object sender, DragEventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            // Shows a no-drop cursor for a drag started from this grid; the event is marked
            // handled either way.
            if (_isDragging)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                DocumentGridBaseViewModel viewModel = documentGrid.DataContext as DocumentGridBaseViewModel;
                if (viewModel != null)
                {
                    e.Effects = viewModel.DragOverGrid(e);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same rules as DragEnter, repeated for each move so the effect follows the view model's
        /// current answer.
        /// </summary>
        private void documentGrid_DragOver(object sender, DragEventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            if (_isDragging)
            {
                e.Effects = DragDropEffects.None;
            }
            else
            {
                DocumentGridBaseViewModel viewModel = documentGrid.DataContext as DocumentGridBaseViewModel;
                if (viewModel != null)
                {
                    e.Effects = viewModel.DragOverGrid(e);
                }
            }
            e.Handled = true;
        }

        /// <summary>
        /// Drops are passed to the grid's view model only when no drag from this grid is running.
        /// </summary>
        private void documentGrid_Drop(object sender, DragEventArgs e)
        {
            if (sender == null)
            {
                return;
            }
            if (_isDragging)
            {
            }
            else
            {
                DocumentGridBaseViewModel viewModel = documentGrid.DataContext as DocumentGridBaseViewModel;
                if (viewModel != null)
                {
                    viewModel.Drop_Execute(e);
                }
            }
        }

        /// <summary>
        /// Keeps the field chooser in step with the grid's column order instead of its own
        /// ordering.
        /// </summary>
        private void documentGrid_FieldChooserOpening(object sender, FieldChooserOpeningEventArgs e)
        {
            // we show the fields in the order they appear in the grid
            e.FieldChooser.FieldDisplayOrder = FieldChooserDisplayOrder.SameAsDataPresenter;
        }
        #endregion

        #region Document GridView PreviewKeyDown
        /// <summary>
        /// Keys reach the grid's view model before the grid itself handles them. None of these
        /// branches marks the event handled, so the grid still processes every key afterwards.
        /// </summary>
        private void documentGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            DocumentGridBaseViewModel viewModel = documentGrid.DataContext as DocumentGridBaseViewModel;
            if (viewModel != null)
            {
                // Delete triggers a delete whatever modifiers are held.
                if (e.Key == System.Windows.Input.Key.Delete)
                {
                    viewModel.DeleteDocuments();
                }
                else if (e.Key == System.Windows.Input.Key.C && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // this copies the selected documents to the clipboard
                    viewModel.CopyToClipboard();
                }
                else if (e.Key == System.Windows.Input.Key.V && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // this pastes the documents, specified in the clipboard, to the selected folder
                    viewModel.PasteFromClipboard();
                }
                else if (e.Key == System.Windows.Input.Key.X && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // this cuts the documents from the selected folder
                    viewModel.CutDocuments();
                }
                else if (e.Key == System.Windows.Input.Key.A && Keyboard.Modifiers == ModifierKeys.Control)
                {
                    // select (ctrl) all documents
                    documentGrid.SelectedItems.Records.Clear();
                    // Selects every top-level record of the grid; the old selection is cleared
                    // first so the set is exactly those records.
                    documentGrid.SelectedItems.Records.AddRange(documentGrid.Records.ToArray());
                }
                else
                {
                    // ignore keys typed into a filter cell
                    TextBox tb = Keyboard.FocusedElement as TextBox;
                    // The Ctrl shortcuts need Ctrl alone, so Ctrl+Shift+C and similar combinations
                    // land here and are treated as typed characters.
                    if (tb == null || !(tb.DataContext is FilterRecord))
                    {
                        // Key to Char
                        SelectDocForKey(e.Key, viewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Turns a typed key into a letter jump: a single key selects the first document matching
        /// that character, and a second key within one second opens the jump window instead.
        /// </summary>
        private void SelectDocForKey(Key k, DocumentGridBaseViewModel vm)
        {
            // convert this key to a character -> ignore cursor keys, F keys, ...
            char c = ' ';
            // A failed conversion is logged and leaves c as a space, which the check below treats
            // as no character.
            try
            {
                c = KeyEventUtility.GetCharFromKey(k);
            }
            catch (Exception e)
            {
                _log.Exception(e, string.Format("Error convertion on Key to char='{0}'", k)); //Log exception
            }

            // exit if conversion failed
            if (c == ' ' || char.IsControl(c)) { return; }

            // make to string
            var cChar = c.ToString();

            //create timespan
            var tsJumpTimeSpan = new TimeSpan(DateTime.Now.Ticks - _jumpToFirstTime.Ticks);

            // The jump window is seeded with the previous key's character, not the current one;
            // typing "a" then "b" within 1000 ms opens it with "a". The field starts at
            // DateTime.MinValue, so the very first key press always takes the select path.
            if (tsJumpTimeSpan.TotalMilliseconds < JumpToOpenTimeSpanInMilliSec)
            {
                // open popup
                JumpToWindow jumpToWindow = JumpToWindow.CreateForDocument(_jumpToFirstChar);

                // owner window!
                Helper.SetWindowOwner(jumpToWindow);

                // show
                jumpToWindow.Show();
            }
            else
            {
                // select the first matching document
                TrySelectDocByName(vm, cChar);
            }

            //save to jump to
            _jumpToFirstTime = DateTime.Now;
            // Both values are stored after either branch, so every key press restarts the
            // one-second window.
            _jumpToFirstChar = cChar;
        }
        #endregion

        #region JumpToDoc
        /// <summary>
        /// Selects a document by text sent through the JumpToDoc event; Invoke moves the work onto
        /// the UI thread and blocks the publisher until done.
        /// </summary>
        private void JumpToDoc(string searchText)
        {
            // The view model may be null here; TrySelectDocByName ignores that case.
            Helper.CurrentDispatcher.Invoke(() =>
            {
                DocumentGridBaseViewModel viewmodel = documentGrid.DataContext as DocumentGridBaseViewModel;
                TrySelectDocByName(viewmodel, searchText);
            });
        }

        /// <summary>
        /// Null-safe wrapper so both the key path and the event path can pass a missing view model.
        /// </summary>
        private void TrySelectDocByName(DocumentGridBaseViewModel vm, string sKey)
        {
            if (vm != null)
            {
                vm.TrySelectDocByName(sKey);
            }
        }
        #endregion

        /// <summary>
        /// Raised through the event aggregator; runs on the UI thread and does nothing if the grid
        /// has no view model.
        /// </summary>
        private void ActivateSelectedDoc()
        {
            Helper.CurrentDispatcher.Invoke(() =>
            {
                DocumentGridBaseViewModel viewmodel = documentGrid.DataContext as DocumentGridBaseViewModel;
                if (viewmodel != null)
                {
                    viewmodel.ActivateSelectedDoc();
                }
            });
        }


        #region Mousedoubleclick Events
        /// <summary>
        /// Double-clicking a record opens it, but only when its presenter is the active one and it
        /// has a data item.
        /// </summary>
        private void DRP_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            DocumentGridBaseViewModel viewModel = documentGrid.DataContext as DocumentGridBaseViewModel;
            if (viewModel != null)
            {
                // Checking IsActive ties the open action to the record that was activated by the
                // click.
                DataRecordPresenter datarecpresenter = sender as DataRecordPresenter;
                // open the selected item
                if (datarecpresenter != null && datarecpresenter.IsActive && datarecpresenter.DataRecord != null && datarecpresenter.DataRecord.DataItem != null)
                {
                    viewModel.GridDoubleClick_Execute(datarecpresenter.DataRecord.DataItem);
                }
            }
        }
        #endregion

        #region MouseRightClick Events

        /// <summary>
        /// A right click on the grid refreshes which context-menu commands can execute before the
        /// menu opens.
        /// </summary>
        private void DG_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            raiseCanExecuteContextMenus(e);
        }

        /// <summary>
        /// A right click on an unselected record makes it the only selected and active record; on
        /// an already selected record the whole selection stays, so the menu acts on all of them.
        /// </summary>
        private void DRP_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The handler assumes the sender is a DataRecordPresenter with a data record.
            DataRecord record = (sender as DataRecordPresenter).DataRecord;
            if (!record.IsSelected)
            {
                // we unselect all records except the one we clicked on
                if (documentGrid.SelectedItems.Records.Count > 0)
                {
                    documentGrid.SelectedItems.Records.Clear();
                }
                record.IsSelected = true;
                record.IsActive = true;
                // Setting ActiveRecord too keeps the grid's active row in step with the new
                // selection.
                documentGrid.ActiveRecord = record;
            }
            raiseCanExecuteContextMenus(e);
        }

        /// <summary>
        /// Marks the event handled only when the control's DataContext is a DocumentGridViewModel;
        /// otherwise the click passes on unhandled.
        /// </summary>
        private void raiseCanExecuteContextMenus(MouseButtonEventArgs e)
        {
            // Uses the control's view model and its selected document grid, the same source the
            // context menu handlers read.
            DocumentGridViewModel docGridVM = this.DataContext as DocumentGridViewModel;
            if (docGridVM != null)
            {
                docGridVM.SelectedDocumentGrid.RaiseCanExecuteContextMenus();
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// The left mouse button has been pressed down, and we've captured it.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DRP_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stored in coordinates relative to the window root, matching the GetPosition(null)
            // used in DRP_PreviewMouseMove.
            _startPoint = e.GetPosition(null);


            DataRecordPresenter recordPresenter = sender as DataRecordPresenter;
            // The pressed record is kept in the field so DRP_PreviewMouseLeftButtonUp can tell
            // whether the button was released on the same record.
            record = recordPresenter.DataRecord;

            // exit when the icon sells were clicked
            DependencyObject originalSource = e.OriginalSource as DependencyObject;
            if (originalSource != null)
            {
                // Walks up from the clicked element to the cell that holds it, to learn which
                // column was hit.
                var cvp = Infragistics.Windows.Utilities.GetAncestorFromType(originalSource, typeof(CellValuePresenter), true) as CellValuePresenter;
                if (cvp != null && cvp.Field != null && !string.IsNullOrEmpty(cvp.Field.Name))
                {
                    // Clicks on the two icon columns reset the click clock and return before any
                    // selection handling, so the framework handles them, and record keeps its
                    // value from the previous press.
                    if (cvp.Field.Name.Equals("ExtensionIcon") || cvp.Field.Name.Equals("IconItemStatus")) // start icon
                    {
                        _firstClickedRecordTime = DateTime.Now;
                        // no dragdrop when clicked onto the icons
                        return;
                    }
                }
            }

            // Elapsed time since the previous press; with a 500 ms double-click time, a press 300
            // ms after the last one skips the block below and is left to the framework.
            TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - _firstClickedRecordTime.Ticks);
            // Past the double-click time this counts as a new click, and its effect depends on
            // whether the record is already selected.
            if (ts.TotalMilliseconds > _doubleClickTimeInMilliSec) // The second click takes too long, we want a brand new event
            {
                // Handling the press keeps the framework from collapsing a multi-selection, so all
                // selected records can be dragged; the release handler narrows the selection if no
                // drag follows.
                if (record.IsSelected)
                {
                    // we do that to prevent de-selection of all items in the framework
                    e.Handled = true;
                }
                else
                {
                    // we even unselect the current click, since the click itself probably unselects any other selected item, and we should then also select the current one
                    record = null;
                }
            }
            // Every press on a non-icon cell restarts the clock, whichever branch was taken.
            _firstClickedRecordTime = DateTime.Now;
        }

        /// <summary>
        /// For the case that a Document gets dragged, creates a DataObject that will be put into the Clipboard.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DRP_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // A drag starts only while the left button is held and no drag from this grid is
            // already running.
            if (e.LeftButton == MouseButtonState.Pressed && !IsDragging)
            {
                Point pos = e.GetPosition(null);
                // The pointer must pass the system's minimum drag distance on either axis; smaller
                // movements stay ordinary clicks.
                if (Math.Abs(pos.X - _startPoint.X) > SystemParameters.MinimumHorizontalDragDistance ||
                    Math.Abs(pos.Y - _startPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    DocumentGridBaseViewModel viewModel = documentGrid.DataContext as DocumentGridBaseViewModel;
                    if (viewModel != null)
                    {
                        // The flag is raised before the view model gets control, so drag events on
                        // this grid during StartDragDrop are refused.
                        _isDragging = true;

                        try
                        {
                            //sender is the DataRecordPresenter
                            viewModel.StartDragDrop(sender);
                        }
                        catch (Exception ex)
                        {
                            _log.Exception(ex, ""); //Log exception
                        }
                        finally
                        {
                            // Cleared in finally, so a failing drag cannot leave the grid refusing
                            // all later drops.
                            _isDragging = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Record pressed in DRP_PreviewMouseLeftButtonDown; null when the press landed on an
        /// unselected record after the double-click time.
        /// </summary>
        private DataRecord record;
        /// <summary>
        /// Record under the pointer at release, compared with record to detect a click without
        /// drag.
        /// </summary>
        private DataRecord recordN;

        /// <summary>
        /// If the cursor is released without dragging our item, this will
        /// handle selecting and such.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DRP_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // The sender is assumed to be the presenter of the record the button was released
            // over.
            DataRecordPresenter recordPresenter = sender as DataRecordPresenter;
            recordN = recordPresenter.DataRecord;

            // Only releases on a selected record that is the same one pressed are handled; any
            // other case leaves the selection to the framework.
            if (recordN.IsSelected) // Are we the entry that would be deselected by the framework?
            {
                if (recordN == record) // Are we the same entry the left mouse button has been pressed for?
                {
                    // Without Ctrl the selection collapses to this record, for example from three
                    // selected rows to the clicked one.
                    if (!(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)))

                    {
                        // we unselect all records except the one we clicked on
                        documentGrid.SelectedItems.Records.Clear();
                        recordN.IsSelected = true;
                        recordN.IsActive = true;
                        documentGrid.ActiveRecord = recordN;
                    }
                    else
                    {
                        // With Ctrl held, releasing on the pressed selected record deselects it,
                        // toggling it out of the selection.
                        recordN.IsSelected = false;
                    }
                }
            }
        }
    }
}
