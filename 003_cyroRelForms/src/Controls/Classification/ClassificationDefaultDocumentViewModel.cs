/*
 * Shows a document's classification fields as a list of editable field visuals and writes the
 * edited values back into the same document. SetHierarchyDocument builds one
 * OneClassificationVisual for each visible, non-system setting, in Order sequence. It fills each
 * visual from the document through UpdateVisualFromDocument and subscribes to its changes, so user
 * edits publish DocumentClassificationFieldChanged through the event aggregator.
 * GetUnmodifiedHierarchyDocument copies the values back and can run save plugins on the document;
 * GetModifiedHierarchyDocument also stamps the current user and time. Validity and dirty state
 * live in the parent view model, and SetHierarchyDocument must run before the other methods.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using Nornenia.Unify.Common;
using Prism.Events;
using cyroRel.API;
using cyroRel.API.Events;
using cyroRel.API.Plugins;
using cyroRel.Common;
using cyroRel.Utils;
using cyroRel.Forms.ViewModel;
using ViewModelBase = cyroRel.Forms.ViewModel.ViewModelBase;

namespace cyroRel.Forms.Controls.Classification
{
    /// <summary>
    /// Implements IErrorTracker by exposing the ErrorCollectorTracker created in
    /// SetHierarchyDocument, and IChangesGetter by delegating IsValid and IsDirty to whichever
    /// parent view model the constructor received.
    /// </summary>
    public class ClassificationDefaultDocumentViewModel : ViewModelBase, IErrorTracker, IChangesGetter
    {
        #region fields
        /// <summary>
        /// A copy of the incoming settings sorted by ascending Order; the element list built in
        /// SetHierarchyDocument follows this sequence.
        /// </summary>
        private readonly List<DocumentFieldViewSettings> _settings;
        /// <summary>
        /// Chooses which visibility flag IsVisible tests: NewClassification when true,
        /// EditClassification otherwise.
        /// </summary>
        private readonly bool _newMode;
        /// <summary>
        /// Runs each plugin's before-save and save steps when values are collected; both
        /// constructors reject null here.
        /// </summary>
        private readonly ISaveClassificationHelper _saveClassificationHelper;
        /// <summary>
        /// The document being edited. SetHierarchyDocument sets it, UpdateVisualFromDocument reads
        /// it, and collecting values overwrites its fields in place.
        /// </summary>
        internal HierarchyDocument _hierarchyDocument;
        /// <summary>
        /// Gate for the PropertyChanged handlers. It is false while UpdateVisualFromDocument writes
        /// into a visual, so programmatic refreshes publish no field-changed events, and it is set
        /// back to true when that method finishes.
        /// </summary>
        private bool _fireClassificationFieldChanged;
        #endregion

        #region properties
        /// <summary>
        /// Each constructor sets exactly one of this and ClassificationEditViewModel and leaves the
        /// other null.
        /// </summary>
        public ClassificationViewModel ClassificationViewModel { get; }
        public ClassificationEditViewModel ClassificationEditViewModel { get; }

        /// <summary>
        /// Prefers the classification view model and falls back to the edit view model. It is null
        /// only if the constructor received a null parent, and in that case IsValid and IsDirty
        /// both report true.
        /// </summary>
        private IChangesGetter ChangesGetter => (IChangesGetter)ClassificationViewModel ?? ClassificationEditViewModel;
        #endregion

        #region constructors
        /// <summary>
        /// Constructor for use under a ClassificationViewModel; ClassificationEditViewModel stays
        /// null.
        /// </summary>
        public ClassificationDefaultDocumentViewModel(List<DocumentFieldViewSettings> settings, ClassificationViewModel viewModel, bool newMode, ISaveClassificationHelper saveClassificationHelper)
        {
            // OrderBy is stable, so settings with equal Order keep their incoming relative order;
            // a null list throws ArgumentNullException here.
            _settings = settings.OrderBy(v => v.Order).ToList();
            ClassificationViewModel = viewModel;
            ClassificationEditViewModel = null;
            _newMode = newMode;
            _saveClassificationHelper = saveClassificationHelper ?? throw new ArgumentNullException(nameof(saveClassificationHelper));
        }
        /// <summary>
        /// Same setup as the other constructor, but for a ClassificationEditViewModel parent.
        /// </summary>
        public ClassificationDefaultDocumentViewModel(List<DocumentFieldViewSettings> settings, ClassificationEditViewModel editViewModel, bool newMode, ISaveClassificationHelper saveClassificationHelper)
        {
            _settings = settings.OrderBy(v => v.Order).ToList();
            ClassificationViewModel = null;
            ClassificationEditViewModel = editViewModel;
            _newMode = newMode;
            _saveClassificationHelper = saveClassificationHelper ?? throw new ArgumentNullException(nameof(saveClassificationHelper));
        }
        #endregion

        #region methods
        /// <summary>
        /// Binds a document and rebuilds the visual list from scratch. Each call replaces the error
        /// tracker and the whole element collection, so visuals from an earlier call drop out of
        /// ClassificationElements.
        /// </summary>
        public void SetHierarchyDocument(HierarchyDocument hierarchyDocument, bool isClassification = false)
        {
            _hierarchyDocument = hierarchyDocument;
            ErrorTracker = new ErrorCollectorTracker(this);
            // IsDisplay is set to the inverse of isClassification.
            IsClassification = isClassification;
            if (isClassification)
            {
                IsDisplay = false;
            }
            else
            {
                IsDisplay = true;
            }
            // Filled in a local collection and assigned to ClassificationElements only at the end,
            // so bindings see a single change to a complete list.
            var list = new ObservableCollection<OneClassificationVisual>();
            foreach (var setting in _settings)
            {
                // Fields hidden in the current mode, and system fields, get no visual at all, so
                // UpdateVisual and the value collection never see them.
                if (!IsVisible(setting) || setting.SystemField)
                {
                    continue;
                }
                // Every visual shares the tracker just created, so the errors of all fields
                // collect in one place.
                var visual = new OneClassificationVisual(this, setting, ErrorTracker);
                // The visual is filled before the handler below is attached, so the initial values
                // publish no events.
                UpdateVisualFromDocument(visual);
                // Publishes the edited visual's value together with its setting. Which property is
                // read depends on the field family: WebDavName joins the text and the extension,
                // identity text fields use ValueText, FileSize uses ValueFileSize, dates use
                // ValueDate and numbers use ValueNumber.
                visual.PropertyChanged += (s, e) =>
                {
                    // Suppressed while UpdateVisualFromDocument is rewriting values, so only
                    // changes outside a refresh are published.
                    if (!_fireClassificationFieldChanged) { return; }
                    var changedVisual = s as OneClassificationVisual;
                    object o = null;
                    switch (changedVisual.Field)
                    {
                        case DocumentField.WebDavName:
                            o = visual.ValueText + visual.Extension;
                            break;

                        case DocumentField.Extension:
                        case DocumentField.CreatorName:
                        case DocumentField.ModifiedName:
                        case DocumentField.ImportName:
                            o = visual.ValueText;
                            break;

                        case DocumentField.FileSize:
                            o = visual.ValueFileSize;
                            break;

                        case DocumentField.CreationDate:
                        case DocumentField.ModifiedDate:
                        case DocumentField.Date1:
                        case DocumentField.Date2:
                        case DocumentField.Date3:
                        case DocumentField.Date4:
                        case DocumentField.Date5:
                        case DocumentField.Date6:
                        case DocumentField.Date7:
                        case DocumentField.Date8:
                        case DocumentField.Date9:
                        case DocumentField.Date10:
                            o = visual.ValueDate;
                            break;

                        case DocumentField.Text1:
                        case DocumentField.Text2:
                        case DocumentField.Text3:
                        case DocumentField.Text4:
                        case DocumentField.Text5:
                        case DocumentField.Text6:
                        case DocumentField.Text7:
                        case DocumentField.Text8:
                        case DocumentField.Text9:
                        case DocumentField.Text10:
                        case DocumentField.Text11:
                        case DocumentField.Text12:
                        case DocumentField.Text13:
                        case DocumentField.Text14:
                        case DocumentField.Text15:
                        case DocumentField.Revision:
                        case DocumentField.RevisionStatus:
                            // Plain-text formats (check box, text, URL, memo) publish the typed
                            // text block; any other format publishes the selected lookup entry.
                            if (setting.Format == CustomFormats.CheckBoxOnOff ||
                                setting.Format == CustomFormats.Text_Text ||
                                setting.Format == CustomFormats.URL ||
                                setting.Format == CustomFormats.Memo)
                            {
                                o = visual.ValueTextBlock;
                            }
                            else
                            {
                                o = visual.SelectedLookupValue;
                            }
                            break;

                        case DocumentField.Number1:
                        case DocumentField.Number2:
                        case DocumentField.Number3:
                        case DocumentField.Number4:
                        case DocumentField.Number5:
                        case DocumentField.Number6:
                        case DocumentField.Number7:
                        case DocumentField.Number8:
                        case DocumentField.Number9:
                        case DocumentField.Number10:
                        case DocumentField.Number11:
                        case DocumentField.Number12:
                        case DocumentField.Number13:
                        case DocumentField.Number14:
                        case DocumentField.Number15:
                            o = visual.ValueNumber;
                            break;
                    }
                    // Nothing is published when the chosen value is null, and that includes fields
                    // the switch does not list.
                    if (o != null)
                    {
                        cyroRel.API.EventAggregatorService.Instance.EventAggregator.GetEvent<DocumentClassificationFieldChanged>().Publish(new DocumentClassificationFieldChangedEventArgs(changedVisual.Settings, o));
                    }
                };
                list.Add(visual);
            }

            // Initial focus goes to the first element, in settings order, that is enabled, not
            // read-only and has an empty value. Read-only settings can never take focus, because
            // UpdateVisualFromDocument has already disabled them or marked them read-only.
            var focusVisual = list.FirstOrDefault(ea => ea.IsEnabled && !ea.IsReadOnly && string.IsNullOrEmpty(ea.GetValueAsString()));
            if (focusVisual != null)
            {
                focusVisual.IsFocused = true;
            }

            ClassificationElements = list;
        }

        /// <summary>
        /// Nastavi fieldy
        /// </summary>    
        internal void UpdateVisualFromDocument(OneClassificationVisual visual, bool firePropertyChanged = false)
        {
            // Off for the whole method, so the setters below publish no field-changed events even
            // when firePropertyChanged asks them to raise PropertyChanged.
            _fireClassificationFieldChanged = false;
            var setting = visual.Settings;
            bool isLookupField = false;
            // Identity fields are read directly from document properties. Date, Text and Number
            // fields go through GetExtraField and a cast to the matching extra-field type, so a
            // stored extra field of the wrong type throws InvalidCastException.
            switch (visual.Field)
            {
                case DocumentField.CreatorName:
                    visual.SetTextVisual(_hierarchyDocument.CreatorName, firePropertyChanged);
                    // Creator, modifier, file size, extension, creation date and modification date
                    // are forced read-only whatever the setting says.
                    visual.IsReadOnly = true;
                    break;

                case DocumentField.ModifiedName:
                    visual.SetTextVisual(_hierarchyDocument.ModifiedName, firePropertyChanged);
                    visual.IsReadOnly = true;
                    break;

                case DocumentField.WebDavName:
                    // Path.GetFileNameWithoutExtension removes only the last extension, so
                    // "plan.v2.docx" shows as "plan.v2"; the extension is passed separately from
                    // the document's Extension property.
                    visual.SetWebDavNameVisual(Path.GetFileNameWithoutExtension(_hierarchyDocument.WebDavName), _hierarchyDocument.Extension, firePropertyChanged);
                    break;

                case DocumentField.FileSize:
                    visual.SetTextFileSize(_hierarchyDocument.FileSize, firePropertyChanged);
                    visual.IsReadOnly = true;
                    break;

                case DocumentField.Extension:
                    visual.SetTextVisual(_hierarchyDocument.Extension, firePropertyChanged);
                    visual.IsReadOnly = true;
                    break;

                case DocumentField.ImportName:
                    visual.SetTextVisual(_hierarchyDocument.ImportName, firePropertyChanged);
                    break;

                case DocumentField.ModifiedDate:
                    // Dates pass through CheckDate before display, and the edit mask comes from
                    // the setting's format.
                    visual.SetDateVisual(setting.Format, _hierarchyDocument.ModifiedDate.CheckDate(), setting.Format.GetCustomFormatDefinition_EditMask(), firePropertyChanged);
                    visual.IsReadOnly = true;
                    break;

                case DocumentField.CreationDate:
                    visual.SetDateVisual(setting.Format, _hierarchyDocument.CreationDate.CheckDate(), setting.Format.GetCustomFormatDefinition_EditMask(), firePropertyChanged);
                    visual.IsReadOnly = true;
                    break;

                // Revision and RevisionStatus choose a text-block setter or a lookup setter by
                // format; any other format leaves the visual unfilled.
                case DocumentField.Revision:
                    switch (setting.Format)
                    {
                        case CustomFormats.CheckBoxOnOff:
                        case CustomFormats.Text_Text:
                        case CustomFormats.URL:
                        case CustomFormats.Memo:
                            visual.SetTextBlockVisual(_hierarchyDocument.Revision, firePropertyChanged);
                            break;
                        case CustomFormats.Text_Lookup:
                            visual.SetLookup(_hierarchyDocument.Revision, setting.Format, setting.ExtendedData, firePropertyChanged);
                            isLookupField = true;
                            break;
                        case CustomFormats.Text_LookupRep:
                            visual.SetLookupRep(_hierarchyDocument.Revision, setting.Format, setting.LookupRepositoryId, firePropertyChanged);
                            isLookupField = true;
                            break;
                    }
                    break;

                case DocumentField.RevisionStatus:
                    switch (setting.Format)
                    {
                        case CustomFormats.CheckBoxOnOff:
                        case CustomFormats.Text_Text:
                        case CustomFormats.URL:
                        case CustomFormats.Memo:
                            visual.SetTextBlockVisual(_hierarchyDocument.RevisionStatus, firePropertyChanged);
                            break;
                        case CustomFormats.Text_Lookup:
                            visual.SetLookup(_hierarchyDocument.RevisionStatus, setting.Format, setting.ExtendedData, firePropertyChanged);
                            isLookupField = true;
                            break;
                        case CustomFormats.Text_LookupRep:
                            visual.SetLookupRep(_hierarchyDocument.RevisionStatus, setting.Format, setting.LookupRepositoryId, firePropertyChanged);
                            isLookupField = true;
                            break;
                    }
                    break;

                case DocumentField.Date1:
                case DocumentField.Date2:
                case DocumentField.Date3:
                case DocumentField.Date4:
                case DocumentField.Date5:
                case DocumentField.Date6:
                case DocumentField.Date7:
                case DocumentField.Date8:
                case DocumentField.Date9:
                case DocumentField.Date10:
                    visual.SetDateVisual(setting.Format, (DateTimeExtraField)_hierarchyDocument.GetExtraField(setting.Field), setting.Format.GetCustomFormatDefinition_EditMask(), firePropertyChanged);
                    break;

                case DocumentField.Text1:
                case DocumentField.Text2:
                case DocumentField.Text3:
                case DocumentField.Text4:
                case DocumentField.Text5:
                case DocumentField.Text6:
                case DocumentField.Text7:
                case DocumentField.Text8:
                case DocumentField.Text9:
                case DocumentField.Text10:
                case DocumentField.Text11:
                case DocumentField.Text12:
                case DocumentField.Text13:
                case DocumentField.Text14:
                case DocumentField.Text15:
                    // Text extra fields accept more formats than Revision: the multi-lookup and
                    // memo-with-text variants also use the text-block setter, which also receives
                    // the separator character.
                    switch (setting.Format)
                    {
                        case CustomFormats.CheckBoxOnOff:
                        case CustomFormats.Text_Text:
                        case CustomFormats.URL:
                        case CustomFormats.Memo:
                        case CustomFormats.MultiLookup:
                        case CustomFormats.MemoWithText:
                        case CustomFormats.MultiLookupWithText:
                            visual.SetTextBlockVisual((TextExtraField)_hierarchyDocument.GetExtraField(setting.Field), setting.Format, setting.SeparatorChar, firePropertyChanged);
                            break;
                        case CustomFormats.Text_Lookup:
                            visual.SetLookup((TextExtraField)_hierarchyDocument.GetExtraField(setting.Field), setting.Format, setting.ExtendedData, firePropertyChanged);
                            isLookupField = true;
                            break;
                        case CustomFormats.Text_LookupRep:
                            visual.SetLookupRep((TextExtraField)_hierarchyDocument.GetExtraField(setting.Field), setting.Format, setting.LookupRepositoryId, firePropertyChanged);
                            isLookupField = true;
                            break;
                    }
                    break;

                case DocumentField.Number1:
                case DocumentField.Number2:
                case DocumentField.Number3:
                case DocumentField.Number4:
                case DocumentField.Number5:
                case DocumentField.Number6:
                case DocumentField.Number7:
                case DocumentField.Number8:
                case DocumentField.Number9:
                case DocumentField.Number10:
                case DocumentField.Number11:
                case DocumentField.Number12:
                case DocumentField.Number13:
                case DocumentField.Number14:
                case DocumentField.Number15:
                    visual.SetNumberVisual(setting.Format, (NumberExtraField)_hierarchyDocument.GetExtraField(setting.Field), setting.Format.GetCustomFormatDefinition_EditMask(), setting.Format.GetCustomFormatDefinition_CurrencySign(), firePropertyChanged);
                    break;
            }

            // A read-only setting disables lookup visuals entirely but only marks other visuals
            // read-only; isLookupField records which kind of setter ran above.
            if (setting.ReadOnly)
            {
                if (isLookupField)
                {
                    visual.IsEnabled = false;
                }
                else
                {
                    visual.IsReadOnly = true;
                }
            }
            _fireClassificationFieldChanged = true;
        }

        /// <summary>
        /// Refreshes one field from the stored document with change notification on, and does
        /// nothing when that field has no visual. ClassificationElements is null until
        /// SetHierarchyDocument has run.
        /// </summary>
        public void UpdateVisual(DocumentField field)
        {
            var visual = ClassificationElements.FirstOrDefault(f => f.Field == field);
            if (visual != null)
            {
                UpdateVisualFromDocument(visual, true);
            }
        }

        /// <summary>
        /// For example, a setting flagged only with NewClassification appears when a document is
        /// created but not when it is edited.
        /// </summary>
        private bool IsVisible(DocumentFieldViewSettings setting)
        {
            if (!_newMode)
            {
                return setting.Visibility.HasFlag(DocumentVisibility.EditClassification);
            }
            return setting.Visibility.HasFlag(DocumentVisibility.NewClassification);
        }
        #endregion

        #region document methods
        /// <summary>
        /// The stored document is updated in place with the form values. This method differs from
        /// GetModifiedHierarchyDocument only in that it skips the modifier stamp.
        /// </summary>
        public HierarchyDocument GetUnmodifiedHierarchyDocument(List<IClassification> pluginsUsed = null, ItemOperation? itemOperation = null, Window parent = null)
        {
            return GetUnmodifiedHierarchyDocumentInternal(pluginsUsed, itemOperation, parent);
        }

        private HierarchyDocument GetUnmodifiedHierarchyDocumentInternal(List<IClassification> pluginsUsed, ItemOperation? itemOperation, Window parent)
        {
            // Only fields that have visuals are written back. The switch skips creator, modifier
            // and creation/modification date, so the form never overwrites those document values.
            foreach (var item in ClassificationElements)
            {
                switch (item.Field)
                {
                    case DocumentField.WebDavName:
                        // Only the typed base name is trimmed; for example, "  plan " becomes
                        // "plan" followed directly by the visual's Extension.
                        _hierarchyDocument.WebDavName = item.ValueText.Trim() + item.Extension;
                        break;

                    case DocumentField.FileSize:
                        _hierarchyDocument.FileSize = item.ValueFileSize;
                        break;

                    case DocumentField.Extension:
                        _hierarchyDocument.Extension = item.ValueText.Trim();
                        break;

                    case DocumentField.ImportName:
                        // Null or empty text becomes string.Empty, so these fields always receive
                        // a string, never null.
                        _hierarchyDocument.ImportName = string.IsNullOrEmpty(item.ValueText) ? string.Empty : item.ValueText.Trim();
                        break;

                    case DocumentField.Revision:
                        // Revision and RevisionStatus are read from ValueTextBlock whatever their
                        // format.
                        _hierarchyDocument.Revision = string.IsNullOrEmpty(item.ValueTextBlock) ? string.Empty : item.ValueTextBlock.Trim();
                        break;

                    case DocumentField.RevisionStatus:
                        _hierarchyDocument.RevisionStatus = string.IsNullOrEmpty(item.ValueTextBlock) ? string.Empty : item.ValueTextBlock.Trim();
                        break;

                    case DocumentField.Date1:
                    case DocumentField.Date2:
                    case DocumentField.Date3:
                    case DocumentField.Date4:
                    case DocumentField.Date5:
                    case DocumentField.Date6:
                    case DocumentField.Date7:
                    case DocumentField.Date8:
                    case DocumentField.Date9:
                    case DocumentField.Date10:
                        // Extra date fields go through CheckDate and are stored through the
                        // document's field indexer.
                        _hierarchyDocument[item.Field] = item.ValueDate.CheckDate();
                        break;

                    case DocumentField.Text1:
                    case DocumentField.Text2:
                    case DocumentField.Text3:
                    case DocumentField.Text4:
                    case DocumentField.Text5:
                    case DocumentField.Text6:
                    case DocumentField.Text7:
                    case DocumentField.Text8:
                    case DocumentField.Text9:
                    case DocumentField.Text10:
                    case DocumentField.Text11:
                    case DocumentField.Text12:
                    case DocumentField.Text13:
                    case DocumentField.Text14:
                    case DocumentField.Text15:
                        // Text extra fields follow the same rule: empty or null text becomes
                        // string.Empty, and anything else is trimmed.
                        _hierarchyDocument[item.Field] = string.IsNullOrEmpty(item.ValueTextBlock) ? string.Empty : item.ValueTextBlock.Trim();
                        break;

                    case DocumentField.Number1:
                    case DocumentField.Number2:
                    case DocumentField.Number3:
                    case DocumentField.Number4:
                    case DocumentField.Number5:
                    case DocumentField.Number6:
                    case DocumentField.Number7:
                    case DocumentField.Number8:
                    case DocumentField.Number9:
                    case DocumentField.Number10:
                    case DocumentField.Number11:
                    case DocumentField.Number12:
                    case DocumentField.Number13:
                    case DocumentField.Number14:
                    case DocumentField.Number15:
                        // The number text is converted to a nullable decimal before it is stored.
                        _hierarchyDocument[item.Field] = item.ValueNumber.NumberToNullableDecimal();
                        break;
                }
            }

            // doc is the same instance as _hierarchyDocument, so changes made by plugins and by
            // callers also change the view model's stored document.
            var doc = _hierarchyDocument;

            // Plugins run only when the list has at least one entry and an operation is given;
            // otherwise the document is returned holding just the form values.
            if (pluginsUsed?.Any() == true && itemOperation != null)
            {
                // Null entries are skipped. Each plugin finishes its before-save and save steps
                // before the next one starts, in list order.
                foreach (var plugin in pluginsUsed.Where(a => a != null))
                {
                    // The asynchronous before-save step is waited on through AsyncHelpers.RunSync,
                    // so it completes before the save step runs on the same document.
                    AsyncHelpers.RunSync(() => _saveClassificationHelper.RunBeforeSaveClassification(parent, plugin, itemOperation.Value, doc));
                    _saveClassificationHelper.RunSaveClassification(parent, plugin, itemOperation.Value, doc);
                }
            }

            return doc;
        }

        public HierarchyDocument GetModifiedHierarchyDocument(List<IClassification> pluginsUsed = null, ItemOperation? itemOperation = null, Window parent = null)
        {
            // Values are collected and plugins run before the stamp, so the stamp overwrites any
            // modifier id, name or date that a plugin set.
            HierarchyDocument doc = GetUnmodifiedHierarchyDocumentInternal(pluginsUsed, itemOperation, parent);
            SetHierarchyDocumentModified(doc);
            return doc;
        }

        /// <summary>
        /// Accepts any HierarchyItem, not only the stored document. It stamps the current user's Id
        /// and display name, taken from the synchronous user-details call, and the local time from
        /// DateTime.Now.
        /// </summary>
        public void SetHierarchyDocumentModified(HierarchyItem hierarchyDocument)
        {
            var userDetails = _hierarchyProvider.GetCurrentUserDetailsSync();
            hierarchyDocument.ModifiedId = userDetails.Id;
            hierarchyDocument.ModifiedName = userDetails.DisplayName;
            hierarchyDocument.ModifiedDate = DateTime.Now;
        }
        #endregion

        #region IErrorTracker
        /// <summary>
        /// Replaced on every SetHierarchyDocument call and null before the first one.
        /// </summary>
        public ErrorCollectorTracker ErrorTracker { get; private set; }
        #endregion

        #region IChangesGetter

        private ObservableCollection<OneClassificationVisual> _classificationElements;
        /// <summary>
        /// Replaced as a whole by SetHierarchyDocument, which raises a single change notification
        /// through SetProperty.
        /// </summary>
        public ObservableCollection<OneClassificationVisual> ClassificationElements
        {
            get { return _classificationElements; }
            set { SetProperty(ref _classificationElements, value, nameof(ClassificationElements)); }
        }

        private bool _isClassification;
        public bool IsClassification
        {
            get { return _isClassification; }
            set { SetProperty(ref _isClassification, value); }
        }

        private bool _isDisplay;
        public bool IsDisplay
        {
            get { return _isDisplay; }
            set { SetProperty(ref _isDisplay, value); }
        }

        private bool _isAllEnabled;
        public bool IsAllEnabled
        {
            get { return _isAllEnabled; }
            set { SetProperty(ref _isAllEnabled, value); }
        }

        public bool IsValid
        {
            // Always read from the parent view model, and true when there is no parent.
            get { return ChangesGetter == null ? true : ChangesGetter.IsValid; }
            set
            {
                // The old value is captured before forwarding, so the notification fires only on a
                // real change. For example, if the parent is true and false is set, it notifies;
                // setting true while already true forwards but does not notify.
                bool v = IsValid;
                if (ClassificationViewModel != null)
                {
                    ClassificationViewModel.IsValid = value;
                }
                if (ClassificationEditViewModel != null)
                {
                    ClassificationEditViewModel.IsValid = value;
                }
                if (value != v) { Notify(nameof(IsValid)); }
            }
        }

        public bool IsDirty
        {
            get { return ChangesGetter == null ? true : ChangesGetter.IsDirty; }
            set
            {
                // Same pattern as IsValid: read the old value, forward to the parent, and notify
                // only if the value differs.
                bool d = IsDirty;
                if (ClassificationViewModel != null)
                {
                    ClassificationViewModel.IsDirty = value;
                }
                if (ClassificationEditViewModel != null)
                {
                    ClassificationEditViewModel.IsDirty = value;
                }
                if (value != d) { Notify(nameof(IsDirty)); }
            }
        }
        #endregion
    }
}
