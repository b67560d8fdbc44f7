using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

/// <summary>A form field with its value and size in the client (0 = no explicit size).</summary>
[ExcludeFromCodeCoverage]
public class FieldDefinitionDTO : FieldDefinitionWithExtrasBaseDTO
{
    public int Width { get; set; }
    public int Height { get; set; }
}
