/*
 * Builds the columns of an Infragistics data grid at runtime from the document field view settings
 * held by the view model's format, and forwards double-clicks on a record to that view model.
 * Changing the DataContext caches the view model and hooks the grid's FieldLayoutInitialized
 * event. That handler clears the chosen field layout, adds a fixed icon column, and then adds one
 * column per visible setting in ascending Order. Each setting is mapped through a switch to a
 * field name, data type and optional style resource, and its Visibility flags decide whether that
 * column shows.
 */
using cyroRel.Common.WPF;
using Infragistics.Windows.DataPresenter;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Nornenia.Unify.Common;
using System;
using System.Linq;

using cyroRel.Utils;
namespace cyroRel.Forms.Controls.DocHistory
{
    /// <summary>
    /// Interaction logic for DocumentHistoryGrid.xaml
    /// </summary>
    public partial class DocumentHistoryGrid : UserControl
    {

        /// <summary>
        /// Set on each DataContext change through an "as" cast, so it is null whenever the
        /// DataContext is not a DocumentHistoryViewModel. The double-click handler guards against
        /// null, but the layout handler reads vm._format directly, so the view model must be in
        /// place before the grid initializes a field layout.
        /// </summary>
        DocumentHistoryViewModel vm;
        #region Constructors

        public DocumentHistoryGrid()
        {
            InitializeComponent();
            // The grid only starts rebuilding its columns once a DataContext has been assigned,
            // because the FieldLayoutInitialized subscription is made inside this callback rather
            // than in the constructor.
            DataContextChanged += (s, e) =>
            {
                vm = DataContext as DocumentHistoryViewModel;
                documentGrid.FieldLayoutInitialized += documentGrid_FieldLayoutInitialized;
            };            
        }

        #endregion

        private void documentGrid_FieldLayoutInitialized(object sender, Infragistics.Windows.DataPresenter.Events.FieldLayoutInitializedEventArgs e)
        {
            // Rebuilds the columns from the format's DocumentFieldViewSettings each time the grid
            // raises this event.
            CreateGridHeaders(vm._format.DocumentFieldViewSettings);
        }
        #region Public Methods

        /// <summary>
        /// The icon column is pinned to 22 pixels by giving it the same width, minimum and maximum.
        /// Its label is a single space, so the header shows no text. Filtering and grouping are
        /// turned off because the column only shows the "extensionIconStyle" presenter.
        /// FindResource throws if that key cannot be found, and "as Style" leaves the style null if
        /// the resource is some other type.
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
                    CellWidth = 22,
                    CellMinWidth = 22,
                    CellValuePresenterStyle = FindResource("extensionIconStyle") as Style
                }
            };
        }

        /// <summary>
        /// Builds one bound column. Its width comes from the ToFieldLength extension, and it gets
        /// the visibility worked out by the caller.
        /// </summary>
        public Field CreateGridField(string fieldName, Type fieldType, string fieldLabel, int columnWidth, string style, Visibility visibility)
        {
            var field = new Field(fieldName, fieldType, fieldLabel);
            // An empty style name keeps the grid's default cell presenter. A non-empty name goes
            // through FindResource, which throws when the key is missing, so every style name
            // chosen in the switch must exist among the resources this control can reach.
            if (!string.IsNullOrEmpty(style))
            {
                field.Settings.CellValuePresenterStyle = FindResource(style) as Style;
            }

            field.Width = columnWidth.ToFieldLength();
            field.Visibility = visibility;

            return field;
        }
        #endregion


        #region Private Methods

        /// <summary>
        /// Picks the layout whose Description equals the given name. If none matches, it falls back
        /// to the grid's only layout when exactly one exists. Otherwise it returns a new
        /// FieldLayout that is not added to documentGrid.FieldLayouts.
        /// </summary>
        internal FieldLayout GetFieldLayout(string LayoutName)
        {
            var layout = documentGrid.FieldLayouts.FirstOrDefault(x => x.Description == LayoutName);
            if (layout != null)
            {
                return layout;
            }
            else if (documentGrid.FieldLayouts.Count == 1)
            {
                // For example, a grid with a single layout described as "Default" is still
                // returned here when "HierarchyDocumentHistoryVisual" is asked for.
                return documentGrid.FieldLayouts.ElementAt(0);
            }
            else
            {
                return new FieldLayout();
            }
        }

        /// <summary>
        /// Column order is the icon first, then the settings that pass IsVisible, sorted by Order.
        /// OrderBy is a stable sort, so settings with equal Order keep their list order. For
        /// settings with Order 3, 1 and 2, plus one that fails IsVisible, the result is icon, 1, 2,
        /// 3. The method group passed to Select resolves to the one-argument CreateGridField
        /// overload.
        /// </summary>
        internal void CreateGridHeaders(List<DocumentFieldViewSettings> documentFieldViewSettings)
        {
            var grid = GetFieldLayout("HierarchyDocumentHistoryVisual");
            // The layout is cleared first because this runs on every FieldLayoutInitialized event.
            // Without the clear, the icon column and the setting columns would be added again next
            // to the existing ones.
            grid.Fields.Clear();
            grid.Fields.Add(CreateIconField());
            documentFieldViewSettings.Where(a => a.IsVisible()).OrderBy(a => a.Order).Select(CreateGridField).Foreach(grid.Fields.Add);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Turns one setting into a column. The column's name is the DocumentField member's name,
        /// and the grid matches that name against a property on each bound record, so renaming an
        /// enum member changes which property the column reads. Caption and width come straight
        /// from the setting.
        /// </summary>
        public Field CreateGridField(DocumentFieldViewSettings setting)
        {
            string fieldName = string.Empty;
            string gridStyle = string.Empty;
            // These defaults remain for a DocumentField value with no case below: an empty field
            // name, type object and no style, passed on unchanged to the six-argument overload.
            Type fieldType = typeof(object);
            string caption = setting.Caption;
            int columnWidth = setting.ColumnWidth;
            switch (setting.Field)
            {
                // Identifier and title fields are typed as string and get no style, so they use
                // the grid's default presenter.
                case DocumentField.GUID:
                    fieldName = DocumentField.GUID.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.DocIndexTitle:
                    fieldName = DocumentField.DocIndexTitle.ToString();
                    fieldType = typeof(string);
                    break;

                // Each date field, here and in Date1 through Date10, is typed DateTime and gets
                // its own "<Name>GridStyle" resource, so each date column can be styled on its
                // own.
                case DocumentField.CreationDate:
                    fieldName = DocumentField.CreationDate.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "CreationDateGridStyle";
                    break;
                case DocumentField.ModifiedDate:
                    fieldName = DocumentField.ModifiedDate.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "ModifiedDateGridStyle";
                    break;
                // The page count is typed as string, not as a number.
                case DocumentField.DocPageCount:
                    fieldName = DocumentField.DocPageCount.ToString();
                    fieldType = typeof(string);
                    break;
                // The file size is typed long and gets its own "FileSizeGridStyle" presenter.
                case DocumentField.FileSize:
                    fieldName = DocumentField.FileSize.ToString();
                    fieldType = typeof(long);
                    gridStyle = "FileSizeGridStyle";
                    break;
                case DocumentField.DocFavorite:
                    fieldName = DocumentField.DocFavorite.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.DocImportSequence:
                    fieldName = DocumentField.DocImportSequence.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.HierarchyTitle:
                    fieldName = DocumentField.HierarchyTitle.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.ProcessTitle:
                    fieldName = DocumentField.ProcessTitle.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.ProcessPath:
                    fieldName = DocumentField.ProcessPath.ToString();
                    fieldType = typeof(string);
                    break;
                // Version is the only int-typed column; it gets no style.
                case DocumentField.Version:
                    fieldName = DocumentField.Version.ToString();
                    fieldType = typeof(int);
                    break;
                case DocumentField.Date1:
                    fieldName = DocumentField.Date1.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date1GridStyle";
                    break;
                case DocumentField.Date2:
                    fieldName = DocumentField.Date2.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date2GridStyle";
                    break;
                case DocumentField.Date3:
                    fieldName = DocumentField.Date3.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date3GridStyle";
                    break;
                case DocumentField.Date4:
                    fieldName = DocumentField.Date4.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date4GridStyle";
                    break;
                case DocumentField.Date5:
                    fieldName = DocumentField.Date5.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date5GridStyle";
                    break;
                case DocumentField.Date6:
                    fieldName = DocumentField.Date6.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date6GridStyle";
                    break;
                case DocumentField.Date7:
                    fieldName = DocumentField.Date7.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date7GridStyle";
                    break;
                case DocumentField.Date8:
                    fieldName = DocumentField.Date8.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date8GridStyle";
                    break;
                case DocumentField.Date9:
                    fieldName = DocumentField.Date9.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date9GridStyle";
                    break;
                case DocumentField.Date10:
                    fieldName = DocumentField.Date10.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date10GridStyle";
                    break;
                // Number1 to Number15 are typed decimal, and each one looks up a style resource
                // named after itself, for example "Number7GridStyle".
                case DocumentField.Number1:
                    fieldName = DocumentField.Number1.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number1GridStyle";
                    break;
                case DocumentField.Number2:
                    fieldName = DocumentField.Number2.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number2GridStyle";
                    break;
                case DocumentField.Number3:
                    fieldName = DocumentField.Number3.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number3GridStyle";
                    break;
                case DocumentField.Number4:
                    fieldName = DocumentField.Number4.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number4GridStyle";
                    break;
                case DocumentField.Number5:
                    fieldName = DocumentField.Number5.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number5GridStyle";
                    break;
                case DocumentField.Number6:
                    fieldName = DocumentField.Number6.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number6GridStyle";
                    break;
                case DocumentField.Number7:
                    fieldName = DocumentField.Number7.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number7GridStyle";
                    break;
                case DocumentField.Number8:
                    fieldName = DocumentField.Number8.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number8GridStyle";
                    break;
                case DocumentField.Number9:
                    fieldName = DocumentField.Number9.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number9GridStyle";
                    break;
                case DocumentField.Number10:
                    fieldName = DocumentField.Number10.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number10GridStyle";
                    break;
                case DocumentField.Number11:
                    fieldName = DocumentField.Number11.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number11GridStyle";
                    break;
                case DocumentField.Number12:
                    fieldName = DocumentField.Number12.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number12GridStyle";
                    break;
                case DocumentField.Number13:
                    fieldName = DocumentField.Number13.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number13GridStyle";
                    break;
                case DocumentField.Number14:
                    fieldName = DocumentField.Number14.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number14GridStyle";
                    break;
                case DocumentField.Number15:
                    fieldName = DocumentField.Number15.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number15GridStyle";
                    break;
                // All fifteen text fields share the single "TextGridStyle" resource rather than
                // having one style each.
                case DocumentField.Text1:
                    fieldName = DocumentField.Text1.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text2:
                    fieldName = DocumentField.Text2.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text3:
                    fieldName = DocumentField.Text3.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text4:
                    fieldName = DocumentField.Text4.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text5:
                    fieldName = DocumentField.Text5.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text6:
                    fieldName = DocumentField.Text6.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text7:
                    fieldName = DocumentField.Text7.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text8:
                    fieldName = DocumentField.Text8.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text9:
                    fieldName = DocumentField.Text9.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text10:
                    fieldName = DocumentField.Text10.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text11:
                    fieldName = DocumentField.Text11.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text12:
                    fieldName = DocumentField.Text12.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text13:
                    fieldName = DocumentField.Text13.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text14:
                    fieldName = DocumentField.Text14.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.Text15:
                    fieldName = DocumentField.Text15.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
            }
            // A setting can pass IsVisible and still give a collapsed column: the column is shown
            // only if its Visibility flags include DocumentVisibility.Grid. For a value of Grid
            // combined with other flags, HasFlag returns true and the column is Visible. Without
            // Grid it is Collapsed, but it still stays in the layout.
            var visibility = setting.Visibility.HasFlag(DocumentVisibility.Grid) ? Visibility.Visible : Visibility.Collapsed;
            var field = CreateGridField(fieldName, fieldType, caption, columnWidth, gridStyle, visibility);
            return field;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// ActiveDataItem is cast with "as", so the view model receives null when there is no
        /// active record or when the record is not a HierarchyDocumentHistoryVisual. The
        /// null-conditional call skips the notification entirely when no view model is cached.
        /// </summary>
        private void documentGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            vm?.DocumentDoubleClicked(documentGrid.ActiveDataItem as HierarchyDocumentHistoryVisual);
        }
        #endregion
    }
}
