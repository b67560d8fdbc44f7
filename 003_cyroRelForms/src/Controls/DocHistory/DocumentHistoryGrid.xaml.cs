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

        DocumentHistoryViewModel vm;
        #region Constructors

        public DocumentHistoryGrid()
        {
            InitializeComponent();
            DataContextChanged += (s, e) =>
            {
                vm = DataContext as DocumentHistoryViewModel;
                // The handler is attached only once a DataContext has arrived, so vm has been read
                // before the grid builds its field layout and the headers are created. Every later
                // DataContext change attaches the handler again, and each attached copy rebuilds
                // the headers when the layout initializes.
                documentGrid.FieldLayoutInitialized += documentGrid_FieldLayoutInitialized;
            };            
        }

        #endregion

        private void documentGrid_FieldLayoutInitialized(object sender, Infragistics.Windows.DataPresenter.Events.FieldLayoutInitializedEventArgs e)
        {
            // The columns come from the view model's saved field settings, so vm must hold a
            // DocumentHistoryViewModel when the layout initializes.
            CreateGridHeaders(vm._format.DocumentFieldViewSettings);
        }
        #region Public Methods

        public Field CreateIconField()
        {
            // The caption is a single space, so the header stays blank while the field still has a
            // label.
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

        public Field CreateGridField(string fieldName, Type fieldType, string fieldLabel, int columnWidth, string style, Visibility visibility)
        {
            var field = new Field(fieldName, fieldType, fieldLabel);
            // When the style key is empty, no resource lookup happens and the grid's default cell
            // presenter is used. When a key is given, FindResource throws if it cannot be found.
            if (!string.IsNullOrEmpty(style))
            {
                field.Settings.CellValuePresenterStyle = FindResource(style) as Style;
            }

            // The saved column width from the user's settings is turned into the grid's column
            // width.
            field.Width = columnWidth.ToFieldLength();
            field.Visibility = visibility;

            return field;
        }
        #endregion


        #region Private Methods

        internal FieldLayout GetFieldLayout(string LayoutName)
        {
            // Lookup order: first the layout whose Description matches the name, then the only
            // layout if the grid has exactly one, and otherwise a new FieldLayout.
            var layout = documentGrid.FieldLayouts.FirstOrDefault(x => x.Description == LayoutName);
            if (layout != null)
            {
                return layout;
            }
            else if (documentGrid.FieldLayouts.Count == 1)
            {
                return documentGrid.FieldLayouts.ElementAt(0);
            }
            else
            {
                // This FieldLayout is not added to documentGrid.FieldLayouts, so fields added to
                // it do not appear in the grid.
                return new FieldLayout();
            }
        }

        internal void CreateGridHeaders(List<DocumentFieldViewSettings> documentFieldViewSettings)
        {
            var grid = GetFieldLayout("HierarchyDocumentHistoryVisual");
            // The layout is cleared first, so rebuilding it starts empty and does not add
            // duplicate columns.
            grid.Fields.Clear();
            // The icon column is added before the configured fields, so it is always the first
            // column.
            grid.Fields.Add(CreateIconField());
            // Only settings with IsVisible() become columns. OrderBy is a stable sort, so settings
            // with the same Order keep their list order. An empty list leaves just the icon
            // column.
            documentFieldViewSettings.Where(a => a.IsVisible()).OrderBy(a => a.Order).Select(CreateGridField).Foreach(grid.Fields.Add);
        }
        #endregion

        #region Methods
        public Field CreateGridField(DocumentFieldViewSettings setting)
        {
            string fieldName = string.Empty;
            string gridStyle = string.Empty;
            Type fieldType = typeof(object);
            string caption = setting.Caption;
            int columnWidth = setting.ColumnWidth;
            // Each field name is the enum member's name, and the grid binds a column to the data
            // item property with that name. A DocumentField value with no case here keeps an empty
            // name, type object and no style.
            switch (setting.Field)
            {
                case DocumentField.DocGuid:
                    fieldName = DocumentField.DocGuid.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.DocIndexTitle:
                    fieldName = DocumentField.DocIndexTitle.ToString();
                    fieldType = typeof(string);
                    break;

                case DocumentField.DocCreatedDate:
                    fieldName = DocumentField.DocCreatedDate.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "CreationDateGridStyle";
                    break;
                case DocumentField.DocModifiedDate:
                    fieldName = DocumentField.DocModifiedDate.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "ModifiedDateGridStyle";
                    break;
                // Page count is typed as string here, not as a number, so it filters and sorts as
                // text.
                case DocumentField.DocPageCount:
                    fieldName = DocumentField.DocPageCount.ToString();
                    fieldType = typeof(string);
                    break;
                case DocumentField.DocSize:
                    fieldName = DocumentField.DocSize.ToString();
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
                // Version is the only integer column, so it sorts numerically.
                case DocumentField.DocVersion:
                    fieldName = DocumentField.DocVersion.ToString();
                    fieldType = typeof(int);
                    break;
                // Each date and number slot has its own style key, so each slot can carry its own
                // display format. All text slots share TextGridStyle.
                case DocumentField.DocDate1:
                    fieldName = DocumentField.DocDate1.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date1GridStyle";
                    break;
                case DocumentField.DocDate2:
                    fieldName = DocumentField.DocDate2.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date2GridStyle";
                    break;
                case DocumentField.DocDate3:
                    fieldName = DocumentField.DocDate3.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date3GridStyle";
                    break;
                case DocumentField.DocDate4:
                    fieldName = DocumentField.DocDate4.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date4GridStyle";
                    break;
                case DocumentField.DocDate5:
                    fieldName = DocumentField.DocDate5.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date5GridStyle";
                    break;
                case DocumentField.DocDate6:
                    fieldName = DocumentField.DocDate6.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date6GridStyle";
                    break;
                case DocumentField.DocDate7:
                    fieldName = DocumentField.DocDate7.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date7GridStyle";
                    break;
                case DocumentField.DocDate8:
                    fieldName = DocumentField.DocDate8.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date8GridStyle";
                    break;
                case DocumentField.DocDate9:
                    fieldName = DocumentField.DocDate9.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date9GridStyle";
                    break;
                case DocumentField.DocDate10:
                    fieldName = DocumentField.DocDate10.ToString();
                    fieldType = typeof(DateTime);
                    gridStyle = "Date10GridStyle";
                    break;
                case DocumentField.DocNumber1:
                    fieldName = DocumentField.DocNumber1.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number1GridStyle";
                    break;
                case DocumentField.DocNumber2:
                    fieldName = DocumentField.DocNumber2.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number2GridStyle";
                    break;
                case DocumentField.DocNumber3:
                    fieldName = DocumentField.DocNumber3.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number3GridStyle";
                    break;
                case DocumentField.DocNumber4:
                    fieldName = DocumentField.DocNumber4.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number4GridStyle";
                    break;
                case DocumentField.DocNumber5:
                    fieldName = DocumentField.DocNumber5.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number5GridStyle";
                    break;
                case DocumentField.DocNumber6:
                    fieldName = DocumentField.DocNumber6.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number6GridStyle";
                    break;
                case DocumentField.DocNumber7:
                    fieldName = DocumentField.DocNumber7.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number7GridStyle";
                    break;
                case DocumentField.DocNumber8:
                    fieldName = DocumentField.DocNumber8.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number8GridStyle";
                    break;
                case DocumentField.DocNumber9:
                    fieldName = DocumentField.DocNumber9.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number9GridStyle";
                    break;
                case DocumentField.DocNumber10:
                    fieldName = DocumentField.DocNumber10.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number10GridStyle";
                    break;
                case DocumentField.DocNumber11:
                    fieldName = DocumentField.DocNumber11.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number11GridStyle";
                    break;
                case DocumentField.DocNumber12:
                    fieldName = DocumentField.DocNumber12.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number12GridStyle";
                    break;
                case DocumentField.DocNumber13:
                    fieldName = DocumentField.DocNumber13.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number13GridStyle";
                    break;
                case DocumentField.DocNumber14:
                    fieldName = DocumentField.DocNumber14.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number14GridStyle";
                    break;
                case DocumentField.DocNumber15:
                    fieldName = DocumentField.DocNumber15.ToString();
                    fieldType = typeof(decimal);
                    gridStyle = "Number15GridStyle";
                    break;
                case DocumentField.DocString1:
                    fieldName = DocumentField.DocString1.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString2:
                    fieldName = DocumentField.DocString2.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString3:
                    fieldName = DocumentField.DocString3.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString4:
                    fieldName = DocumentField.DocString4.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString5:
                    fieldName = DocumentField.DocString5.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString6:
                    fieldName = DocumentField.DocString6.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString7:
                    fieldName = DocumentField.DocString7.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString8:
                    fieldName = DocumentField.DocString8.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString9:
                    fieldName = DocumentField.DocString9.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString10:
                    fieldName = DocumentField.DocString10.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString11:
                    fieldName = DocumentField.DocString11.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString12:
                    fieldName = DocumentField.DocString12.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString13:
                    fieldName = DocumentField.DocString13.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString14:
                    fieldName = DocumentField.DocString14.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
                case DocumentField.DocString15:
                    fieldName = DocumentField.DocString15.ToString();
                    fieldType = typeof(string);
                    gridStyle = "TextGridStyle";
                    break;
            }
            // A setting can pass IsVisible() and still lack the Grid flag. It then keeps its place
            // in the layout but is shown collapsed until made visible.
            var visibility = setting.Visibility.HasFlag(DocumentVisibility.Grid) ? Visibility.Visible : Visibility.Collapsed;
            var field = CreateGridField(fieldName, fieldType, caption, columnWidth, gridStyle, visibility);
            return field;
        }
        #endregion

        #region Event Handlers
        private void documentGrid_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // ActiveDataItem is null when no record is active and also when the item is not a
            // HierarchyDocumentHistoryVisual, so the view model can receive null. If vm is null,
            // the double-click does nothing.
            vm?.DocumentDoubleClicked(documentGrid.ActiveDataItem as HierarchyDocumentHistoryVisual);
        }
        #endregion
    }
}
