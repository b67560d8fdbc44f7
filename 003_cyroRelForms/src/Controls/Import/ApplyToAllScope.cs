using System;
using System.Collections.Generic;

namespace cyroRel.Forms.Controls.Import;

/// <summary>
/// Represents the user's choice for applying values to all matches during a file import
/// </summary>
public class ApplyToAllScope
{
    /// <summary>
    /// Specifies whether to ask the user about "Apply to All" behavior
    /// </summary>
    public Boolean ShowApplyToAll { get; }

    /// <summary>
    /// Indicates whether all remaining items should be treated
    /// </summary>
    public Boolean ApplyToAll { get; set; }
    
    /// <summary>
    /// The default attribute values to be applied to all matches.
    /// </summary>
    public List<KeyValuePair<String, Object>> DefaultAttributeValues { get; } = new();
    
    /// <summary>
    /// Constructor for <see cref="ApplyToAllScope"/>.
    /// </summary>
    public ApplyToAllScope(Boolean showApplyToAll = true)
    {
        // The choice to ask is fixed once the scope is built, because it has no setter. ApplyToAll
        // stays settable so the user's answer can be recorded later.
        ShowApplyToAll = showApplyToAll;
    }
    
    /// <summary>
    /// Returns a string representing the current state of the scope
    /// </summary>
    /// <returns>Returns a string representing the current state of the scope</returns>
    public override String ToString()
    {
        // Only the count of default attribute values is shown, never their keys or values, so the
        // text stays one line however many there are. An empty list prints "0 Attributes".
        return $"ApplyToAllScope(Show: {ShowApplyToAll}, Apply: {ApplyToAll}, {DefaultAttributeValues.Count} Attributes)";
    }
}
