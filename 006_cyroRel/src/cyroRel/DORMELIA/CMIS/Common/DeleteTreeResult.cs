/*
 * Holds a nullable list of id strings, null until set.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common; 

public class DeleteTreeResult
{
    public List<string>? Ids { get; set; } = null;
}
