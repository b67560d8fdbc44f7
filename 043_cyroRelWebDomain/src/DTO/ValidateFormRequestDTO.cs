/*
 * Request to validate form values for an item, with flags for new items, documents and WebDAV name
 * checks, and the values keyed by name.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class ValidateFormRequestDTO : IItemUri
{
    public string ItemUri { get; set; }

    public bool IsNew { get; set; }

    public bool IsDoc { get; set; }

    public bool ValidateWebdavName { get; set; }

    public Dictionary<string, object> Values { get; set; }
}
