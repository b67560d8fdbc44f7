/*
 * Holds one page of objects with paging flags. Objects stays null until Add or AddRange first
 * creates the list, so an untouched page keeps Objects null rather than empty.
 */
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace cyroRel.DORMELIA.CMIS.Common; 

public class CmisObjectPageResult<T>
{
    public List<T>? Objects { get; set; } = null;
    public bool HasMoreItems { get; set; } = false;
    public int? NumItems { get; set; } = null;


    public void Add(T item)
    {
        this.Objects ??= new List<T>();
        
        this.Objects.Add(item);
    }

    public void AddRange(IEnumerable<T> items)
    {
        this.Objects ??= new List<T>();
        
        this.Objects.AddRange(items);
    }
}
