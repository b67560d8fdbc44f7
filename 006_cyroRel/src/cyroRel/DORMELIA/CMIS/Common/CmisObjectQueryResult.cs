/*
 * Holds query results with optional paging data. Results stays null until Add or AddRange first
 * creates it, and HasMoreItems, unlike the page result, can stay unset.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common; 

public class CmisObjectQueryResult<T>
{
    public List<T>? Results { get; set; } = null;
    public bool? HasMoreItems { get; set; } = null;
    public int? NumItems { get; set; } = null;

    public void Add(T item)
    {
        this.Results ??= new List<T>();
        
        this.Results.Add(item);
    }

    public void AddRange(IEnumerable<T> items)
    {
        this.Results ??= new List<T>();
        
        this.Results.AddRange(items);
    }
}
