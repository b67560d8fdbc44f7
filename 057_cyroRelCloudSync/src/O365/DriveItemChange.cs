using rd = System.Runtime.CompilerServices.RuntimeHelpers;
using en = System.Collections.Generic.EqualityComparer<Microsoft.Graph.Models.DriveItem>;
using eb = System.Collections.Generic.EqualityComparer<bool>;
using sb = System.Text.StringBuilder;
using Microsoft.Graph;
using Microsoft.Graph.Models;

namespace cyroRel.CloudSync.O365;

/// <summary>
/// Represents a change detected in a drive item.
/// </summary>
/// <param name="Item">The changed item.</param>
/// <param name="ReSync">if <c>true</c> need to resync</param>
[System.Diagnostics.DebuggerStepThrough]
public readonly record struct DriveItemChange(DriveItem Item, bool ReSync)
{
}
