/*
 * Editable, change-notifying copy of a document archive attribute rule, used for WPF binding.
 * ToVisual and ToBase copy each field between the plugin's DocArchiveAttribute list and an
 * ObservableCollection of these objects. Switching MatchType between NONE and TOKEN converts a
 * property name in MatchProperty into a {Key} token in Value, and back again. The back conversion
 * looks the name up in the dictionary returned by the provider delegate, which is called each time
 * it is needed.
 */
using System.Collections.ObjectModel;

namespace cyroRel.Plugins.WPF.Classification.DocAttributes;

public class DocArchiveAttributeVisual : Prism.Mvvm.BindableBase
{
    public DocArchiveAttributeVisual(Func<Dictionary<string, string>> availableProperties)
    {
        // The provider is required because AvailableTokens calls it without a null check. A new
        // rule gets a fresh Guid.
        AvailableProperties = availableProperties ?? throw new ArgumentNullException(nameof(availableProperties));
        ID = Guid.NewGuid();
    }

    public DocArchiveAttributeVisual(Func<Dictionary<string, string>> availableProperties, Plugins.Classification.DocAttributes.DocArchiveAttribute @base)
    {
        AvailableProperties = availableProperties ?? throw new ArgumentNullException(nameof(availableProperties));
        // Keeps the stored ID, so ToBase writes the rule back with the same identity.
        ID = @base.ID;
        Name = @base.Name;
        MatchType = @base.MatchType;
        MatchProperty = @base.MatchProperty;
        Pattern = @base.Pattern;
        Value = @base.Value;
    }

    private string _name;
    private string _matchProperty;
    private string _pattern;
    private string _value;
    private Plugins.Classification.DocAttributes.MatchType _matchType;

    private Func<Dictionary<string, string>> AvailableProperties { get; }

    /// <summary>
    /// Unikatni identifikator
    /// </summary>
    public Guid ID { get; set; }

    /// <summary>
    ///     Nazev property
    /// </summary>
    public string Name
    {
        get => _name;
        set => SetProperty(ref _name, value);
    }

    public Plugins.Classification.DocAttributes.MatchType MatchType
    {
        get => _matchType;
        set
        {
            var old = _matchType;
            // SetProperty returns false when the value is unchanged. So matchChanged runs only on
            // a real change, and it receives the previous value captured just before.
            if (SetProperty(ref _matchType, value))
                matchChanged(old, value);
        }
    }
    /// <summary>
    /// Only the NONE to TOKEN and TOKEN to NONE transitions act; any other pair leaves the fields
    /// as they are. Example: with MatchProperty "File.Name", switching from NONE to TOKEN sets
    /// Value to "{File.Name}".
    /// </summary>
    private void matchChanged(Plugins.Classification.DocAttributes.MatchType oldValue, Plugins.Classification.DocAttributes.MatchType newValue)
    {
        switch(oldValue)
        {
            case Plugins.Classification.DocAttributes.MatchType.NONE:
            {
                if (newValue == Plugins.Classification.DocAttributes.MatchType.TOKEN && !string.IsNullOrEmpty(MatchProperty))
                    Value = "{" + MatchProperty + "}";
                break;
            }
            case Plugins.Classification.DocAttributes.MatchType.TOKEN:
            {
                if (newValue == Plugins.Classification.DocAttributes.MatchType.NONE && !string.IsNullOrEmpty(Value))
                {
                    // This is the reverse lookup. It takes the first available key whose braced
                    // form equals Value. If Value is "{File.Name}" and that key is available,
                    // MatchProperty becomes "File.Name"; with no match, MatchProperty is left
                    // unchanged.
                    var tokenAtt = AvailableProperties?.Invoke()?.Where(a => $"{{{a.Key}}}" == Value)?.Select(a => a.Key)?.FirstOrDefault();
                    if (tokenAtt != null)
                        MatchProperty = tokenAtt;
                }
                break;
            }
        }
    }
    /// <summary>
    ///     Nazev property, na kterou se ma prirazeni provest (source nebo document)
    /// </summary>
    public string MatchProperty
    {
        get => _matchProperty;
        set => SetProperty(ref _matchProperty, value);
    }

    /// <summary>
    ///     Pattern Regex pro hledani textu
    /// </summary>
    public string Pattern
    {
        get => _pattern;
        set => SetProperty(ref _pattern, value);
    }

    /// <summary>
    ///     Natvrdo nastavena hodnota nebo klic do source
    /// </summary>
    public string Value
    {
        get => _value;
        set => SetProperty(ref _value, value);
    }

    /// <summary>
    /// Evaluated on every read, so it reflects the keys the provider returns at that moment.
    /// </summary>
    public IList<string> AvailableTokens => AvailableProperties().Keys.ToList();

    public static ObservableCollection<DocArchiveAttributeVisual> ToVisual(Func<Dictionary<string, string>> availableProperties, List<Plugins.Classification.DocAttributes.DocArchiveAttribute> @base)
    {
        var retVal = new ObservableCollection<DocArchiveAttributeVisual>();
        foreach (var a in @base)
        {
            retVal.Add(new DocArchiveAttributeVisual(availableProperties, a));
        }
        return retVal;
    }

    /// <summary>
    /// Builds new DocArchiveAttribute objects instead of reusing the originals, so edits reach the
    /// plugin only through this conversion.
    /// </summary>
    public static List<Plugins.Classification.DocAttributes.DocArchiveAttribute> ToBase(ObservableCollection<DocArchiveAttributeVisual> @base)
    {
        var retVal = new List<Plugins.Classification.DocAttributes.DocArchiveAttribute>();
        foreach (var a in @base)
        {
            retVal.Add(new Plugins.Classification.DocAttributes.DocArchiveAttribute
            {
                ID = a.ID,
                Name = a.Name,
                MatchType = a.MatchType,
                MatchProperty = a.MatchProperty,
                Pattern = a.Pattern,
                Value = a.Value
            });
        }
        return retVal;
    }
}
