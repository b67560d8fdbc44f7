/*
 * A string-keyed dictionary that can also be read and written with ItemContextKey values, each of
 * which is turned into a string key first. Clone builds a new dictionary from the current entries.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using cyroRel.Web.Domain.DTO;

using Newtonsoft.Json;

namespace cyroRel.Web.Domain.ConfigDTO
{
  [ExcludeFromCodeCoverage]
  public class ItemContextShouldBeVisibleDTO : Dictionary<string, object>, ICloneable<ItemContextShouldBeVisibleDTO>
  {
    public ItemContextShouldBeVisibleDTO()
    {
    }

    public ItemContextShouldBeVisibleDTO(Dictionary<string, object> dic) : base(dic)
    {
    }

    private static string GetEnumString(ItemContextKey value)
    {
      // The key is the enum's Json.NET serialization with the quotes removed, so it matches
      // whatever name or number the serializer emits for that value.
      return JsonConvert.SerializeObject(value).Replace("\"", "", StringComparison.OrdinalIgnoreCase);
    }

    public bool ContainsKey(ItemContextKey key)
    {
      return ContainsKey(GetEnumString(key));
    }

    public ItemContextShouldBeVisibleDTO Clone()
    {
      return new ItemContextShouldBeVisibleDTO(this);
    }

    public object this[ItemContextKey key]
    {
      get => this[GetEnumString(key)];
      set => this[GetEnumString(key)] = value;
    }
  }
}
