/*
 * Asks to restore a document item to the given version number.
 */
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class RestoreDocRequestDTO : IItemUri
{
    public string ItemUri { get; set; }
    public int Version { get; set; }
}
