/*
 * Holds the display texts, look, permission settings, extra properties and custom pages that
 * approval action configurations share. The four text dictionaries and Properties start out empty,
 * with keys compared case-insensitively under the invariant culture.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.WF.ApprovalWorkflow.Abstractions.Config;

[ExcludeFromCodeCoverage]
public abstract class ApprovalActionConfigBase
{
    /// <summary>
    /// The case-insensitive lookup, where "EN" finds the "en" entry, holds only while this default
    /// instance is kept; an assigned dictionary brings its own comparer.
    /// </summary>
    public Dictionary<string, string> Caption { get; set; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

    public Dictionary<string, string> Description { get; set; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

    public Dictionary<string, string> Title { get; set; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

    public Dictionary<string, string> Text { get; set; } = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

    public string? Icon { get; set; }

    public string? Color { get; set; }

    public ApprovalActionSecurityConfig? Allowed { get; set; }

    /// <summary>
    /// Values may be null, so a key can be present with no value.
    /// </summary>
    public Dictionary<string, object?> Properties { get; set; } = new Dictionary<string, object?>(StringComparer.InvariantCultureIgnoreCase);

    /// <summary>
    /// Vlastna stranka/page pre akciu
    /// </summary>
    public Uri? Page { get; set; }

    /// <summary>
    /// Vlastna stranka/page pre akciu
    /// </summary>
    public Uri[]? Pages { get; set; }
}
