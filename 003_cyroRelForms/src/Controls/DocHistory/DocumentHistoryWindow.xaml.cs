/*
 * Shows the history of one hierarchy document in a window that pairs a DocumentHistoryViewModel
 * with a grid hosted in the dhg element. The constructor sets the view model as data context,
 * gives it a close action, hooks the grid's FieldLayoutInitialized event and waits for the
 * window's Loaded event to fetch the history. When the grid initializes a field layout,
 * CreateGridHeaders rebuilds that layout's columns from the view model's field view settings: an
 * icon column first, then each visible setting in Order sequence. Each setting passes through a
 * switch that maps its DocumentField to a bound property name, a CLR type and an optional style
 * resource key.
 */
using Infragistics.Windows.DataPresenter;
using Infragistics.Windows.DataPresenter.Events;
using cyroRel.Common.WPF;
using cyroRel.Forms.Controls.Classification;
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Controls.DocHistory
{
    /// <summary>
    /// Interaction logic for DocumentHistoryWindow.xaml
    /// </summary>
    public partial class DocumentHistoryWindow : CyroRelWindow
    {
        /// <summary>
        /// Created once in the constructor and shared by the event handlers, which read its _format
        /// settings and pass it the document.
        /// </summary>
        DocumentHistoryViewModel vm = null;

        public DocumentHistoryWindow(HierarchyDocument doc)
        {
            InitializeComponent();

            // The view model is created before any handler is attached, because the
            // FieldLayoutInitialized handler and the Loaded lambda both read it.
            vm = new DocumentHistoryViewModel(this, this);
            DataContext = vm;

            // The hosted grid control gets the same view model explicitly, so its bindings resolve
            // against it.
            dhg.DataContext = vm;

            // A close action the view model already has is kept; only a missing one is replaced
            // with one that closes this window.
            if (vm.CloseWindow == null)
            {
                vm.CloseWindow = new Action(() => { this.Close(); });
            }

            // Subscribed in the constructor so the columns are built whenever the grid initializes
            // a layout, before or after the history arrives.
            dhg.documentGrid.FieldLayoutInitialized += documentGrid_FieldLayoutInitialized;

            // The history is fetched only after the window has loaded, so the grid and its layouts
            // exist when the data is set.
            Loaded += (s, e) =>
            {
                vm.GetHistory(doc);
            };
        }

        void documentGrid_FieldLayoutInitialized(object sender, FieldLayoutInitializedEventArgs e)
        {
            // Rebuilds the columns from the current settings each time the grid initializes a
            // field layout.
            CreateGridHeaders(vm._format.DocumentFieldViewSettings);
        }

        /// <summary>
        /// Builds the leading icon column bound to ExtensionIcon, with a single-space header and
        /// width fixed at 22 on every side. It cannot be filtered or grouped. FindResource throws
        /// if extensionIconStyle is not found, and the as cast yields no style if the resource is
        /// not a Style.
        /// </summary>
        public Field CreateIconField()
        {
            Field f = new Field("ExtensionIcon", " ")
            {
                Width = new FieldLength(22d),
                Settings =
                {
                    AllowRecordFiltering = false,
                    AllowGroupBy = false,
                    CellMaxWidth = 22d,
                    CellWidth = 22d,
                    CellMinWidth = 22d,
                    CellValuePresenterStyle = FindResource("extensionIconStyle") as Style
                }
            };
            return f;
        }

        /// <summary>
        /// Shared builder for the data columns. An empty or null style key leaves the default cell
        /// presenter; a non-empty key that cannot be found makes FindResource throw.
        /// </summary>
        public Field CreateGridField(string fieldName, Type fieldType, string fieldLabel, int columnWidth, string style)
        {
            Field f = new Field(fieldName, fieldType, fieldLabel);
            if (!String.IsNullOrEmpty(style))
                f.Settings.CellValuePresenterStyle = FindResource(style) as Style;
            f.Width = columnWidth.ToFieldLength();
            return f;
        }

        /// <summary>
        /// Looks up the layout whose Description matches the name. If none matches and the grid has
        /// exactly one layout, that layout is used. Otherwise a new FieldLayout is returned that is
        /// not in the grid's FieldLayouts, so fields added to it do not appear in this grid.
        /// </summary>
        internal FieldLayout GetFieldLayout(string LayoutName)
        {
            FieldLayout flo = dhg.documentGrid.FieldLayouts.FirstOrDefault(x => x.Description == LayoutName);
            if (flo != null)
                return flo;
            else
            {
                if (dhg.documentGrid.FieldLayouts.Count == 1)
                    return dhg.documentGrid.FieldLayouts.ElementAt(0);
                else
                    return new FieldLayout();
            }
        }

        internal void CreateGridHeaders(List<DocumentFieldViewSettings> list)
        {
            // OrderBy is stable, so settings with equal Order keep their input order; a null list
            // throws here.
            List<DocumentFieldViewSettings> listFields = list.OrderBy(v => v.Order).ToList();
            FieldLayout vlo = GetFieldLayout("HierarchyDocumentHistoryVisual");
            // The layout is cleared first so repeated initialization does not stack duplicate
            // columns.
            vlo.Fields.Clear();
            vlo.Fields.Add(CreateIconField());
            // Example: FileName with Order 2 visible, CreationDate with Order 1 visible, Text1
            // with Order 3 hidden gives columns icon, CreationDate, FileName.
            foreach (DocumentFieldViewSettings setting in listFields)
            {
                if (setting.IsVisible())
                {
                    vlo.Fields.Add(CreateGridField(setting));
                }
            }
        }
        /// <summary>
        /// Translates one setting into a Field. Caption and ColumnWidth pass through unchanged, and
        /// the switch supplies the bound property name (the enum member's name), the CLR type and,
        /// for date, number and file-size fields, a style key. For example, Number3 yields name
        /// Number3, type decimal and style Number3GridStyle.
        /// </summary>
        public Field CreateGridField(DocumentFieldViewSettings setting)
        {
            string fieldName = string.Empty;
            string style = string.Empty;
            // Defaults used when the switch matches no case: empty name, object type and no style.
            Type fType = typeof(Object);
            string fLabel = setting.Caption;
            int width = setting.ColumnWidth;

            switch (setting.Field)
            {
                case DocumentField.AccountName:
                    fieldName = DocumentField.AccountName.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.AccountNumber:
                    fieldName = DocumentField.AccountNumber.ToString();
                    fType = typeof(string);
                    break;

                // Date fields are typed DateTime and each uses its own style key built as the
                // field name plus GridStyle.
                case DocumentField.CreationDate:
                    fieldName = DocumentField.CreationDate.ToString();
                    fType = typeof(DateTime);
                    style = "CreationDateGridStyle";
                    break;

                case DocumentField.ModifiedDate:
                    fieldName = DocumentField.ModifiedDate.ToString();
                    fType = typeof(DateTime);
                    style = "ModifiedDateGridStyle";
                    break;

                case DocumentField.Description:
                    fieldName = DocumentField.Description.ToString();
                    fType = typeof(string);
                    break;

                // File size is a 64-bit integer with its own cell style.
                case DocumentField.FileSize:
                    fieldName = DocumentField.FileSize.ToString();
                    fType = typeof(Int64);
                    style = "FileSizeGridStyle";
                    break;

                case DocumentField.FileName:
                    fieldName = DocumentField.FileName.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.FolderPath:
                    fieldName = DocumentField.FolderPath.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.GUID:
                    fieldName = DocumentField.GUID.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.LastOwner:
                    fieldName = DocumentField.LastOwner.ToString();
                    fType = typeof(string);
                    break;

                // Id is a plain int column with no style.
                case DocumentField.Id:
                    fieldName = DocumentField.Id.ToString();
                    fType = typeof(int);
                    break;

                // Date1 to Date10 each get DateTime and their own style key, so each date column
                // can be formatted separately.
                case DocumentField.Date1:
                    fieldName = DocumentField.Date1.ToString();
                    fType = typeof(DateTime);
                    style = "Date1GridStyle";
                    break;

                case DocumentField.Date2:
                    fieldName = DocumentField.Date2.ToString();
                    fType = typeof(DateTime);
                    style = "Date2GridStyle";
                    break;

                case DocumentField.Date3:
                    fieldName = DocumentField.Date3.ToString();
                    fType = typeof(DateTime);
                    style = "Date3GridStyle";
                    break;

                case DocumentField.Date4:
                    fieldName = DocumentField.Date4.ToString();
                    fType = typeof(DateTime);
                    style = "Date4GridStyle";
                    break;

                case DocumentField.Date5:
                    fieldName = DocumentField.Date5.ToString();
                    fType = typeof(DateTime);
                    style = "Date5GridStyle";
                    break;

                case DocumentField.Date6:
                    fieldName = DocumentField.Date6.ToString();
                    fType = typeof(DateTime);
                    style = "Date6GridStyle";
                    break;

                case DocumentField.Date7:
                    fieldName = DocumentField.Date7.ToString();
                    fType = typeof(DateTime);
                    style = "Date7GridStyle";
                    break;

                case DocumentField.Date8:
                    fieldName = DocumentField.Date8.ToString();
                    fType = typeof(DateTime);
                    style = "Date8GridStyle";
                    break;

                case DocumentField.Date9:
                    fieldName = DocumentField.Date9.ToString();
                    fType = typeof(DateTime);
                    style = "Date9GridStyle";
                    break;

                case DocumentField.Date10:
                    fieldName = DocumentField.Date10.ToString();
                    fType = typeof(DateTime);
                    style = "Date10GridStyle";
                    break;

                // Number1 to Number15 are typed decimal, each with its own style key.
                case DocumentField.Number1:
                    fieldName = DocumentField.Number1.ToString();
                    fType = typeof(decimal);
                    style = "Number1GridStyle";
                    break;

                case DocumentField.Number2:
                    fieldName = DocumentField.Number2.ToString();
                    fType = typeof(decimal);
                    style = "Number2GridStyle";
                    break;

                case DocumentField.Number3:
                    fieldName = DocumentField.Number3.ToString();
                    fType = typeof(decimal);
                    style = "Number3GridStyle";
                    break;

                case DocumentField.Number4:
                    fieldName = DocumentField.Number4.ToString();
                    fType = typeof(decimal);
                    style = "Number4GridStyle";
                    break;

                case DocumentField.Number5:
                    fieldName = DocumentField.Number5.ToString();
                    fType = typeof(decimal);
                    style = "Number5GridStyle";
                    break;

                case DocumentField.Number6:
                    fieldName = DocumentField.Number6.ToString();
                    fType = typeof(decimal);
                    style = "Number6GridStyle";
                    break;

                case DocumentField.Number7:
                    fieldName = DocumentField.Number7.ToString();
                    fType = typeof(decimal);
                    style = "Number7GridStyle";
                    break;

                case DocumentField.Number8:
                    fieldName = DocumentField.Number8.ToString();
                    fType = typeof(decimal);
                    style = "Number8GridStyle";
                    break;

                case DocumentField.Number9:
                    fieldName = DocumentField.Number9.ToString();
                    fType = typeof(decimal);
                    style = "Number9GridStyle";
                    break;

                case DocumentField.Number10:
                    fieldName = DocumentField.Number10.ToString();
                    fType = typeof(decimal);
                    style = "Number10GridStyle";
                    break;

                case DocumentField.Number11:
                    fieldName = DocumentField.Number11.ToString();
                    fType = typeof(decimal);
                    style = "Number11GridStyle";
                    break;

                case DocumentField.Number12:
                    fieldName = DocumentField.Number12.ToString();
                    fType = typeof(decimal);
                    style = "Number12GridStyle";
                    break;

                case DocumentField.Number13:
                    fieldName = DocumentField.Number13.ToString();
                    fType = typeof(decimal);
                    style = "Number13GridStyle";
                    break;

                case DocumentField.Number14:
                    fieldName = DocumentField.Number14.ToString();
                    fType = typeof(decimal);
                    style = "Number14GridStyle";
                    break;

                case DocumentField.Number15:
                    fieldName = DocumentField.Number15.ToString();
                    fType = typeof(decimal);
                    style = "Number15GridStyle";
                    break;

                // Text1 to Text15 are plain string columns with no style key.
                case DocumentField.Text1:
                    fieldName = DocumentField.Text1.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text2:
                    fieldName = DocumentField.Text2.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text3:
                    fieldName = DocumentField.Text3.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text4:
                    fieldName = DocumentField.Text4.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text5:
                    fieldName = DocumentField.Text5.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text6:
                    fieldName = DocumentField.Text6.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text7:
                    fieldName = DocumentField.Text7.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text8:
                    fieldName = DocumentField.Text8.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text9:
                    fieldName = DocumentField.Text9.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text10:
                    fieldName = DocumentField.Text10.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text11:
                    fieldName = DocumentField.Text11.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text12:
                    fieldName = DocumentField.Text12.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text13:
                    fieldName = DocumentField.Text13.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text14:
                    fieldName = DocumentField.Text14.ToString();
                    fType = typeof(string);
                    break;

                case DocumentField.Text15:
                    fieldName = DocumentField.Text15.ToString();
                    fType = typeof(string);
                    break;

                // An unlisted DocumentField falls through with the defaults, giving an
                // object-typed field with an empty name.
                default:
                    break;
            }
            // Delegates to the overload that resolves the style and converts the width.
            return CreateGridField(fieldName, fType, fLabel, width, style);
        }

        private void CyroRelWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Activate tries to bring the window to the foreground and give it focus when this
            // handler runs.
            Activate();
        }
    }
}
