using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using System.Text.RegularExpressions;

namespace cyroRel.CloudSync.API;

/// <summary>
/// Graph office365 subscription model
/// </summary>
public class SubscriptionO365Dto
{
    /// <summary>
    /// Id of subscription in graph API
    /// </summary>
    public int Id { get; set; }

    /// <summary>
    /// MS Graph subscription Id
    /// </summary>
    public string SubscriptionId { get; set; }

    /// <summary>
    /// Resource
    /// </summary>
    public string Resource { get; set; }

    /// <summary>
    /// Date of expiration, warning - subscription MUST be renewed
    /// </summary>
    public DateTime? Expiration { get; set; }

    /// <summary>
    /// Client state helps to distinct different replies for subscriptions
    /// </summary>
    public string ClientState { get; set; }

    /// <summary>
    /// Http/S link for enumerating changes
    /// </summary>
    public string Delta { get; set; }

    public string FolderUri { get; set; }

    /// <summary>
    /// Resource Path
    /// </summary>
    public string ResourcePath { get; set; }

    /// <summary>
    /// Has non empty FolderUri
    /// </summary>
    public bool HasFolderUri => !string.IsNullOrEmpty(FolderUri);
    
    /// <summary>
    /// Has non empty ResourcePath
    /// </summary>
    public bool HasResourcePath => !string.IsNullOrEmpty(ResourcePath);

    public SubscriptionSettings Settings { get; set; }
    public int ParentFolderLevel { get; set; }
}

public class SubscriptionSettings
{
    /// <summary>
    /// Default exclusion matches temporary files starting with "~" and ending with ".tmp"
    /// </summary>
    public const string DefaultExcludeRegex = @"^~.*.tmp$";
    /// <summary>
    /// Built once with Compiled so every settings instance shares the same object; Excludes relies
    /// on reference equality with it to tell "default" apart from a custom pattern.
    /// </summary>
    static readonly Regex DefaultExclude = new Regex(DefaultExcludeRegex, RegexOptions.IgnoreCase | RegexOptions.Compiled);

    public bool DeleteOnArchive { get; set; }
    /// <summary>
    /// Null leaves the retention period unset.
    /// </summary>
    public int? RetentionMonths { get; set; }

    /// <summary>
    /// Not serialized directly; Excludes carries its persisted form.
    /// </summary>
    [JsonIgnore]
    public Regex ExcludeRegex { get; set; } = DefaultExclude;

    public string Excludes
    {
        // Three states round-trip through JSON: null means the default pattern, empty string means
        // no exclusion at all, any other text is a custom pattern.
        get => DefaultExclude == ExcludeRegex ? null : ExcludeRegex?.ToString() ?? string.Empty;
        set
        {
            if (value == null)
            {
                ExcludeRegex = DefaultExclude;
            }
            else if (value == string.Empty)
            {
                // A null ExcludeRegex excludes nothing, so callers must check for null before
                // matching.
                ExcludeRegex = null;
            }
            else
            {
                // An invalid pattern throws ArgumentException here, so a bad stored value fails
                // deserialization of the whole settings object.
                ExcludeRegex = new Regex(value, RegexOptions.IgnoreCase | RegexOptions.Compiled);
            }
        }
    }

    /// <summary>
    /// Merged into archive metadata by ExtraFields.GenerateExtraFields, where these entries win
    /// over the generated O365 keys.
    /// </summary>
    public Dictionary<string, object> Extra { get; set; }
}
