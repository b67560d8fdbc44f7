/*
 * Form save request for one item: field values keyed by name, plus an Etag. ToString interpolates
 * Values directly, so a Dictionary prints its type name rather than its entries.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class SaveFormRequestDTO : IItemUri
{
    public string Etag { get; set; }
    public string ItemUri { get; set; }
    public Dictionary<string, object> Values { get; set; }

    public override string ToString()
    {
        return $"[{nameof(SaveFormRequestDTO)}] " +
               $"itemUri={ItemUri}, " +
               $"values={Values}, " +
               $"etag={Etag}";
    }
}
