/*
 * Presents a stored security suggestion pattern as a bindable view model and converts it back. The
 * definition class copies a SecuritySuggestionPatternDefinition, and CreateMatchProperties fills
 * VisualMatchProperties with one selectable entry per candidate property. It selects the entries
 * named in the comma-separated MatchPropertiesPropertyName whose folder flag matches IsFolder.
 * Each time an entry becomes selected it calls back SelectedChanged, which picks the operator list
 * and the IsString/IsNumber/IsDateTime flags from that entry's format. AsList later reads the
 * selections and these flags to build plain definitions again; without a CreateMatchProperties
 * call that takes a property list, the entry list stays empty and AsList writes empty name and
 * caption lists.
 */
using Nornenia.Unify.Common;
using Prism.Mvvm;
using cyroRel.Resources;
using Localization = cyroRel.Resources.Localization;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace cyroRel.Forms.Controls.Security
{
    /// <summary>
    /// One candidate property the user can tick; it holds a reference to its owning definition so
    /// that a change of IsSelected can update the owner's operators and value type.
    /// </summary>
    public class VisualMatchProperty : BindableBase
    {
        private readonly VisualSecuritySuggestionPatternDefinition _security;
        private bool isSelected;
        public bool IsSelected
        {
            get => isSelected;
            // SetProperty returns true only when the value actually changes, so the owner is
            // notified once per change and not on repeated writes of the same value.
            set { if (SetProperty(ref isSelected, value)) { _security.SelectedChanged(this); } }
        }
        public string Display { get; set; }
        public string PropertyName { get; set; }
        public string PropertyCaption { get; set; }
        public bool IsFolder { get; set; }
        public CustomFormats Format { get; set; }

        public VisualMatchProperty(VisualSecuritySuggestionPatternDefinition security, string propertyName, string propertyCaption, bool isFolder, CustomFormats format)
        {
            _security = security;
            // _security is assigned first because this setter calls into it; isSelected already
            // defaults to false, so this write changes nothing and raises no callback.
            IsSelected = false;
            // The caption, not the name, is the lookup key; the lookup returns the caption itself
            // when no resource exists, and the empty check falls back to the caption when the
            // resource text is empty.
            string targetText = VisualSecuritySuggestionPatternDefinition.GetLocalizedSourceProperty(propertyCaption);
            Display = string.IsNullOrEmpty(targetText) ? propertyCaption : targetText;
            PropertyName = propertyName;
            PropertyCaption = propertyCaption;
            IsFolder = isFolder;
            Format = format;
        }
    }

    public class VisualSecuritySuggestionPatternDefinition : BindableBase
    {
        /// <summary>
        /// Operators offered for text formats and for CustomFormats.None; SelectedChanged copies
        /// this list into AllSearchOperators.
        /// </summary>
        private readonly List<string> _stringSearchOperators = new List<string> { "=", "<>", "LIKE" };
        /// <summary>
        /// Operators offered for every other format, which SelectedChanged treats as a number or
        /// date.
        /// </summary>
        private readonly List<string> _numberDateSearchOperators = new List<string> { "=", "<>", ">", "<", ">=", "<=" };

        public Guid ID { get; set; }


        /// <summary>
        /// Only one of the three value fields matters per pattern: the constructor fills the one
        /// matching the stored value's runtime type, and AsList reads the one chosen by IsDateTime
        /// and IsNumber.
        /// </summary>
        private decimal _valuesNumber;
        private string _valuesString;
        /// <summary>
        /// Defaults to the current UTC time until a date value is set.
        /// </summary>
        private DateTime _valuesDateTime = DateTime.UtcNow;
      
        private string _matchPropertiesPropertyCaption;
        private string _matchPropertiesPropertyName;
        private bool _isFolder;
        private CustomFormats _format;
        private string _selectedSearchOperator;
        private ObservableCollection<string> _allSearchOperators = new ObservableCollection<string>();
        private bool _isNumber;
        private bool _isDateTime;
        private bool _isString;
        private ObservableCollection<VisualMatchProperty> _visualMatchProperties = new ObservableCollection<VisualMatchProperty>();

        public decimal ValuesNumber
        {
            get => _valuesNumber;
            set
            {
                SetProperty(ref _valuesNumber, value);
            }
        }
        public DateTime ValuesDateTime
        {
            get => _valuesDateTime;
            set
            {
                SetProperty(ref _valuesDateTime, value);
            }
        }
        public string ValuesString
        {
            get => _valuesString;
            set
            {
                SetProperty(ref _valuesString, value);
            }
        }
        public string MatchPropertiesPropertyCaption
        {
            get => _matchPropertiesPropertyCaption;
            set
            {
                // Unlike the SetProperty setters, these setters raise PropertyChanged on every
                // write, even when the value is unchanged.
                _matchPropertiesPropertyCaption = value;
                RaisePropertyChanged("MatchPropertiesPropertyCaption");
            }
        }
        public string MatchPropertiesPropertyName
        {
            get => _matchPropertiesPropertyName;
            set
            {
                _matchPropertiesPropertyName = value;
                RaisePropertyChanged("MatchPropertiesPropertyName");
            }
        }
        public bool IsFolder
        {
            get => _isFolder;
            set
            {
                _isFolder = value;
                RaisePropertyChanged("IsFolder");
            }
        }
        public CustomFormats Format
        {
            get => _format;
            set
            {
                _format = value;
                RaisePropertyChanged("Format");
            }
        }
        public ObservableCollection<string> AllSearchOperators
        {
            get => _allSearchOperators;
            set
            {
                SetProperty(ref _allSearchOperators, value);
            }
        }
        public string SelectedSearchOperator
        {
            get => _selectedSearchOperator;
            set
            {
                SetProperty( ref _selectedSearchOperator, value);
            }
        }
        /// <summary>
        /// SelectedChanged sets exactly one of IsNumber, IsDateTime and IsString to true; the
        /// constructor that copies a stored pattern leaves all three false until an entry is
        /// selected.
        /// </summary>
        public bool IsNumber
        {
            get => _isNumber;
            set
            {
                SetProperty( ref _isNumber, value);                
            }
        }
        public bool IsDateTime
        {
            get => _isDateTime;
            set
            {
                SetProperty( ref _isDateTime, value);                
            }
        }
        public bool IsString
        {
            get => _isString;
            set
            {
                SetProperty(ref _isString, value);
            }
        }

        public ObservableCollection<VisualMatchProperty> VisualMatchProperties
        {
            get => _visualMatchProperties;
            set
            {
                _visualMatchProperties = value;
                RaisePropertyChanged("VisualMatchProperties");
            }
        }

        /// <summary>
        /// Builds the resource key by prefixing SourceProperty_ and removing dots, so a caption
        /// Doc.Title gives the key SourceProperty_DocTitle; when the resource is missing, the input
        /// is returned unchanged.
        /// </summary>
        public static string GetLocalizedSourceProperty(string propName)
        {
            string ret = Localization.ResourceManager.GetString($"SourceProperty_{propName.Replace(".", string.Empty)}");
            if (ret == null)
            {
                return propName;
            }
            return ret;
        }

        /// <summary>
        /// Re-evaluates selection on the existing entries without rebuilding them; with an empty
        /// VisualMatchProperties, as in the parameterless constructor, the loop does nothing.
        /// </summary>
        public void CreateMatchProperties()
        {
            if (MatchPropertiesPropertyCaption == null)
            {
                MatchPropertiesPropertyCaption = string.Empty;
            }
            // Names are matched exactly against the comma-separated parts with no trimming, so a
            // space after a comma becomes part of the next name; an entry counts only if its
            // folder flag also equals IsFolder.
            string[] propNames = MatchPropertiesPropertyName.Split(',');
            foreach (var visualMatchProperty in VisualMatchProperties)
            {
                // Each assignment that changes IsSelected calls SelectedChanged, so when several
                // entries become selected, the operators and type flags come from the last one in
                // list order.
                visualMatchProperty.IsSelected = propNames.Contains(visualMatchProperty.PropertyName) && IsFolder == visualMatchProperty.IsFolder;
            }
        }

        /// <summary>
        /// Rebuilds the entries from the given triplets, then selects them with the same rule as
        /// the overload without arguments.
        /// </summary>
        public void CreateMatchProperties(List<PropertyNameCaptionTriplet> propertiesListDirectory)
        {
            if (MatchPropertiesPropertyCaption == null)
            {
                MatchPropertiesPropertyCaption = string.Empty;
            }
            
            string[] propNames = MatchPropertiesPropertyName.Split(',');
            // New entries start unselected, so after the rebuild the selection reflects only
            // MatchPropertiesPropertyName and IsFolder.
            VisualMatchProperties.Clear();
            foreach (PropertyNameCaptionTriplet triplet in propertiesListDirectory)
            {
                VisualMatchProperties.Add(new VisualMatchProperty(this, triplet.PropertyName, triplet.PropertyCaption, triplet.IsFolder, triplet.Format));
            }
            foreach (var visualMatchProperty in VisualMatchProperties)
            {
                visualMatchProperty.IsSelected = propNames.Contains(visualMatchProperty.PropertyName) && IsFolder == visualMatchProperty.IsFolder;
            }
        }

        /// <summary>
        /// Explicit conversion that delegates to the copying constructor.
        /// </summary>
        public static explicit operator VisualSecuritySuggestionPatternDefinition(SecuritySuggestionPatternDefinition value)
        {
            return new VisualSecuritySuggestionPatternDefinition(value);
        }

        /// <summary>
        /// Copies the stored fields but builds no match entries and sets no type flags; those come
        /// from a later CreateMatchProperties call with a property list.
        /// </summary>
        public VisualSecuritySuggestionPatternDefinition(SecuritySuggestionPatternDefinition @base)
        {
            ID = @base.ID;
            MatchPropertiesPropertyCaption = @base.MatchPropertiesPropertyCaption;
            MatchPropertiesPropertyName = @base.MatchPropertiesPropertyName;
            IsFolder = @base.IsFolder;
            Format = @base.Format;
            SelectedSearchOperator = @base.SearchOperator;
            // Dispatches on the runtime type of Values: a DateTime or decimal goes to its own
            // field, and anything else is cast with as, so a non-string value such as an int
            // becomes a null ValuesString.
            switch (@base.Values)
            {
                case DateTime val:
                    ValuesDateTime = val;
                    break;
                case decimal val:
                    ValuesNumber = val;
                    break;
                default:
                    ValuesString = @base.Values as string;
                    break;
            }            
        }

        /// <summary>
        /// Wraps each stored definition in order, one view model per item.
        /// </summary>
        public static ObservableCollection<VisualSecuritySuggestionPatternDefinition> AsObservable(List<SecuritySuggestionPatternDefinition> @base)
        {
            var outterJoin = new ObservableCollection<VisualSecuritySuggestionPatternDefinition>();
            foreach (var item in @base)
            {
                outterJoin.Add(new VisualSecuritySuggestionPatternDefinition(item));
            }
            return outterJoin;
        }

        /// <summary>
        /// Converts the view models back, taking format, names, captions and folder flag from the
        /// current selections rather than from the copied fields.
        /// </summary>
        public static List<SecuritySuggestionPatternDefinition> AsList(ObservableCollection<VisualSecuritySuggestionPatternDefinition> @base)
        {
            var outterJoin = new List<SecuritySuggestionPatternDefinition>();
            foreach (var item in @base)
            {
                var vsspd = new SecuritySuggestionPatternDefinition
                {
                    ID = item.ID,
                    SearchOperator = item.SelectedSearchOperator
                };
                 
                // The format comes from the first selected entry only; with none selected,
                // vsspd.Format keeps its initial value.
                var format = item.VisualMatchProperties.Where(mp => mp.IsSelected);
                if (format != null && format.Count() > 0)
                {
                    if (format.First() != null)
                    {
                        vsspd.Format = format.First().Format;
                    }
                }

                // Type flags are checked in the order date, then number; when both are false the
                // string value is stored.
                if (item.IsDateTime)
                {
                    vsspd.Values = item.ValuesDateTime;
                }
                else if (item.IsNumber)
                {
                    vsspd.Values = item.ValuesNumber;
                }
                else
                {
                    vsspd.Values = item.ValuesString;
                }

                // Captions and names are joined in the same entry order, so position i in each
                // list refers to the same entry; with no selection both become empty strings.
                vsspd.MatchPropertiesPropertyCaption = string.Join(",", item.VisualMatchProperties.Where(mp => mp.IsSelected).Select(mp => mp.PropertyCaption));
                vsspd.MatchPropertiesPropertyName = string.Join(",", item.VisualMatchProperties.Where(mp => mp.IsSelected).Select(mp => mp.PropertyName));

                var isFolder = item.VisualMatchProperties.Where(mp => mp.IsSelected).Select(mp => mp.IsFolder);
                // The folder flag is copied only when all selected properties share it; otherwise
                // the default is kept.
                if (isFolder != null && isFolder.Distinct().Count() == 1)
                {
                    vsspd.IsFolder = isFolder.First();
                }

                outterJoin.Add(vsspd);
            }
            return outterJoin;
        }

        /// <summary>
        /// Reacts only to an entry becoming selected; deselection leaves the operators and flags as
        /// they were.
        /// </summary>
        internal void SelectedChanged(VisualMatchProperty visualMatchProperty)
        {
            if (visualMatchProperty.IsSelected)
            {
                string format = visualMatchProperty.Format.ToString();
                // Format names are compared by prefix: names starting with Text, and None, get the
                // text operators, and all others get the number/date operators.
                if (format.StartsWith("Text") || visualMatchProperty.Format == CustomFormats.None)
                {
                    AllSearchOperators = new ObservableCollection<string>(_stringSearchOperators);
                }
                else
                {
                    AllSearchOperators = new ObservableCollection<string>(_numberDateSearchOperators);
                }

                // A null operator, or one the new list does not offer, is replaced by the first
                // entry of the list; for example, with LIKE chosen and a number entry then
                // selected, LIKE is not offered, so the operator becomes =.
                if (SelectedSearchOperator == null)
                {
                    SelectedSearchOperator = AllSearchOperators.FirstOrDefault<string>();
                }
                else if (!AllSearchOperators.Contains(SelectedSearchOperator))
                {
                    SelectedSearchOperator = AllSearchOperators.FirstOrDefault<string>();
                }

                // The value type is also chosen by prefix: Date, then Number, and otherwise
                // string, which includes None.
                if (format.StartsWith("Date"))
                {
                    IsDateTime = true;
                    IsNumber = false;
                    IsString = false;
                }
                else if (format.StartsWith("Number"))
                {
                    IsNumber = true;
                    IsDateTime = false;
                    IsString = false;
                }
                else
                {
                    IsString = true;
                    IsNumber = false;
                    IsDateTime = false;
                }
            }
        }

        /// <summary>
        /// Creates a blank pattern with a fresh ID; the name and caption are set to empty before
        /// CreateMatchProperties so that the Split there works on a string rather than null.
        /// </summary>
        public VisualSecuritySuggestionPatternDefinition()
        {
            ID = Guid.NewGuid();
            Format = CustomFormats.None;
            MatchPropertiesPropertyCaption = string.Empty;
            MatchPropertiesPropertyName = string.Empty;
            CreateMatchProperties();
        }

        /// <summary>
        /// Always true; no field is checked.
        /// </summary>
        public bool IsValid => true;
    }
}
