using cyroRel.Common;
using cyroRel.Common.WPF;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;
using cyroRel.Forms.Services;
using cyroRel.Forms.Controls.DocumentGrid;
using cyroRel.Utils;

using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

using Prism;
using Prism.Events;

using Serilog;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;

namespace cyroRel.Forms
{
    /// <summary>
    /// A <see cref="HierarchyDocumentVisual"/> object
    /// </summary>
    [DebuggerDisplay("WebDavName: {WebDavName}")]
    public class HierarchyDocumentVisual : ViewModelBase
    {
        private static readonly ILogger _log = Log.ForContext<HierarchyDocumentVisual>();
        private ExtensionIconVisual _extensionIcon;
        private ItemStatusIcons _iconItemStatus;

        private UIStateServiceBasic _stateContext;

        public ExtensionIconVisual ExtensionIcon { get { return _extensionIcon; } set { SetProperty(ref _extensionIcon, value); } }

        public ItemStatusIcons IconItemStatus { get { return _iconItemStatus; } set { SetProperty(ref _iconItemStatus, value); } }

        /// <summary>
        /// Gets or sets the web dav name.
        /// </summary>
        /// <value>
        /// The web dav name.
        /// </value>
        public string WebDavName { get; set; }

        /// <summary>
        /// Gets or sets the extension.
        /// </summary>
        /// <value>
        /// The extension.
        /// </value>
        public string Extension { get; set; }

        /// <summary>
        /// Gets or sets the creation date.
        /// </summary>
        /// <value>
        /// The creation date.
        /// </value>
        public DateTime CreationDate { get; set; }

        /// <summary>
        /// Gets or sets the modified date.
        /// </summary>
        /// <value>
        /// The modified date.
        /// </value>
        public DateTime ModifiedDate { get; set; }

        /// <summary>
        /// Gets or sets the name of the modified.
        /// </summary>
        /// <value>
        /// The name of the modified.
        /// </value>
        public string ModifiedName { get; set; }

        /// <summary>
        /// Gets or sets the size of the file.
        /// </summary>
        /// <value>
        /// The size of the file.
        /// </value>
        public long FileSize { get; set; }

        /// <summary>
        /// Gets or sets the name of the creator.
        /// </summary>
        /// <value>
        /// The name of the creator.
        /// </value>
        public string CreatorName { get; set; }

        /// <summary>
        /// Gets or sets the name of the import.
        /// </summary>
        /// <value>
        /// The name of the import.
        /// </value>
        public string ImportName { get; set; }

        /// <summary>
        /// Gets or sets the Number1.
        /// </summary>
        /// <value>
        /// The Number1.
        /// </value>
        public decimal? Number1 { get; set; }

        /// <summary>
        /// Gets or sets the Number2.
        /// </summary>
        /// <value>
        /// The Number2.
        /// </value>
        public decimal? Number2 { get; set; }

        /// <summary>
        /// Gets or sets the Number3.
        /// </summary>
        /// <value>
        /// The Number3.
        /// </value>
        public decimal? Number3 { get; set; }

        /// <summary>
        /// Gets or sets the Number4.
        /// </summary>
        /// <value>
        /// The Number4.
        /// </value>
        public decimal? Number4 { get; set; }

        /// <summary>
        /// Gets or sets the Number5.
        /// </summary>
        /// <value>
        /// The Number5.
        /// </value>
        public decimal? Number5 { get; set; }

        /// <summary>
        /// Gets or sets the Number6.
        /// </summary>
        /// <value>
        /// The Number6.
        /// </value>
        public decimal? Number6 { get; set; }

        /// <summary>
        /// Gets or sets the Number7.
        /// </summary>
        /// <value>
        /// The Number7.
        /// </value>
        public decimal? Number7 { get; set; }

        /// <summary>
        /// Gets or sets the Number8.
        /// </summary>
        /// <value>
        /// The Number8.
        /// </value>
        public decimal? Number8 { get; set; }

        /// <summary>
        /// Gets or sets the Number9.
        /// </summary>
        /// <value>
        /// The Number9.
        /// </value>
        public decimal? Number9 { get; set; }

        /// <summary>
        /// Gets or sets the Number10.
        /// </summary>
        /// <value>
        /// The Number10.
        /// </value>
        public decimal? Number10 { get; set; }

        /// <summary>
        /// Gets or sets the Number11.
        /// </summary>
        /// <value>
        /// The Number11.
        /// </value>
        public decimal? Number11 { get; set; }

        /// <summary>
        /// Gets or sets the Number12.
        /// </summary>
        /// <value>
        /// The Number12.
        /// </value>
        public decimal? Number12 { get; set; }

        /// <summary>
        /// Gets or sets the Number13.
        /// </summary>
        /// <value>
        /// The Number13.
        /// </value>
        public decimal? Number13 { get; set; }

        /// <summary>
        /// Gets or sets the Number14.
        /// </summary>
        /// <value>
        /// The Number14.
        /// </value>
        public decimal? Number14 { get; set; }

        /// <summary>
        /// Gets or sets the Number15.
        /// </summary>
        /// <value>
        /// The Number15.
        /// </value>
        public decimal? Number15 { get; set; }

        /// <summary>
        /// Gets or sets the Text1.
        /// </summary>
        /// <value>
        /// The Text1.
        /// </value>
        public string Text1 { get; set; }

        /// <summary>
        /// Gets or sets the Text2.
        /// </summary>
        /// <value>
        /// The Text2.
        /// </value>
        public string Text2 { get; set; }

        /// <summary>
        /// Gets or sets the Text3.
        /// </summary>
        /// <value>
        /// The Text3.
        /// </value>
        public string Text3 { get; set; }

        /// <summary>
        /// Gets or sets the Text4.
        /// </summary>
        /// <value>
        /// The Text4.
        /// </value>
        public string Text4 { get; set; }

        /// <summary>
        /// Gets or sets the Text5.
        /// </summary>
        /// <value>
        /// The Text5.
        /// </value>
        public string Text5 { get; set; }

        /// <summary>
        /// Gets or sets the Text6.
        /// </summary>
        /// <value>
        /// The Text6.
        /// </value>
        public string Text6 { get; set; }

        /// <summary>
        /// Gets or sets the Text7.
        /// </summary>
        /// <value>
        /// The Text7.
        /// </value>
        public string Text7 { get; set; }

        /// <summary>
        /// Gets or sets the Text8.
        /// </summary>
        /// <value>
        /// The Text8.
        /// </value>
        public string Text8 { get; set; }

        /// <summary>
        /// Gets or sets the Text9.
        /// </summary>
        /// <value>
        /// The Text9.
        /// </value>
        public string Text9 { get; set; }

        /// <summary>
        /// Gets or sets the Text10.
        /// </summary>
        /// <value>
        /// The Text10.
        /// </value>
        public string Text10 { get; set; }

        /// <summary>
        /// Gets or sets the Text11.
        /// </summary>
        /// <value>
        /// The Text11.
        /// </value>
        public string Text11 { get; set; }

        /// <summary>
        /// Gets or sets the Text12.
        /// </summary>
        /// <value>
        /// The Text12.
        /// </value>
        public string Text12 { get; set; }

        /// <summary>
        /// Gets or sets the Text13.
        /// </summary>
        /// <value>
        /// The Text13.
        /// </value>
        public string Text13 { get; set; }

        /// <summary>
        /// Gets or sets the Text14.
        /// </summary>
        /// <value>
        /// The Text14.
        /// </value>
        public string Text14 { get; set; }

        /// <summary>
        /// Gets or sets the Text15.
        /// </summary>
        /// <value>
        /// The Text15.
        /// </value>
        public string Text15 { get; set; }

        /// <summary>
        /// Gets or sets the Date1.
        /// </summary>
        /// <value>
        /// The Date1.
        /// </value>
        public DateTime? Date1 { get; set; }

        /// <summary>
        /// Gets or sets the Date2.
        /// </summary>
        /// <value>
        /// The Date2.
        /// </value>
        public DateTime? Date2 { get; set; }

        /// <summary>
        /// Gets or sets the Date3.
        /// </summary>
        /// <value>
        /// The Date3.
        /// </value>
        public DateTime? Date3 { get; set; }

        /// <summary>
        /// Gets or sets the Date4.
        /// </summary>
        /// <value>
        /// The Date4.
        /// </value>
        public DateTime? Date4 { get; set; }

        /// <summary>
        /// Gets or sets the Date5.
        /// </summary>
        /// <value>
        /// The Date5.
        /// </value>
        public DateTime? Date5 { get; set; }

        /// <summary>
        /// Gets or sets the Date6.
        /// </summary>
        /// <value>
        /// The Date6.
        /// </value>
        public DateTime? Date6 { get; set; }

        /// <summary>
        /// Gets or sets the Date7.
        /// </summary>
        /// <value>
        /// The Date7.
        /// </value>
        public DateTime? Date7 { get; set; }

        /// <summary>
        /// Gets or sets the Date8.
        /// </summary>
        /// <value>
        /// The Date8.
        /// </value>
        public DateTime? Date8 { get; set; }

        /// <summary>
        /// Gets or sets the Date9.
        /// </summary>
        /// <value>
        /// The Date9.
        /// </value>
        public DateTime? Date9 { get; set; }

        /// <summary>
        /// Gets or sets the Date10.
        /// </summary>
        /// <value>
        /// The Date10.
        /// </value>
        public DateTime? Date10 { get; set; }

        /// <summary>
        /// Gets or sets the document version.
        /// </summary>
        /// <value>
        /// The document version.
        /// </value>
        public int Version { get; set; }

        /// <summary>
        /// Gets or sets the revision.
        /// </summary>
        /// <value>
        /// The revision.
        /// </value>
        public string Revision { get; set; }

        /// <summary>
        /// Gets or sets the revision status.
        /// </summary>
        /// <value>
        /// The revision status.
        /// </value>
        public string RevisionStatus { get; set; }

        /// <summary>
        /// Gets or sets the database document.
        /// </summary>
        /// <value>
        /// The database document.
        /// </value>
        public HierarchyDocument HierarchyDocument { get; set; }

        /// <summary>
        /// Gets or sets the element format.
        /// </summary>
        /// <value>
        /// The element format.
        /// </value>
        public ElementFormat ElementFormat { get; set; }

        public ICommand OpenFastViewer { get; set; }

        public ICommand OpenReminder { get; set; }

        public ICommand OpenShare { get; set; }

        public ICommand OpenRelation { get; set; }

        public ICommand OpenNote { get; set; }

        public ICommand OpenWFReport { get; set; }

        public ICommand OpenPDF { get; set; }

        public ICommand OpenLink { get; set; }
        #region constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyDocumentVisual"/> class.
        /// </summary>
        public HierarchyDocumentVisual()
        {
            // Each row keeps its own state context instead of the shared UI state service, so that
            // plugin commands launched from a row act on that row's document only. The hierarchy
            // element and document item URIs are copied from the shared service when the row is
            // created; the site type is always Main. Rows created before the selection changes
            // keep the older element values.
            _stateContext = new UIStateServiceBasic()
            {
                SelectedDocuments = new List<HierarchyDocument>(),
                SelectedHierarchySiteType = HierarchySiteType.Main,
                SelectedHierarchyElement = UIStateService.Instance.SelectedHierarchyElement,
                SelectedHierarchyElementItemURI = UIStateService.Instance.SelectedHierarchyElementItemURI,
                SelectedHierarchyElementStringItemUri = UIStateService.Instance.SelectedHierarchyElementStringItemUri,
                SelectedDocumentsItemUris = UIStateService.Instance.SelectedDocumentsItemUris
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HierarchyDocumentVisual" /> class.
        /// </summary>
        /// <param name="document">The document.</param>
        /// <param name="elementFormat">The element format.</param>
        public HierarchyDocumentVisual(HierarchyDocument document, ElementFormat elementFormat)
            : this()
        {
            // The wrapped document and format are kept so that commands can pass the underlying
            // document to plugins. The display values below are copied once, so edits to the
            // document after construction do not update the row.
            HierarchyDocument = document;
            ElementFormat = elementFormat;

            WebDavName = document.WebDavName;
            Extension = document.Extension;
            CreationDate = document.CreationDate;
            ModifiedDate = document.ModifiedDate;
            ModifiedName = document.ModifiedName;
            FileSize = document.FileSize;
            CreatorName = document.CreatorName;
            ImportName = document.ImportName;
            Version = document.Version;
            Revision = document.Revision;
            RevisionStatus = document.RevisionStatus;


            // Every command takes the row as its parameter rather than using this instance, so the
            // XAML binding must pass the row object as the command parameter; any other parameter
            // makes the command do nothing.
            OpenFastViewer = new DelegateCommand<object>(OpenFastViewer_Execute);
            OpenReminder = new DelegateCommand<object>(OpenReminder_Execute);
            OpenShare = new DelegateCommand<object>(OpenShare_Execute);
            OpenRelation = new DelegateCommand<object>(OpenRelation_Execute);
            OpenNote = new DelegateCommand<object>(OpenNote_Execute);
            OpenWFReport = new DelegateCommand<object>(OpenWFReport_Execute);
            OpenPDF = new DelegateCommand<object>(OpenPDF_Execute);
            OpenLink = new DelegateCommand<object>(OpenLink_Execute);

            ExtensionIcon = new ExtensionIconVisual();

            // Documents without an extension get an empty icon visual instead of a lookup; the
            // icon object itself is always created so bindings never see null.
            if (document.Extension != null)
            {
                ExtensionIcon.SetIconBitmapSource(IconReader.GetIconFromExtension(document.Extension, cyroRel.Common.IconCreator.IconSize.Small, false));
            }

            // The status icon is built once from the item status at construction; later changes to
            // the document's status are not reflected unless a new row is created.
            IconItemStatus = new ItemStatusIcons(document.ItemStatus);

            // Extra fields are read only when the document has any. Each lookup is cast with "as",
            // so a missing field or one of a different type gives null and leaves the matching
            // property at its default: null for text, date and number fields.
            if (document.ExtraFields != null && document.ExtraFields.Count > 0)
            {
                TextExtraField extraFieldT1 = document.GetExtraField(DocumentField.Text1) as TextExtraField;
                TextExtraField extraFieldT2 = document.GetExtraField(DocumentField.Text2) as TextExtraField;
                TextExtraField extraFieldT3 = document.GetExtraField(DocumentField.Text3) as TextExtraField;
                TextExtraField extraFieldT4 = document.GetExtraField(DocumentField.Text4) as TextExtraField;
                TextExtraField extraFieldT5 = document.GetExtraField(DocumentField.Text5) as TextExtraField;
                TextExtraField extraFieldT6 = document.GetExtraField(DocumentField.Text6) as TextExtraField;
                TextExtraField extraFieldT7 = document.GetExtraField(DocumentField.Text7) as TextExtraField;
                TextExtraField extraFieldT8 = document.GetExtraField(DocumentField.Text8) as TextExtraField;
                TextExtraField extraFieldT9 = document.GetExtraField(DocumentField.Text9) as TextExtraField;
                TextExtraField extraFieldT10 = document.GetExtraField(DocumentField.Text10) as TextExtraField;
                TextExtraField extraFieldT11 = document.GetExtraField(DocumentField.Text11) as TextExtraField;
                TextExtraField extraFieldT12 = document.GetExtraField(DocumentField.Text12) as TextExtraField;
                TextExtraField extraFieldT13 = document.GetExtraField(DocumentField.Text13) as TextExtraField;
                TextExtraField extraFieldT14 = document.GetExtraField(DocumentField.Text14) as TextExtraField;
                TextExtraField extraFieldT15 = document.GetExtraField(DocumentField.Text15) as TextExtraField;
                DateTimeExtraField extraFieldD1 = document.GetExtraField(DocumentField.Date1) as DateTimeExtraField;
                DateTimeExtraField extraFieldD2 = document.GetExtraField(DocumentField.Date2) as DateTimeExtraField;
                DateTimeExtraField extraFieldD3 = document.GetExtraField(DocumentField.Date3) as DateTimeExtraField;
                DateTimeExtraField extraFieldD4 = document.GetExtraField(DocumentField.Date4) as DateTimeExtraField;
                DateTimeExtraField extraFieldD5 = document.GetExtraField(DocumentField.Date5) as DateTimeExtraField;
                DateTimeExtraField extraFieldD6 = document.GetExtraField(DocumentField.Date6) as DateTimeExtraField;
                DateTimeExtraField extraFieldD7 = document.GetExtraField(DocumentField.Date7) as DateTimeExtraField;
                DateTimeExtraField extraFieldD8 = document.GetExtraField(DocumentField.Date8) as DateTimeExtraField;
                DateTimeExtraField extraFieldD9 = document.GetExtraField(DocumentField.Date9) as DateTimeExtraField;
                DateTimeExtraField extraFieldD10 = document.GetExtraField(DocumentField.Date10) as DateTimeExtraField;
                NumberExtraField extraFieldN1 = document.GetExtraField(DocumentField.Number1) as NumberExtraField;
                NumberExtraField extraFieldN2 = document.GetExtraField(DocumentField.Number2) as NumberExtraField;
                NumberExtraField extraFieldN3 = document.GetExtraField(DocumentField.Number3) as NumberExtraField;
                NumberExtraField extraFieldN4 = document.GetExtraField(DocumentField.Number4) as NumberExtraField;
                NumberExtraField extraFieldN5 = document.GetExtraField(DocumentField.Number5) as NumberExtraField;
                NumberExtraField extraFieldN6 = document.GetExtraField(DocumentField.Number6) as NumberExtraField;
                NumberExtraField extraFieldN7 = document.GetExtraField(DocumentField.Number7) as NumberExtraField;
                NumberExtraField extraFieldN8 = document.GetExtraField(DocumentField.Number8) as NumberExtraField;
                NumberExtraField extraFieldN9 = document.GetExtraField(DocumentField.Number9) as NumberExtraField;
                NumberExtraField extraFieldN10 = document.GetExtraField(DocumentField.Number10) as NumberExtraField;
                NumberExtraField extraFieldN11 = document.GetExtraField(DocumentField.Number11) as NumberExtraField;
                NumberExtraField extraFieldN12 = document.GetExtraField(DocumentField.Number12) as NumberExtraField;
                NumberExtraField extraFieldN13 = document.GetExtraField(DocumentField.Number13) as NumberExtraField;
                NumberExtraField extraFieldN14 = document.GetExtraField(DocumentField.Number14) as NumberExtraField;
                NumberExtraField extraFieldN15 = document.GetExtraField(DocumentField.Number15) as NumberExtraField;

                // Only fields that are present overwrite the property, so a null extra field and
                // an absent one look the same in the grid.
                if (extraFieldT1 != null)
                {
                    Text1 = extraFieldT1.Value;
                }
                if (extraFieldT2 != null)
                {
                    Text2 = extraFieldT2.Value;
                }
                if (extraFieldT3 != null)
                {
                    Text3 = extraFieldT3.Value;
                }
                if (extraFieldT4 != null)
                {
                    Text4 = extraFieldT4.Value;
                }
                if (extraFieldT5 != null)
                {
                    Text5 = extraFieldT5.Value;
                }
                if (extraFieldT6 != null)
                {
                    Text6 = extraFieldT6.Value;
                }
                if (extraFieldT7 != null)
                {
                    Text7 = extraFieldT7.Value;
                }
                if (extraFieldT8 != null)
                {
                    Text8 = extraFieldT8.Value;
                }
                if (extraFieldT9 != null)
                {
                    Text9 = extraFieldT9.Value;
                }
                if (extraFieldT10 != null)
                {
                    Text10 = extraFieldT10.Value;
                }
                if (extraFieldT11 != null)
                {
                    Text11 = extraFieldT11.Value;
                }
                if (extraFieldT12 != null)
                {
                    Text12 = extraFieldT12.Value;
                }
                if (extraFieldT13 != null)
                {
                    Text13 = extraFieldT13.Value;
                }
                if (extraFieldT14 != null)
                {
                    Text14 = extraFieldT14.Value;
                }
                if (extraFieldT15 != null)
                {
                    Text15 = extraFieldT15.Value;
                }
                if (extraFieldD1 != null)
                {
                    Date1 = extraFieldD1.Value;
                }
                if (extraFieldD2 != null)
                {
                    Date2 = extraFieldD2.Value;
                }
                if (extraFieldD3 != null)
                {
                    Date3 = extraFieldD3.Value;
                }
                if (extraFieldD4 != null)
                {
                    Date4 = extraFieldD4.Value;
                }
                if (extraFieldD5 != null)
                {
                    Date5 = extraFieldD5.Value;
                }
                if (extraFieldD6 != null)
                {
                    Date6 = extraFieldD6.Value;
                }
                if (extraFieldD7 != null)
                {
                    Date7 = extraFieldD7.Value;
                }
                if (extraFieldD8 != null)
                {
                    Date8 = extraFieldD8.Value;
                }
                if (extraFieldD9 != null)
                {
                    Date9 = extraFieldD9.Value;
                }
                if (extraFieldD10 != null)
                {
                    Date10 = extraFieldD10.Value;
                }
                if (extraFieldN1 != null)
                {
                    Number1 = extraFieldN1.Value;
                }
                if (extraFieldN2 != null)
                {
                    Number2 = extraFieldN2.Value;
                }
                if (extraFieldN3 != null)
                {
                    Number3 = extraFieldN3.Value;
                }
                if (extraFieldN4 != null)
                {
                    Number4 = extraFieldN4.Value;
                }
                if (extraFieldN5 != null)
                {
                    Number5 = extraFieldN5.Value;
                }
                if (extraFieldN6 != null)
                {
                    Number6 = extraFieldN6.Value;
                }
                if (extraFieldN7 != null)
                {
                    Number7 = extraFieldN7.Value;
                }
                if (extraFieldN8 != null)
                {
                    Number8 = extraFieldN8.Value;
                }
                if (extraFieldN9 != null)
                {
                    Number9 = extraFieldN9.Value;
                }
                if (extraFieldN10 != null)
                {
                    Number10 = extraFieldN10.Value;
                }
                if (extraFieldN11 != null)
                {
                    Number11 = extraFieldN11.Value;
                }
                if (extraFieldN12 != null)
                {
                    Number12 = extraFieldN12.Value;
                }
                if (extraFieldN13 != null)
                {
                    Number13 = extraFieldN13.Value;
                }
                if (extraFieldN14 != null)
                {
                    Number14 = extraFieldN14.Value;
                }
                if (extraFieldN15 != null)
                {
                    Number15 = extraFieldN15.Value;
                }
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Opens the fast viewer execute.
        /// </summary>
        /// <param name="param">The param.</param>
        public void OpenFastViewer_Execute(object param)
        {
            // A parameter that is not a row is ignored silently. This command, unlike the plugin
            // commands, does not require the row to have an underlying document.
            HierarchyDocumentVisual document = param as HierarchyDocumentVisual;

            if (document != null)
            {
                // The selection event is published before the icon-click event so that listeners
                // handling the click already see this row as selected.
                _eventAggregator.GetEvent<SelectedDocumentVisual>().Publish(document);
                _eventAggregator.GetEvent<DocumentGridIconClickedEvent>().Publish(document);
            }
        }

        /// <summary>
        /// Opens the reminder execute.
        /// </summary>
        /// <param name="param">The param.</param>
        public void OpenReminder_Execute(object param)
        {
            HierarchyDocumentVisual document = param as HierarchyDocumentVisual;

            // Each plugin command does nothing when the parameter is not a row or the row has no
            // underlying document. The row is marked selected even when the plugin is not found
            // further down.
            if (document != null && document.HierarchyDocument != null)
            {
                _eventAggregator.GetEvent<SelectedDocumentVisual>().Publish(document);

                // Plugins are looked up by name at every click; if no plugin with that name is
                // loaded the click does nothing after the selection event.
                ICommandAction command = MainViewModel.GetPluginByName("DocumentFollowUpCommandAction");

                if (command != null)
                {
                    // The selection is replaced with a one-item list so the plugin acts on the
                    // clicked row alone, whatever else is selected in the grid.
                    _stateContext.SelectedDocuments = new List<HierarchyDocument>() { document.HierarchyDocument };

                    // The element format is resolved synchronously through the provider before the
                    // plugin runs, which blocks the click until the lookup ends. A null result is
                    // passed on as is.
                    _stateContext.SelectedDocumentFormat = GetSelectedDocumentFormat(document.HierarchyDocument);

                    // Initialize must run before Execute on every click, because the same plugin
                    // instance may be reused with another row's context.
                    command.Initialize(HierarchyProviderService.Instance.HierarchyProvider, _stateContext, EventAggregatorService.Instance.EventAggregator);
                    command.Execute();
                }
            }
        }

        /// <summary>
        /// Opens the share execute.
        /// </summary>
        /// <param name="param">The param.</param>
        public void OpenShare_Execute(object param)
        {
            HierarchyDocumentVisual document = param as HierarchyDocumentVisual;

            if (document != null && document.HierarchyDocument != null)
            {
                _eventAggregator.GetEvent<SelectedDocumentVisual>().Publish(document);

                ICommandAction command = MainViewModel.GetPluginByName("DocumentShareCommandAction");

                if (command != null)
                {
                    _stateContext.SelectedDocuments = new List<HierarchyDocument>() { document.HierarchyDocument };

                    _stateContext.SelectedDocumentFormat = GetSelectedDocumentFormat(document.HierarchyDocument);

                    command.Initialize(HierarchyProviderService.Instance.HierarchyProvider, _stateContext, EventAggregatorService.Instance.EventAggregator);
                    command.Execute();
                }
            }
        }

        /// <summary>
        /// Opens the note execute.
        /// </summary>
        /// <param name="param">The param.</param>
        public void OpenNote_Execute(object param)
        {
            HierarchyDocumentVisual document = param as HierarchyDocumentVisual;

            if (document != null && document.HierarchyDocument != null)
            {
                _eventAggregator.GetEvent<SelectedDocumentVisual>().Publish(document);

                ICommandAction command = MainViewModel.GetPluginByName("DocumentEditAttributesCommandAction");

                if (command != null)
                {
                    _stateContext.SelectedDocuments = new List<HierarchyDocument>() { document.HierarchyDocument };

                    _stateContext.SelectedDocumentFormat = GetSelectedDocumentFormat(document.HierarchyDocument);

                    command.Initialize(HierarchyProviderService.Instance.HierarchyProvider, _stateContext, EventAggregatorService.Instance.EventAggregator);
                    // The option is set after Initialize and before Execute, so the
                    // edit-attributes plugin opens on item notes; setting it before Initialize
                    // risks it being reset.
                    command.CommandOption = "ItemNotes";
                    command.Execute();
                }
            }
        }

        /// <summary>
        /// Opens the relation execute.
        /// </summary>
        /// <param name="param">The param.</param>
        public void OpenRelation_Execute(object param)
        {
            HierarchyDocumentVisual document = param as HierarchyDocumentVisual;

            if (document != null && document.HierarchyDocument != null)
            {
                _eventAggregator.GetEvent<SelectedDocumentVisual>().Publish(document);

                ICommandAction command = MainViewModel.GetPluginByName("DocumentRelatedCommandAction");

                if (command != null)
                {
                    // The relation, workflow report and link source plugins are given the one-item
                    // selection but no document format, so the context still holds whatever format
                    // an earlier command on this row stored, or none.
                    _stateContext.SelectedDocuments = new List<HierarchyDocument>() { document.HierarchyDocument };

                    command.Initialize(HierarchyProviderService.Instance.HierarchyProvider, _stateContext, EventAggregatorService.Instance.EventAggregator);
                    command.Execute();
                }
            }
        }

        /// <summary>
        /// Opens the wf report execute.
        /// </summary>
        /// <param name="param">The param.</param>
        public void OpenWFReport_Execute(object param)
        {
            HierarchyDocumentVisual document = param as HierarchyDocumentVisual;

            if (document != null && document.HierarchyDocument != null)
            {
                _eventAggregator.GetEvent<SelectedDocumentVisual>().Publish(document);

                ICommandAction command = MainViewModel.GetPluginByName("DocumentOpenWFReportCommandAction");

                if (command != null)
                {
                    _stateContext.SelectedDocuments = new List<HierarchyDocument>() { document.HierarchyDocument };

                    command.Initialize(HierarchyProviderService.Instance.HierarchyProvider, _stateContext, EventAggregatorService.Instance.EventAggregator);
                    command.Execute();
                }
            }
        }

        /// <summary>
        /// Opens the PDF execute.
        /// </summary>
        /// <param name="param">The param.</param>
        public void OpenPDF_Execute(object param)
        {
            HierarchyDocumentVisual document = param as HierarchyDocumentVisual;

            // This command does the same as the preview command but also requires an underlying
            // document before publishing.
            if (document != null && document.HierarchyDocument != null)
            {
                _eventAggregator.GetEvent<SelectedDocumentVisual>().Publish(document);
                _eventAggregator.GetEvent<DocumentGridIconClickedEvent>().Publish(document);
            }
        }

        /// <summary>
        /// Opens the link execute.
        /// </summary>
        /// <param name="param">The param.</param>
        public void OpenLink_Execute(object param)
        {
            HierarchyDocumentVisual document = param as HierarchyDocumentVisual;

            if (document != null && document.HierarchyDocument != null)
            {
                _eventAggregator.GetEvent<SelectedDocumentVisual>().Publish(document);

                ICommandAction command = MainViewModel.GetPluginByName("DocumentOpenLinkSourceCommandAction");

                if (command != null)
                {
                    _stateContext.SelectedDocuments = new List<HierarchyDocument>() { document.HierarchyDocument };

                    command.Initialize(HierarchyProviderService.Instance.HierarchyProvider, _stateContext, EventAggregatorService.Instance.EventAggregator);
                    command.Execute();
                }
            }
        }
        #endregion

        #region Internal Methods

        /// <summary>
        /// Looks up the element format of a document for the plugin state context. Returns null
        /// when the document is null, has no item URI, the URI cannot be parsed, or the provider
        /// call fails or yields no result. It never throws for a bad URI string; the parse error is
        /// logged and swallowed.
        /// </summary>
        internal static ElementFormat GetSelectedDocumentFormat(HierarchyDocument document)
        {
            if (document == null || string.IsNullOrEmpty(document.ItemUri))
            {
                return null;
            }

            ItemURI docItemURI = null;

            // Constructing an ItemURI from a malformed string throws, and the exception is caught
            // here so one bad row cannot break a plugin command.
            try
            {
                docItemURI = new ItemURI(document.ItemUri);
            }
            catch (Exception e)
            {
                _log.Error(e, "Error in GetSelectedDocumentFormat()");
            }

            if (docItemURI == null)
            {
                return null;
            }

            // A link item has no element format of its own, so the lookup follows the link to the
            // item it points to. Without this step a link would be resolved against the link entry
            // instead of the target document.
            if (docItemURI.IsLinkItselve)
            {
                docItemURI = docItemURI.GetLinkedItemUri();
            }

            // The provider call is asynchronous but this method and its callers are synchronous,
            // so it blocks until the result arrives. Callers run on the UI thread from grid
            // commands, so a slow provider stalls the grid for the length of the call.
            var task = AsyncHelpers.RunSync<HierarchyProviderResult<ElementFormat>>(() => { return HierarchyProviderService.Instance.HierarchyProvider.ElementFormat_GetByItemUriAsync(docItemURI); });

            // A successful call can still carry a null result; both checks are needed so that only
            // a real format is returned.
            if (task.IsSuccess && task.Result != null)
            {
                return task.Result;
            }

            return null;
        }


        #endregion
    }

}
