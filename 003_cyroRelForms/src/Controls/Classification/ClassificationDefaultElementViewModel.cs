/*
 * Builds and edits the field list that a classification form shows for one hierarchy element, and
 * copies the entered values back into that element. The public constructors chain into a private
 * one, which sorts the field settings by Order and takes the given element or creates one stamped
 * with the current user and time. It then turns each setting into an attribute view model, all
 * sharing one ErrorTracker. GetUnmodifiedHierarchyElement writes visible attribute values into the
 * same element instance and runs the before-save and save plugin hooks.
 * GetModifiedHierarchyElement does the same and then stamps the modifier and modified time.
 * IsValid and IsDirty are read from, and pushed to, whichever parent view model was supplied.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using System.Windows;
using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common.WPF;
using cyroRel.Utils;
using Nornenia.API;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Forms.Controls.Classification
{
    public class ClassificationDefaultElementViewModel : BaseNotifyPropertyChanged, IErrorTracker, IChangesGetter
    {
        private static readonly ILogger _log = Log.ForContext<ClassificationDefaultElementViewModel>();

        /// <summary>
        /// Read by IsVisible: when true, any setting flagged as a system field is treated as having
        /// no visibility at all.
        /// </summary>
        private readonly bool _hideSystemFields;
        /// <summary>
        /// Sorted copy of the caller's settings, ordered by Order, so the caller's list is left as
        /// it is. The SingleOrDefault lookups in CreateElementAttributeDefaultDates throw if two
        /// settings name the same field.
        /// </summary>
        private readonly List<ElementFieldViewSettings> _settings;
        /// <summary>
        /// The element that every write-back targets. GetUnmodifiedHierarchyElement returns this
        /// same instance, so each call changes and returns one shared object.
        /// </summary>
        private readonly HierarchyElement _element;
        private readonly IHierarchyProvider _hierarchyProvider;
        /// <summary>
        /// Picks which visibility flag IsVisible tests: NewClassification when true,
        /// EditClassification when false.
        /// </summary>
        private readonly bool _newMode;
        private readonly ISaveClassificationHelper _saveClassificationHelper;
        private readonly ClassificationEditViewModel _classificationEditViewModel;
        /// <summary>
        /// Becomes true once the combined author/date attribute has been yielded, so the four
        /// fields it covers produce only one attribute. The constructor enumerates the builder only
        /// once.
        /// </summary>
        private bool _isCreationDateModifiedDateAuthorAdded;
        private bool _isAllEnabled;
        private ObservableCollection<ElementAttribute> _elementAttributes;
        /// <summary>
        /// Set to true by the private constructor and passed to every image attribute.
        /// </summary>
        private bool _isClassification;

        public ClassificationWindow Window { get; internal set; }

        public ErrorCollectorTracker ErrorTracker { get; }

        public ClassificationViewModel ClassificationViewModel { get; }

        /// <summary>
        /// With no parent view model, the getter reports valid. The setter writes to both parents
        /// that are present. It raises a change only when the new value differs from the value the
        /// getter returned before the write.
        /// </summary>
        public bool IsValid
        {
            // Reads the parent chosen by changesGetter, so after the setter runs this reflects
            // what the parent stored.
            get => changesGetter == null || changesGetter.IsValid;
            set
            {
                bool oldValue = IsValid;
                if (ClassificationViewModel != null)
                {
                    ClassificationViewModel.IsValid = value;
                }

                if (_classificationEditViewModel != null)
                {
                    _classificationEditViewModel.IsValid = value;
                }

                if (value != oldValue)
                {
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        /// <summary>
        /// With no parent view model, the getter reports not dirty. The setter mirrors IsValid: it
        /// writes to both parents and raises a change only when the value differs from the earlier
        /// reading.
        /// </summary>
        public bool IsDirty
        {
            get => changesGetter != null && changesGetter.IsDirty;
            set
            {
                bool oldValue = IsDirty;
                if (ClassificationViewModel != null)
                {
                    ClassificationViewModel.IsDirty = value;
                }

                if (_classificationEditViewModel != null)
                {
                    _classificationEditViewModel.IsDirty = value;
                }

                if (value != oldValue)
                {
                    RaisePropertyChanged(nameof(IsDirty));
                }
            }
        }

        /// <summary>
        /// Prefers ClassificationViewModel and falls back to the edit view model. The explicit cast
        /// gives both operands of ?? a common type.
        /// </summary>
        private IChangesGetter changesGetter => (IChangesGetter)ClassificationViewModel ?? _classificationEditViewModel;

        /// <summary>
        /// <see langword="true"/> when displaying 'classification' (non-editable) properties; otherwise <see langword="false"/>
        /// </summary>
        public bool IsDisplay { get; } = false;

        /// <summary>
        /// Marked obsolete as an error, so compiled code cannot call it. It sets only the helper
        /// and a sample AccessMessage and leaves ErrorTracker, the settings, the element and
        /// ElementAttributes unset.
        /// </summary>
        [Obsolete("Design time constructor", true)]
        public ClassificationDefaultElementViewModel()
        {
            _saveClassificationHelper = new SaveClassificationHelper();
            AccessMessage = $"Design Time Message: {Localizations.FormatNoRightMessage(FolderRights.ClassificationEdit)}";
        }

        /// <summary>
        /// Used when no form may be shown: it sets only the message and owner. ElementAttributes
        /// and ErrorTracker stay null, and a non-empty message makes AccessVisibility Visible.
        /// </summary>
        public ClassificationDefaultElementViewModel(string noAccessMessage, ClassificationWindow owner)
        {
            _saveClassificationHelper = new SaveClassificationHelper();
            AccessMessage = noAccessMessage;
            Window = owner;
        }

        /// <summary>
        /// Constructor for Classification
        /// </summary>
        /// <param name="settings">The settings defining the visible properties.</param>
        /// <param name="element">The actual element or <see langword="null"/> if this is a new element.</param>
        /// <param name="hierarchyProvider">The current loaded <see cref="HierarchyProvider"/>.</param>
        /// <param name="hideSystemFields">hide property fields which are defined as internal 'system' fields</param>
        /// <param name="viewModel"></param>
        /// <param name="newMode"><see langword="true"/> to create a new item; otherwise <see langword="false"/> to edit an existing item.</param>
        /// <param name="setFocus"><see langword="true"/> to set focus to the first element if available.</param>
        /// <param name="saveClassificationHelper"></param>
        /// <param name="owner"></param>
        public ClassificationDefaultElementViewModel(List<ElementFieldViewSettings> settings, HierarchyElement element, IHierarchyProvider hierarchyProvider, bool hideSystemFields, ClassificationViewModel viewModel, bool newMode, bool setFocus, ISaveClassificationHelper saveClassificationHelper, ClassificationWindow owner)
            : this(settings, element, hierarchyProvider, hideSystemFields, newMode, setFocus, saveClassificationHelper, owner)
        {
            // Assigned after the chained constructor has built the attributes, so while they were
            // being built changesGetter still saw no parent.
            ClassificationViewModel = viewModel;
        }

        /// <summary>
        /// Variant for the edit view model. It passes no owner window, so Window stays null.
        /// </summary>
        public ClassificationDefaultElementViewModel(List<ElementFieldViewSettings> settings, HierarchyElement element, IHierarchyProvider hierarchyProvider, bool hideSystemFields, ClassificationEditViewModel viewModel, bool newMode, bool setFocus, ISaveClassificationHelper saveClassificationHelper)
            : this(settings, element, hierarchyProvider, hideSystemFields, newMode, setFocus, saveClassificationHelper, null)
        {
            _classificationEditViewModel = viewModel;
            // Comparing with false means a null result, when there is no provider, leaves
            // AccessMessage unset. Only an explicit denial sets the no-right message. For a new
            // element, ItemUri is checked as null.
            if (hierarchyProvider?.Security_IsAllowed(element?.ItemUri, FolderRights.ClassificationEdit) == false)
            {
                AccessMessage = Localizations.FormatNoRightMessage(FolderRights.ClassificationEdit);
            }
        }

        private ClassificationDefaultElementViewModel(List<ElementFieldViewSettings> settings, HierarchyElement element, IHierarchyProvider hierarchyProvider, bool hideSystemFields, bool newMode, bool setFocus, ISaveClassificationHelper saveClassificationHelper, ClassificationWindow owner)
        {
            // Set before BuildElementAttributes runs, because the image attributes receive this
            // value.
            _isClassification = true;
            _hideSystemFields = hideSystemFields;
            // OrderBy keeps the original order when two settings share the same Order value.
            _settings = settings.OrderBy(v => v.Order).ToList();
            _hierarchyProvider = hierarchyProvider;
            // Fetched even when an element is supplied. It is used only to stamp a new element.
            var userDetails = _hierarchyProvider.GetCurrentUserDetailsSync();
            // A new element gets the same time and the same user as both creator and last
            // modifier.
            _element = element ?? new HierarchyElement
            {
                CreationDate = DateTime.Now,
                ModifiedDate = DateTime.Now,
                CreatorId = userDetails.Id,
                ModifiedId = userDetails.Id,
                CreatorName = userDetails.DisplayName,
                ModifiedName = userDetails.DisplayName
            };
            // Created before the attributes, because each attribute is handed this tracker.
            ErrorTracker = new ErrorCollectorTracker(this);
            _newMode = newMode;
            // The null check runs only after the user details are fetched and the element is
            // built.
            _saveClassificationHelper = saveClassificationHelper ?? throw new ArgumentNullException(nameof(saveClassificationHelper));
            Window = owner;
            // Enumerates the lazy builder once, so all attributes exist and appear in the order of
            // the sorted settings.
            ElementAttributes = new ObservableCollection<ElementAttribute>(BuildElementAttributes(hideSystemFields));
            if (setFocus)
            {
                // Focuses the first enabled attribute whose value string is empty. For example,
                // with a filled WebDavName and an empty Text1 after it, Text1 gets the focus. If
                // no attribute qualifies, nothing is focused.
                ElementAttribute elementAttributeToFocus = ElementAttributes.FirstOrDefault(ea => ea.IsEnabled && string.IsNullOrEmpty(ea.GetValueAsString()));
                if (elementAttributeToFocus != null)
                {
                    elementAttributeToFocus.IsFocused = true;
                }
            }
        }

        /// <summary>
        /// Chceck for SystemFields
        /// </summary>
        /// <param name="hideSystemFields"></param>
        /// <returns></returns>
        private IEnumerable<ElementAttribute> BuildElementAttributes(bool hideSystemFields)
        {
            // Iterator: nothing is built until it is enumerated. The switch decides, per setting,
            // whether an attribute is yielded and which kind.
            foreach (var setting in _settings)
            {
                switch (setting.Field)
                {
                    //// Item name and webdav name (identifiers)
                    case ElementField.WebDavName:
                        {
                            // The identifier attribute is yielded even when hidden. Its IsVisible
                            // flag then stops GetUnmodifiedHierarchyElement from writing it back.
                            yield return CreateElementAttributeWebDavName(setting);
                            break;
                        }

                    //Create date and description (Topic)
                    case ElementField.CreatorId:
                    // CreatorId supplies the creation date and LastEditUserId the modified date
                    // inside the combined attribute.
                    case ElementField.LastEditUserId:
                    case ElementField.CreatorName:
                    case ElementField.ModifiedName:
                        {
                            //the default properties of CreationDate, Modified Date, CreatorName and ModifiedName are a special case since they need to be on one line
                            //so we just add one element attribute which covers all 4 fields and properly sets the fields.
                            if (!_isCreationDateModifiedDateAuthorAdded)
                            {
                                // The setting passed in is whichever of the four fields comes
                                // first by Order. The combined attribute is yielded whatever the
                                // visibility of those fields.
                                yield return CreateElementAttributeDefaultDates(setting);
                                _isCreationDateModifiedDateAuthorAdded = true;
                            }

                            break;
                        }

                    default:
                        {
                            // A hidden field in this branch yields no attribute at all, so its
                            // value is never written back and stays as it was on the element.
                            if (IsVisible(setting))
                            {
                                // Fields not listed here produce no attribute even when visible.
                                switch (setting.Field)
                                {
                                    // Sidecar / Topic Overview
                                    case ElementField.ImportName:
                                        {
                                            yield return CreateElementAttributeImportName(setting);
                                            break;
                                        }

                                    case ElementField.Image:
                                        {
                                            yield return CreateElementAttributeImage(setting);
                                            break;
                                        }

                                    case ElementField.Description:
                                        {
                                            yield return CreateElementAttributeDescription(setting);
                                            break;
                                        }

                                    case ElementField.Date1:
                                    case ElementField.Date2:
                                    case ElementField.Date3:
                                    case ElementField.Date4:
                                    case ElementField.Date5:
                                    case ElementField.Date6:
                                    case ElementField.Date7:
                                    case ElementField.Date8:
                                    case ElementField.Date9:
                                    case ElementField.Date10:
                                        {
                                            yield return CreateElementAttributeDate(setting);
                                            break;
                                        }

                                    case ElementField.Text1:
                                    case ElementField.Text2:
                                    case ElementField.Text3:
                                    case ElementField.Text4:
                                    case ElementField.Text5:
                                    case ElementField.Text6:
                                    case ElementField.Text7:
                                    case ElementField.Text8:
                                    case ElementField.Text9:
                                    case ElementField.Text10:
                                    case ElementField.Text11:
                                    case ElementField.Text12:
                                    case ElementField.Text13:
                                    case ElementField.Text14:
                                    case ElementField.Text15:
                                        {
                                            yield return CreateElementAttributeText(setting);
                                            break;
                                        }

                                    case ElementField.Measure1:
                                    case ElementField.Measure2:
                                    case ElementField.Measure3:
                                    case ElementField.Measure4:
                                    case ElementField.Measure5:
                                    case ElementField.Measure6:
                                    case ElementField.Measure7:
                                    case ElementField.Measure8:
                                    case ElementField.Measure9:
                                    case ElementField.Measure10:
                                    case ElementField.Measure11:
                                    case ElementField.Measure12:
                                    case ElementField.Measure13:
                                    case ElementField.Measure14:
                                    case ElementField.Measure15:
                                        {
                                            yield return CreateElementAttributeNumber(setting);
                                            break;
                                        }
                                }
                            }

                            break;
                        }
                }
            }
        }

        private ElementAttributeDefaultName CreateElementAttributeWebDavName(ElementFieldViewSettings setting)
        {
            // IsVisible may be false here, since WebDavName is yielded without a visibility check.
            return new ElementAttributeDefaultName(setting, _element.WebDavName, this, ErrorTracker)
            {
                IsVisible = IsVisible(setting)
            };
        }

        private ElementAttributeDefaultName CreateElementAttributeImportName(ElementFieldViewSettings setting)
        {
            // Only reached after IsVisible was already true, so this flag is always true.
            return new ElementAttributeDefaultName(setting, _element.ImportName, this, ErrorTracker)
            {
                IsVisible = IsVisible(setting)
            };
        }

        private ElementAttributeImage CreateElementAttributeImage(ElementFieldViewSettings setting)
        {
            // Gets the whole element rather than one value, together with the classification flag.
            return new ElementAttributeImage(setting, _element, _isClassification, this, ErrorTracker)
            {
                IsVisible = IsVisible(setting)
            };
        }

        private ElementAttributeDefaultDates CreateElementAttributeDefaultDates(ElementFieldViewSettings setting)
        {
            // This is only called for one of these four fields, so at least one branch below runs
            // and the attribute always ends up disabled. A field with no setting keeps the
            // attribute's own defaults.
            ElementAttributeDefaultDates attribute = new ElementAttributeDefaultDates(setting, this, ErrorTracker);
            ElementFieldViewSettings settingsAuthor = _settings.SingleOrDefault(v => v.Field == ElementField.CreatorName);
            if (settingsAuthor != null)
            {
                attribute.IsVisibleAuthor = IsVisible(settingsAuthor);
                attribute.Author = _element.CreatorName;
                attribute.CaptionAuthor = settingsAuthor.Caption;
                attribute.IsEnabled = false;
            }

            ElementFieldViewSettings settingsModifiedBy = _settings.SingleOrDefault(v => v.Field == ElementField.ModifiedName);
            if (settingsModifiedBy != null)
            {
                attribute.IsVisibleModifiedBy = IsVisible(settingsModifiedBy);
                attribute.ModifiedBy = _element.ModifiedName;
                attribute.CaptionModifiedBy = settingsModifiedBy.Caption;
                attribute.IsEnabled = false;
            }

            // The CreatorId setting, not the CreatorName one, supplies the creation date, its
            // caption and its edit mask.
            ElementFieldViewSettings settingsCreationDate = _settings.SingleOrDefault(v => v.Field == ElementField.CreatorId);
            if (settingsCreationDate != null)
            {
                attribute.IsVisibleCreationDate = IsVisible(settingsCreationDate);
                attribute.CreationDate = _element.CreationDate.CheckDate();
                attribute.CaptionCreationDate = settingsCreationDate.Caption;
                attribute.CreationDateMask = settingsCreationDate.Format.GetCustomFormatDefinition_EditMask();
                attribute.IsEnabled = false;
            }

            // The LastEditUserId setting supplies the modified date, its caption and its edit
            // mask.
            ElementFieldViewSettings settingsModifiedDate = _settings.SingleOrDefault(v => v.Field == ElementField.LastEditUserId);
            if (settingsModifiedDate != null)
            {
                attribute.IsVisibleModifiedDate = IsVisible(settingsModifiedDate);
                attribute.ModifiedDate = _element.ModifiedDate.CheckDate();
                attribute.CaptionModifiedDate = settingsModifiedDate.Caption;
                attribute.ModifiedDateMask = settingsModifiedDate.Format.GetCustomFormatDefinition_EditMask();
                attribute.IsEnabled = false;
            }

            return attribute;
        }

        private ElementAttributeDefaultDescription CreateElementAttributeDescription(ElementFieldViewSettings setting)
        {
            return new ElementAttributeDefaultDescription(setting, _element, this, ErrorTracker)
            {
                IsVisible = IsVisible(setting)
            };
        }

        private ElementAttributeTextEx CreateElementAttributeText(ElementFieldViewSettings setting)
        {
            ElementAttributeTextEx attribute = new ElementAttributeTextEx(setting, this, ErrorTracker)
            {
                IsVisibleText = IsVisible(setting),
                CaptionText = setting.Caption,
                IsRequiredText = setting.IsRequired
            };

            // A null field value leaves Text unset. Any other value is shown through its ToString
            // result.
            if (_element[setting.Field] != null)
            {
                attribute.Text = _element[setting.Field].ToString();
            }

            // Applied after Text is assigned, with the format, extended data and lookup repository
            // taken from the setting.
            attribute.SetFormat(setting.Format, setting.ExtendedData, setting.LookupRepositoryId);
            return attribute;
        }

        private ElementAttributeNumberEx CreateElementAttributeNumber(ElementFieldViewSettings setting)
        {
            // Caption, required flag, mask and currency sign all come from the setting, and the
            // starting number from the element's field.
            return new ElementAttributeNumberEx(setting, this, ErrorTracker)
            {
                IsVisibleNumber = IsVisible(setting),
                CaptionNumber = setting.Caption,
                IsRequiredNumber = setting.IsRequired,
                NumberMask = setting.Format.GetCustomFormatDefinition_EditMask(),
                CurrencySign = setting.Format.GetCustomFormatDefinition_CurrencySign(),
                Number = _element[setting.Field].NumberToNullableDecimal(),
            };
        }

        private ElementAttributeDateEx CreateElementAttributeDate(ElementFieldViewSettings setting)
        {
            ElementAttributeDateEx attribute = new ElementAttributeDateEx(setting, this, ErrorTracker)
            {
                IsVisibleDate = IsVisible(setting),
                CaptionDate = setting.Caption,
                IsRequiredDate = setting.IsRequired,
                DateMask = setting.Format.GetCustomFormatDefinition_EditMask()
            };

            // A null value leaves Date unset. A non-null value must be a boxed DateTime, or the
            // cast throws InvalidCastException.
            if (_element[setting.Field] != null)
            {
                attribute.Date = (DateTime?)_element[setting.Field];
            }

            return attribute;
        }

        /// <summary>
        /// Returns the visibility of a Settings. It may hide "System" fields
        /// </summary>
        private bool IsVisible(ElementFieldViewSettings setting)
        {
            // A system field with hiding turned on gets ElementVisibility.None, which has no
            // flags, so it is invisible in both modes. For example, Visibility =
            // EditClassification with _newMode true gives false.
            ElementVisibility visibility = setting.SystemField && _hideSystemFields ? ElementVisibility.None : setting.Visibility;

            //Check new Create or Edit mode
            return !_newMode ? visibility.HasFlag(ElementVisibility.EditClassification) : visibility.HasFlag(ElementVisibility.NewClassification);
        }

        /// <summary>
        /// Returns an unmodified <see cref="HierarchyElement"/> instance.
        /// </summary>
        /// <returns>A <see cref="HierarchyElement"/> without changes.</returns>
        public HierarchyElement GetUnmodifiedHierarchyElement(List<IClassification> pluginsUsed = null, ItemOperation? itemOperation = null, Window parent = null)
        {
            // Despite the name, this writes the visible attribute values into the element and runs
            // the plugins. It only leaves out the modifier stamp.
            return GetUnmodifiedHierarchyElementInternal(pluginsUsed, itemOperation, parent);
        }

        /// <summary>
        /// Writes back only attributes that were built and are visible, then runs the plugins on
        /// the result.
        /// </summary>
        private HierarchyElement GetUnmodifiedHierarchyElementInternal(List<IClassification> pluginsUsed, ItemOperation? itemOperation, Window parent)
        {
            //Stores only the visible fields
            foreach (ElementAttribute elementAttribute in ElementAttributes)
            {
                // Attribute types not handled here, such as the combined author/date attribute,
                // are never written back.
                switch (elementAttribute.ElementAttributeType)
                {
                    case ElementAttributeType.Image:
                        {
                            ElementAttributeImage elementAttributeImage = (ElementAttributeImage)elementAttribute;
                            // An empty or whitespace path leaves both Image and ImagePath as they
                            // were.
                            if (elementAttributeImage.IsVisible && !string.IsNullOrWhiteSpace(elementAttributeImage.ImagePath))
                            {
                                try
                                {
                                    // If loading fails, the error is logged and Image becomes
                                    // null. ImagePath is still stored below.
                                    _element.Image = Image.FromFile(elementAttributeImage.ImagePath);
                                }
                                catch (Exception e)
                                {
                                    _log.Error(e, "Error loading image {CaptionImage} for {ItemUri} from {ImagePath}", elementAttributeImage.CaptionImage, _element.ItemUri, elementAttributeImage.ImagePath);
                                    _element.Image = null;
                                }

                                _element.ImagePath = elementAttributeImage.ImagePath;
                            }

                            break;
                        }

                    case ElementAttributeType.Number:
                        {
                            ElementAttributeNumberEx elementAttributeNumberEx = (ElementAttributeNumberEx)elementAttribute;
                            if (elementAttributeNumberEx.IsVisibleNumber)
                            {
                                // The nullable number goes through the same conversion used when
                                // the attribute was filled.
                                _element[elementAttributeNumberEx.Field] = elementAttributeNumberEx.Number.NumberToNullableDecimal();
                            }

                            break;
                        }

                    case ElementAttributeType.Text:
                        {
                            ElementAttributeTextEx elementAttributeTextEx = (ElementAttributeTextEx)elementAttribute;
                            if (elementAttributeTextEx.IsVisibleText)
                            {
                                // A null or empty text is stored as an empty string; any other
                                // text is trimmed. For example, "  abc " is stored as "abc".
                                _element[elementAttributeTextEx.Field] = string.IsNullOrEmpty(elementAttributeTextEx.Text) ? string.Empty : elementAttributeTextEx.Text.Trim();
                            }

                            break;
                        }

                    case ElementAttributeType.Date:
                        {
                            ElementAttributeDateEx elementAttributeDateEx = (ElementAttributeDateEx)elementAttribute;
                            if (elementAttributeDateEx.IsVisibleDate)
                            {
                                // The date goes through CheckDate, as the creation and modified
                                // dates did when they were shown.
                                _element[elementAttributeDateEx.Field] = elementAttributeDateEx.Date.CheckDate();
                            }

                            break;
                        }

                    case ElementAttributeType.DefaultDescription:
                        {
                            ElementAttributeDefaultDescription attributeDefaultDescription = (ElementAttributeDefaultDescription)elementAttribute;
                            if (attributeDefaultDescription.IsVisible)
                            {
                                _element.Description = string.IsNullOrEmpty(attributeDefaultDescription.Description) ? string.Empty : attributeDefaultDescription.Description.Trim();
                            }

                            break;
                        }

                    case ElementAttributeType.DefaultName:
                        {
                            ElementAttributeDefaultName attributeDefaultName = (ElementAttributeDefaultName)elementAttribute;
                            // One attribute type serves both name fields, so Field decides whether
                            // WebDavName or ImportName receives the trimmed value.
                            if (attributeDefaultName.Field == ElementField.WebDavName && attributeDefaultName.IsVisible)
                            {
                                _element.WebDavName = string.IsNullOrEmpty(attributeDefaultName.Name) ? string.Empty : attributeDefaultName.Name.Trim();
                            }
                            else if (attributeDefaultName.Field == ElementField.ImportName && attributeDefaultName.IsVisible)
                            {
                                _element.ImportName = string.IsNullOrEmpty(attributeDefaultName.Name) ? string.Empty : attributeDefaultName.Name.Trim();
                            }

                            break;
                        }
                }
            }

            HierarchyElement element = _element;
            // Plugins run only when the list has at least one entry and an operation is given.
            // Otherwise the element is returned with just the copied values.
            if (pluginsUsed?.Any() == true && itemOperation != null)
            {
                // Null entries are skipped. Plugins run in list order, and each one sees changes
                // made by the ones before it.
                foreach (IClassification plugin in pluginsUsed.Where(a => a != null))
                {
                    #pragma warning disable VSTHRD002
                    AsyncHelpers.RunSync(() => _saveClassificationHelper.RunBeforeSaveClassification(parent, plugin, itemOperation.Value, element));
                    #pragma warning restore VSTHRD002
                    _saveClassificationHelper.RunSaveClassification(parent, plugin, itemOperation.Value, element);
                }
            }

            return element;
        }

        public HierarchyElement GetModifiedHierarchyElement(List<IClassification> pluginsUsed = null, ItemOperation? itemOperation = null, Window parent = null)
        {
            // Plugins run before the stamp, so they see the previous modifier and modified date.
            var element = GetUnmodifiedHierarchyElementInternal(pluginsUsed, itemOperation, parent);
            SetHierarchyElementModified(element);
            return element;
        }

        /// <summary>
        /// Public and typed on HierarchyItem, so it can stamp any item. It asks the provider for
        /// the current user on each call and uses local time.
        /// </summary>
        public void SetHierarchyElementModified(HierarchyItem element)
        {
            var userDetails = _hierarchyProvider.GetCurrentUserDetailsSync();
            element.ModifiedId = userDetails.Id;
            element.ModifiedName = userDetails.DisplayName;
            element.ModifiedDate = DateTime.Now;
        }

        public bool IsAllEnabled
        {
            get => _isAllEnabled;
            set => SetProperty(ref _isAllEnabled, value);
        }

        public ObservableCollection<ElementAttribute> ElementAttributes
        {
            get => _elementAttributes;
            set => SetProperty(ref _elementAttributes, value);
        }

        public bool IsClassification
        {
            get => _isClassification;
            set => SetProperty(ref _isClassification, value);
        }

        /// <summary>
        /// Derived from the message: Visible when AccessMessage is non-empty, Collapsed when it is
        /// null or empty.
        /// </summary>
        public Visibility AccessVisibility => !string.IsNullOrEmpty(_accessMessage) ? Visibility.Visible : Visibility.Collapsed;

        public string _accessMessage;
        public string AccessMessage
        {
            get => _accessMessage;
            set
            {
                // Raises AccessMessage again only when SetProperty reports that the value changed.
                if (SetProperty(ref _accessMessage, value))
                {
                    RaisePropertyChanged(nameof(AccessMessage));
                }
            }
        }
    }
}
