/*
 * Backs a dialog that edits one archive assignment rule. AssignmentRuleViewModel offers save,
 * delete, cancel, add and remove commands over a VisualArchiveSuggestionMatchDefinition, a
 * bindable copy of a stored rule whose patterns are wrapped as
 * VisualArchiveSuggestionPatternDefinition. Each pattern edits its comma-separated MatchProperties
 * through a fixed list of checkable VisualMatchProperty rows and reports regex errors through
 * INotifyDataErrorInfo. MatchDefinition must be set before init runs, and init must run before the
 * patterns are edited or saved. Saving converts the copy back and rewrites the whole rule list
 * through Storage.
 */
namespace cyroRel.Forms.Controls.Archive
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Input;
    using Common.WPF;
    using cyroRel.API.Plugins;
    using cyroRel.Forms.ViewModel;
    using Prism.Mvvm;
    using Common;
    using Localization = cyroRel.Resources.Localization;

public class AssignmentRuleViewModel : ViewModelBase
{
    private VisualArchiveSuggestionMatchDefinition _matchDefinition;

    public AssignmentRuleViewModel()
    {
        
    }

    /// <summary>
    /// Patterns wrapped from stored definitions start with an empty row list; this builds their
    /// rows and checks them from each MatchProperties string. It throws if MatchDefinition is still
    /// null.
    /// </summary>
    public void init()
    {
        foreach (var m in MatchDefinition.Matches)
        {
            m.initializeVisualMatchProperties();
        }
    }

    public Action CloseWindow { get; set; }

    /// <summary>
    /// Each read of this property creates a new command.
    /// </summary>
    public ICommand Button_Save => new DelegateCommand(() =>
    {
        // The whole stored list is read, changed in memory and written back in full.
        var existingMatches = Storage.GetAllRules(_hierarchyProvider);
        // A Guid.Empty ID marks a rule that has never been saved; the ID is set before the
        // conversion so that the stored copy and the ID predicate agree.
        if (MatchDefinition.ID.Equals(Guid.Empty))
        {
            MatchDefinition.ID = Guid.NewGuid();
        }
        existingMatches.AddOrUpdate((ArchiveSuggestionMatchDefinition)MatchDefinition, m => m.ID.Equals(MatchDefinition.ID));

        Storage.SaveAllRules(_hierarchyProvider, existingMatches);
        CloseWindow();
    });

    /// <summary>
    /// Hidden for unsaved rules, since they have nothing in storage to delete.
    /// </summary>
    public bool ShowDeleteButton => MatchDefinition != null && !MatchDefinition.ID.Equals(Guid.Empty);

    public ICommand Button_Delete => new DelegateCommand(() =>
    {
        var existingMatches = Storage.GetAllRules(_hierarchyProvider);
        // If no stored rule has this ID, nothing is written, but the window still closes.
        var matchToRemove = existingMatches.FirstOrDefault(m => m.ID.Equals(MatchDefinition.ID));
        if (matchToRemove != null)
        {
            existingMatches.Remove(matchToRemove);
            Storage.SaveAllRules(_hierarchyProvider, existingMatches);
        }

        CloseWindow();
    });

    public ICommand Button_Cancel => new DelegateCommand(() => { CloseWindow(); });

    public ICommand Button_AddMatch => new DelegateCommand(() =>
    {
        // The parameterless constructor already builds the row list, so this pattern needs no init
        // call.
        MatchDefinition.Matches.Add(new VisualArchiveSuggestionPatternDefinition());
        Notify(nameof(MatchDefinition.Matches));
    });

    /// <summary>
    /// The command parameter is compared with Guid.Equals(object), so it matches only when it is a
    /// boxed Guid; a string form of the ID matches nothing.
    /// </summary>
    public ICommand Button_RemoveMatch => new DelegateCommand<object>((id) =>
    {
        var matchToRemove = MatchDefinition.Matches.FirstOrDefault(m => m.ID.Equals(id));
        if (matchToRemove != null)
        {
            MatchDefinition.Matches.Remove(matchToRemove);
            Notify(nameof(MatchDefinition.Matches));
        }
    });

    public VisualArchiveSuggestionMatchDefinition MatchDefinition
    {
        get => _matchDefinition;
        set
        {
            // ShowDeleteButton depends on the rule's ID, so it is raised as well.
            _matchDefinition = value;
            RaisePropertyChanged(nameof(MatchDefinition));
            RaisePropertyChanged(nameof(ShowDeleteButton));
        }
    }
}

public class VisualArchiveSuggestionMatchDefinition : BindableBase
{
    private ObservableCollection<VisualArchiveSuggestionPatternDefinition> _matches = new();

    /// <summary>
    /// The wrapped patterns have no checkable rows until initializeVisualMatchProperties runs on
    /// them.
    /// </summary>
    public VisualArchiveSuggestionMatchDefinition(ArchiveSuggestionMatchDefinition @base)
    {
        ID = @base.ID;
        Name = @base.Name;
        Breadcrumb = @base.Breadcrumb;
        ItemUri = @base.ItemUri;
        MatchOperand = @base.MatchOperand;
        Matches = @base.Matches.AsObservableVisuals();
    }

    public Guid ID { get; set; }

    public string Name { get; set; }

    public string Breadcrumb { get; set; }

    public string ItemUri { get; set; }

    public ArchiveSuggestionMatchOperand MatchOperand { get; set; }

    public ObservableCollection<VisualArchiveSuggestionPatternDefinition> Matches
    {
        get => _matches;
        set
        {
            _matches = value;
            RaisePropertyChanged(nameof(Matches));
        }
    }

    /// <summary>
    /// Each pattern's MatchProperties is rebuilt from its checked rows, not copied from its stored
    /// string.
    /// </summary>
    public static explicit operator ArchiveSuggestionMatchDefinition(VisualArchiveSuggestionMatchDefinition value) =>
        new()
        {
            ID = value.ID,
            Name = value.Name,
            Breadcrumb = value.Breadcrumb,
            ItemUri = value.ItemUri,
            MatchOperand = value.MatchOperand,
            Matches = value.Matches.AsSuggestionList()
        };

    public override string ToString() =>
        $"{ID} Name={Name}, Breadcrumb={Breadcrumb}, MatchOperand: {MatchOperand}";
}

public class VisualMatchProperty : BindableBase
{
    private bool _isSelected;

    public bool IsSelected
    {
        get => _isSelected;
        set => SetProperty(ref _isSelected, value);
    }

    public string Display { get; set; }
    public string PropertyName { get; set; }

    /// <summary>
    /// Display uses the localized name and falls back to the raw property name.
    /// </summary>
    public VisualMatchProperty(string propertyName)
    {
        IsSelected = false;
        Display = VisualArchiveSuggestionPatternDefinition.GetLocalizedSourceProperty(propertyName);
        PropertyName = propertyName;
    }

    public override string ToString() => $"{(IsSelected ? "SELECTED " : "")} {PropertyName}: {Display}";
}

public class VisualArchiveSuggestionPatternDefinition : BindableBase, System.ComponentModel.INotifyDataErrorInfo
{
    private string _pattern;
    private string _matchProperties;
    private bool _hasErrors;
    private readonly Dictionary<string, string[]> _errors = new();
    private ObservableCollection<VisualMatchProperty> _visualMatchProperties = new();

    /// <summary>
    /// With an empty MatchProperties string, the split yields one empty entry, so no row starts
    /// checked.
    /// </summary>
    public VisualArchiveSuggestionPatternDefinition()
    {
        ID = Guid.NewGuid();
        _pattern = string.Empty;
        _matchProperties = string.Empty;
        initializeVisualMatchProperties();
    }

    /// <summary>
    /// Assigning the fields directly skips verifyPattern, so an invalid stored pattern shows no
    /// error until it is edited.
    /// </summary>
    public VisualArchiveSuggestionPatternDefinition(ArchiveSuggestionPatternDefinition @base)
    {
        ID = @base.ID;
        _pattern = @base.Pattern;
        _matchProperties = @base.MatchProperties;
    }

    /// <summary>
    /// Clears and rebuilds the rows on every call. For example, "Mail.FolderName,File.Name" checks
    /// exactly those two rows. The parts are not trimmed, so "Mail.FolderName, File.Name" leaves
    /// File.Name unchecked.
    /// </summary>
    public void initializeVisualMatchProperties()
    {
        if (MatchProperties == null)
        {
            MatchProperties = string.Empty;
        }

        var toActive = MatchProperties.Split(',');
        VisualMatchProperties.Clear();
        VisualMatchProperties.Add(new VisualMatchProperty("Mail.FolderEntryID"));
        VisualMatchProperties.Add(new VisualMatchProperty("Mail.FolderName"));
        VisualMatchProperties.Add(new VisualMatchProperty("Mail.FolderPath"));
        VisualMatchProperties.Add(new VisualMatchProperty(CommonSourceProperties._Mail.Subject));
        VisualMatchProperties.Add(new VisualMatchProperty(CommonSourceProperties._Mail.SenderName));
        VisualMatchProperties.Add(new VisualMatchProperty(CommonSourceProperties._Mail.SenderEmailAddress));
        VisualMatchProperties.Add(new VisualMatchProperty(CommonSourceProperties._Mail.RecipientEmailAddress));
        VisualMatchProperties.Add(new VisualMatchProperty(CommonSourceProperties._Mail.CC));
        VisualMatchProperties.Add(new VisualMatchProperty(CommonSourceProperties._Mail.BCC));
        VisualMatchProperties.Add(new VisualMatchProperty(CommonSourceProperties._Mail.Body));
        VisualMatchProperties.Add(new VisualMatchProperty(CommonSourceProperties._Mail.ReceivedTime));
        VisualMatchProperties.Add(new VisualMatchProperty(CommonSourceProperties._Mail.ConversationIndex));
        VisualMatchProperties.Add(new VisualMatchProperty("File.Name"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.CreationTime"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.CreationTimeUtc"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.LastWriteTime"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.LastWriteTimeUtc"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.LastAccessTime"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.LastAccessTimeUtc"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.Attributes"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.Length"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.Subject"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.Title"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.Creator"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.Description"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.Keywords"));
        VisualMatchProperties.Add(new VisualMatchProperty("File.Version"));

        foreach (var mp in VisualMatchProperties)
        {
            // This is an exact, case-sensitive match against the split parts.
            mp.IsSelected = toActive.Contains(mp.PropertyName);
        }
    }

    public Guid ID { get; set; }

    public string Pattern
    {
        get => _pattern;
        set
        {
            // SetProperty returns true only when the value changed, so validation runs only on
            // real edits.
            if (SetProperty(ref _pattern, value))
            {
                verifyPattern();
            }
        }
    }

    public string MatchProperties
    {
        get => _matchProperties;
        set => SetProperty(ref _matchProperties, value);
    }

    public ObservableCollection<VisualMatchProperty> VisualMatchProperties
    {
        get => _visualMatchProperties;
        set
        {
            _visualMatchProperties = value;
            RaisePropertyChanged(nameof(VisualMatchProperties));
        }
    }

    private void verifyPattern()
    {
        try
        {
            // The regex is built only to test whether it parses, with a null pattern treated as
            // empty. On success, calling setError with no messages clears the error.
            _ = new System.Text.RegularExpressions.Regex(Pattern ?? "", System.Text.RegularExpressions.RegexOptions.CultureInvariant | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            setError(nameof(Pattern));
        }
        catch (Exception ex)
        {
            setError(nameof(Pattern), string.Format(Localization.ArchiveRule_InvalidExpression, ex.Message));
        }
    }

    private void setError(string propertyName, params string[] messages)
    {
        // The first call for a property stores a null entry, so oldMessages starts out null.
        if (!_errors.TryGetValue(propertyName, out var oldMessages))
        {
            _errors.Add(propertyName, null);
        }

        // If the messages are unchanged, neither HasErrors nor ErrorsChanged is touched.
        if (cyroRel.Utils.CollectionExtensions.ArrayEquals(oldMessages, messages, true))
        {
            return;
        }

        _errors[propertyName] = messages;
        // True when any property holds at least one message; null entries count as empty. After a
        // valid edit, Pattern holds an empty array, so the result is false.
        HasErrors = _errors.Values.Select(a => a ?? new string[0]).SelectMany(a => a).Any();
        ErrorsChanged?.Invoke(this, new System.ComponentModel.DataErrorsChangedEventArgs(propertyName));
    }

    public event EventHandler<System.ComponentModel.DataErrorsChangedEventArgs> ErrorsChanged;

    public bool HasErrors
    {
        get => _hasErrors;
        private set => SetProperty(ref _hasErrors, value);
    }

    /// <summary>
    /// A property with no entry gives an empty array.
    /// </summary>
    public System.Collections.IEnumerable GetErrors(string propertyName) => _errors.TryGetValue(propertyName, out var messages) ? messages : new string[0];

    public static string GetLocalizedSourceProperty(string propName)
    {
        // The key drops the dots, so "File.Name" looks up "SourceProperty_FileName"; when that key
        // is missing, the raw name is shown.
        var obj = Localization.ResourceManager.GetString("SourceProperty_" + propName.Replace(".", string.Empty));
        return obj ?? propName;
    }

    public override string ToString() => $"{ID} Pattern={Pattern}, MatchProperties={MatchProperties}";
}

public static class VisualArchiveSuggestionPatternDefinitionExtension
    {
        public static ObservableCollection<VisualArchiveSuggestionPatternDefinition> AsObservableVisuals(this List<ArchiveSuggestionPatternDefinition> @base)
        {
            var result = new ObservableCollection<VisualArchiveSuggestionPatternDefinition>();
            // Keeps the stored order, one wrapper per definition.
            foreach (var v in @base)
            {
                result.Add(new VisualArchiveSuggestionPatternDefinition(v));
            }
            return result;
        }

        public static List<ArchiveSuggestionPatternDefinition> AsSuggestionList(this ObservableCollection<VisualArchiveSuggestionPatternDefinition> @base)
        {
            var result = new List<ArchiveSuggestionPatternDefinition>();

            foreach (var v in @base)
            {
                // Rows are joined in list order, not click order, so checking File.Name and then
                // Mail.FolderName gives "Mail.FolderName,File.Name". A pattern whose rows were
                // never built gives an empty string.
                result.Add(new ArchiveSuggestionPatternDefinition(v.ID,v.Pattern)
                           {
                               MatchProperties = string.Join(",",
                                    v.VisualMatchProperties.Where(mp => mp.IsSelected).Select(mp => mp.PropertyName))
                           });
            }
            return result;
        }

    }}
