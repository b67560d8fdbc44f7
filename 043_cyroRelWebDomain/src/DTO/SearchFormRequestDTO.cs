/*
 * Submits a search form by id with its field values keyed by name.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SearchFormRequestDTO
{
    public string Id { get; set; }
    public Dictionary<string, object> Values { get; set; }
}
