/*
 * Editable, change-notifying copy of a DocArchiveAttribute for the DocAttributes configuration UI.
 * ToVisual wraps a list of stored attributes, and ToBase copies the edited rows field by field
 * into new DocArchiveAttribute objects. Switching MatchType between equals and custom converts
 * between a chosen property key and its "{key}" token, using the shared lookup of available
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using cyroRel.Plugins.Classification.DocAttributes;
using Prism.Mvvm;

namespace cyroRel.Plugins.WPF.Classification.DocAttributes;

public class DocArchiveAttributeVisual(Func<Dictionary<string, string>> availableProperties) : BindableBase
{
    /// <summary>
    /// New rows get a fresh ID; the copy constructor replaces it with the stored one, so ToBase
    /// keeps each row's identity.
    /// </summary>
    public Guid ID { get; set; } = Guid.NewGuid();

    private string _name;
    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    private MatchType _matchType;
    public MatchType MatchType
    {
        get => _matchType;
        set
        {
            // The old value is captured before SetProperty, which returns true only when the value
            // actually changed, so matchChanged runs once per real switch.
            var tmp = _matchType;
            if (SetProperty(ref _matchType, value))
                matchChanged(tmp, value);
        }
    }

    /// <summary>
    /// The lookup is a delegate, so it is evaluated each time it is called; a null delegate is
    /// rejected at construction.
    /// </summary>
    private Func<Dictionary<string, string>> AvailableProperties { get; } = availableProperties ??
                                                                           throw new ArgumentNullException(
                                                                               nameof(availableProperties));

    private void matchChanged(MatchType oldValue, MatchType newValue)
    {
        if (oldValue is MatchType.equals
            && newValue is MatchType.custom
            && !string.IsNullOrEmpty(MatchProperty))
        {
            // Example: MatchProperty "Doc.Title" becomes Value "{Doc.Title}".
            Value = "{" + MatchProperty + "}";
            return;
        }
        if (oldValue is MatchType.custom
            && newValue is MatchType.equals
            && !string.IsNullOrEmpty(Value))
        {
            // Reverse of the case above: Value "{Doc.Title}" selects key "Doc.Title" if the lookup
            // contains it; with no match, MatchProperty keeps its old value.
            var mp = AvailableProperties()?.Where(a => "{" + a.Key + "}" == Value)
                .Select(a => a.Key).FirstOrDefault();
            if (mp != null)
                MatchProperty = mp;
        }
    }

    private string _matchProperty;
    public string MatchProperty
    {
        get => _matchProperty;
        set => SetProperty(ref _matchProperty, value);
    }

    private string _pattern;
    public string Pattern
    {
        get => _pattern;
        set => SetProperty(ref _pattern, value);
    }

    private string _value;
    public string Value
    {
        get => _value;
        set => SetProperty(ref _value, value);
    }

    /// <summary>
    /// Builds a new list from the lookup's keys on every read.
    /// </summary>
    public IList<string> AvailableTokens => AvailableProperties().Keys.ToList();

    public DocArchiveAttributeVisual(Func<Dictionary<string, string>> availableProperties, DocArchiveAttribute @base)
        : this(availableProperties)
    {
        ID = @base.ID;
        Name = @base.Name;
        // MatchType is set before MatchProperty and Value, so anything matchChanged writes here is
        // overwritten by the stored values that follow.
        MatchType = @base.MatchType;
        MatchProperty = @base.MatchProperty;
        Pattern = @base.Pattern;
        Value = @base.Value;
    }

    public static System.Collections.ObjectModel.ObservableCollection<DocArchiveAttributeVisual> ToVisual(
        Func<Dictionary<string, string>> availableProperties,
        List<DocArchiveAttribute> @base)
    {
        var returnValue = new System.Collections.ObjectModel.ObservableCollection<DocArchiveAttributeVisual>();
        foreach (var da in @base)
            returnValue.Add(new DocArchiveAttributeVisual(availableProperties, da));
        return returnValue;
    }

    public static List<DocArchiveAttribute> ToBase(
        System.Collections.ObjectModel.ObservableCollection<DocArchiveAttributeVisual> @base)
    {
        var returnValue = new List<DocArchiveAttribute>();
        foreach (var da in @base)
            returnValue.Add(new DocArchiveAttribute
            {
                ID = da.ID,
                Name = da.Name,
                MatchType = da.MatchType,
                MatchProperty = da.MatchProperty,
                Pattern = da.Pattern,
                Value = da.Value
            });
        return returnValue;
    }
}
