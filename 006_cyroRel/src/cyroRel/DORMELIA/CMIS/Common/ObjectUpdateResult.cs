using System.Text.Json;
using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common; 

/// <summary>
/// Both values stay null until the update reports them.
/// </summary>
public class ObjectUpdateResult
{
    public string? Id { get; set; } = null;
    public string? ChangeToken { get; set; } = null;
}
