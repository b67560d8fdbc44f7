/*
 * Edits one security rule. The window binds a VisualSecuritySuggestionMatchDefinition whose
 * matches each pick properties, an operator and a value, and saving turns it into a SecurityRule
 * with one SecurityRuleParam per match. Saving first runs the checks in Button_SaveRule_Enabled,
 * then either builds a fresh rule from the item URI or reuses the rule passed in through
 * LoadedRule, and finally calls the CloseWindow delegate that the window supplies. MatchDefinition
 * must be assigned before Init, saving or any match command, since they all read its Matches.
 * PropertyList holds the candidate properties offered to newly added matches.
 */
using Nornenia.Forms.Search;
using Nornenia.Security;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Prism.Mvvm;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using workplace.AccessControlCommon;

namespace cyroRel.Forms.Controls.Security
{
    public class SecurityRuleViewModel : ViewModel.ViewModelBase
    {
        /// <summary>
        /// Item URI given at construction; it is read only when saving a new rule, to take the item
        /// id from its first primary key.
        /// </summary>
        private readonly string _uri = string.Empty;
        /// <summary>
        /// Candidate properties copied into every match added through Button_AddMatch; it must be
        /// filled before that command runs, or the new match offers nothing to select.
        /// </summary>
        public PropertyList propertiesList = new PropertyList();

        /// <summary>
        /// Set to true only by the LoadedRule setter; it decides whether saving builds a new rule
        /// or overwrites the loaded one.
        /// </summary>
        private bool editMode;
        private SecurityRule loadedRule;
        public bool NewRuleCreated = false;
        private bool _isFolder;
        private SecurityRule _savedRule;
        private SecurityRule _fallbackRule;

        private VisualSecuritySuggestionMatchDefinition _matchDefinition;


        /// <summary>
        /// Its can-execute delegate always returns true, so checking happens inside the execute
        /// method rather than by disabling the button.
        /// </summary>
        public Common.WPF.DelegateCommand Button_SaveRule { get; set; }

        public SecurityRuleViewModel() { }

        /// <summary>
        /// Only this constructor creates Button_SaveRule, which the MatchDefinition setter later
        /// re-queries.
        /// </summary>
        public SecurityRuleViewModel(string uri, bool isFolder)
        {
            _uri = uri;
            _isFolder = isFolder;

            Button_SaveRule = new Common.WPF.DelegateCommand(Button_SaveRule_Execute, Button_SaveRule_EnabledTrue);
        }

        /// <summary>
        /// Re-applies each match's stored comma-separated property names to its selectable entries;
        /// entries that become selected also update that match's operator list and value type
        /// through SelectedChanged.
        /// </summary>
        public void Init()
        {
            foreach (var match in MatchDefinition.Matches)
            {
                match.CreateMatchProperties();
            }
        }

        public Action CloseWindow { get; set; }

        public SecurityRule LoadedRule
        {
            get => loadedRule;
            // Assigning any value, null included, switches to edit mode, and nothing on this
            // instance switches back.
            set
            {
                loadedRule = value;
                editMode = true;
            }
        }

        /// <summary>
        /// Checks with message boxes enabled, so mixed folder and document matches show a warning
        /// and return early without closing the window.
        /// </summary>
        public void Button_SaveRule_Execute()
        {
            if (!Button_SaveRule_Enabled(true))
            {
                return;
            }

            // A fresh definition gets its ID here; from then on ShowDeleteButton reads true.
            if (MatchDefinition.ID.Equals(Guid.Empty))
            {
                MatchDefinition.ID = Guid.NewGuid();
            }

            if (!editMode)
            {
                // The item id is the URI's first primary key parsed as an int, which
                // Convert.ToInt32 rejects with FormatException when the text is not numeric. AclId
                // and RuleId start at 0.
                _savedRule = new SecurityRule
                {
                    AclId = 0,
                    RuleId = 0,
                    ItemId = Convert.ToInt32(new ItemURI(_uri).FirstPrimaryKeyAsString),
                    RuleType = _isFolder ? SecurityRuleType.Folder : SecurityRuleType.Document
                };
            }
            else
            {
                // The loaded rule instance itself is modified, so any other holder of that
                // reference sees the new params and name.
                _savedRule = loadedRule;
            }

            var rules = new List<SecurityRuleParam>();
            // The explicit cast converts the visual matches through AsList, so name, value and
            // operator come from the currently selected entries and the active typed value field.
            foreach (var item in ((SecuritySuggestionMatchDefinition)MatchDefinition).Matches)
            {
                // Every param is a required (Must) clause without negation, and the selected
                // operator string is passed as both SearchOperator arguments.
                var rule = new SecurityRuleParam
                {
                    Name = item.MatchPropertiesPropertyName,
                    Occurance = SearchFieldOccurance.Must,
                    SearchOp = new SearchOperator(item.SearchOperator, item.SearchOperator),
                    RuleParamType = item.IsFolder ? SecurityRuleType.Folder : SecurityRuleType.Document,
                    UseNotOperator = false,
                    Values = item.Values
                };
                rules.Add(rule);
            }

            // The check above guarantees at least one match and that all matches share one
            // IsFolder value, so First() has an element and its type stands for the whole rule.
            _savedRule.RuleType = rules.First().RuleParamType;
            _savedRule.SecurityRuleParams = rules;
            if (_savedRule.Name != MatchDefinition.Name)
            {
                _savedRule.Name = MatchDefinition.Name;
            }
            
            // Nothing is persisted here; the caller reads SavedRule after the window closes.
            CloseWindow();          
        }

        public bool Button_SaveRule_EnabledTrue() => true;

        /// <summary>
        /// Checks in order: a non-empty name, at least one match, and for every match a non-empty
        /// value text and at least one selected property name; then it checks that all matches
        /// share one IsFolder value. Only this last check reports anything, and only when gui is
        /// true. Example: one folder match plus one document match returns false, with a warning
        /// box when gui is true.
        /// </summary>
        public bool Button_SaveRule_Enabled(bool gui)
        {
            // The cast builds a new SecuritySuggestionMatchDefinition from the visual one on every
            // call.
            var mdef = ((SecuritySuggestionMatchDefinition)MatchDefinition);
            if (mdef == null)
            {
                return false;
            }
            if (string.IsNullOrEmpty(mdef.Name))
            {
                return false;
            }
            if (mdef.Matches == null || mdef.Matches.Count == 0)
            {
                return false;
            }
            foreach (var match in mdef.Matches)
            {
                if (!match.IsValid)
                {
                    return false;
                }
                // Values is an object, and a DateTime or decimal always has non-empty text, so in
                // practice this rejects a null or empty string value.
                if (string.IsNullOrEmpty(match.Values?.ToString()))
                {
                    return false;
                }
                // Empty when no entry of this match is selected, because AsList joins only the
                // selected names.
                if (string.IsNullOrEmpty(match.MatchPropertiesPropertyName))
                {
                    return false;
                }
            }
            if (MatchDefinition != null && MatchDefinition.Matches != null && MatchDefinition.Matches.Count > 0)
            {
                // The first match's folder flag becomes the reference, and any later match with a
                // different flag fails the check.
                bool? isFolder = null;
                foreach (var match in ((SecuritySuggestionMatchDefinition)MatchDefinition).Matches)
                {
                    if (isFolder == null)
                    {
                        isFolder = match.IsFolder;
                    }
                    if (match.IsFolder != isFolder)
                    {
                        if (gui)
                        {
                            MessageBox.Show(
                                Localization.Security_NoMixing,
                                Localization.Window_Title,
                                MessageBoxButton.OK,
                                MessageBoxImage.Warning);

                        }
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// True once the definition has a non-empty ID, that is for a loaded definition or after a
        /// save assigned one.
        /// </summary>
        public bool ShowDeleteButton
        {
            get
            {
                if (MatchDefinition == null)
                {
                    return false;
                }
                return !MatchDefinition.ID.Equals(Guid.Empty);
            }
        }

        /// <summary>
        /// Each read of these command properties builds a new command object.
        /// </summary>
        public ICommand Button_Cancel => new Common.WPF.DelegateCommand(() => CloseWindow());

        /// <summary>
        /// A new match starts empty and gets one selectable entry per propertiesList item; adding
        /// is allowed only while fewer than four matches exist.
        /// </summary>
        public ICommand Button_AddMatch => new Common.WPF.DelegateCommand(() =>
        {
            var vdef = new VisualSecuritySuggestionPatternDefinition();
            vdef.CreateMatchProperties(propertiesList);
            MatchDefinition.Matches.Add(vdef);
            Notify("Matches");
        }, () => MatchDefinition.Matches.Count < 4);

        /// <summary>
        /// The parameter goes to Guid.Equals(object), so only a boxed Guid equal to a match ID
        /// removes that match; any other value does nothing.
        /// </summary>
        public ICommand Button_RemoveMatch => new Common.WPF.DelegateCommand<object>(id =>
        {
            var match = MatchDefinition.Matches.FirstOrDefault(m => m.ID.Equals(id));
            if (match != null)
            {
                MatchDefinition.Matches.Remove(match);
                Notify("Matches");
            }
        });

        public VisualSecuritySuggestionMatchDefinition MatchDefinition
        {
            get => _matchDefinition;
            set
            {
                // Only a real change re-queries the save command and refreshes the delete button
                // visibility.
                if (SetProperty(ref _matchDefinition, value))
                {
                    Button_SaveRule.RaiseCanExecuteChanged();
                    Notify("ShowDeleteButton");
                }
            }
        }
        public SecurityRule SavedRule => _savedRule;
        public SecurityRule FallbackRule => _fallbackRule;

        /// <summary>
        /// Returns the definition's own list, so changes made through Rights change MatchDefinition
        /// directly.
        /// </summary>
        public List<AssignedRights> Rights => MatchDefinition.AssignedRights;

    }
    /// <summary>
    /// Immutable holder for one candidate property: name, caption, value, folder flag, format and
    /// search operator, all fixed at construction.
    /// </summary>
    public class PropertyNameCaptionTriplet
    {
        private readonly string propertyName;
        private readonly string propertyCaption;
        private readonly object propertyValue;
        private readonly bool isFolder;
        private readonly CustomFormats format;
        private readonly string searchOperator;

        public PropertyNameCaptionTriplet(string Propertyname, string Propertycaption, object value, bool IsFolder, CustomFormats Format, string SearchOperator)
        {
            propertyCaption = Propertycaption;
            propertyName = Propertyname;
            propertyValue = value;
            isFolder = IsFolder;
            format = Format;
            searchOperator = SearchOperator;
        }
        public string PropertyName => propertyName;
        public CustomFormats Format => format;
        public string PropertyCaption => propertyCaption;
        public object PropertyValue => propertyValue;
        public bool IsFolder => isFolder;
        public string SearchOperator => searchOperator;
    }
    public class PropertyList : List<PropertyNameCaptionTriplet>
    {
        /// <summary>
        /// Compares name and folder flag together, so ("Title", true) does not match an entry
        /// ("Title", false), and one name can be present once for folders and once for documents.
        /// </summary>
        public bool ContainsProperty(string PropertyName, bool isFolder)
        {
            foreach (var triplet in this)
            {
                if (triplet.PropertyName == PropertyName && triplet.IsFolder == isFolder)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Wraps the six values in a PropertyNameCaptionTriplet and appends it to the list.
        /// </summary>
        public void Add(string PropertyName, string PropertyCaption, object value, bool isFolder, CustomFormats Format, string searchOperator)
        {
            Add(new PropertyNameCaptionTriplet(PropertyName, PropertyCaption, value, isFolder, Format, searchOperator));
        }
    }
}
