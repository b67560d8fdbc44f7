/*
 * Item models: ItemInfo gives an item's name, extension, URI, type, display hints and
 * ItemAttribute list, and EmbeddingInfo describes an embedded URL together with its input prompt
 * settings and action type.
 */
using System;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.Models
{
  public class ItemInfo
  {
    public string Name {get;set;}
    public string Extension { get; set; }
    public string ItemUri {get;set;}
    public ItemType ItemType {get;set;}
    public string Icon {get;set;}
    public string Color {get;set;}
    public string Breadcrumb {get;set;}
    public string ContentType { get; set; }
    /// <summary>
    /// Starts as an empty list, so attributes can be added without a null check.
    /// </summary>
    public IList<ItemAttribute> Attributes {get; set; } = new List<ItemAttribute>();
  }

  public class ItemAttribute
  {
    public string Name { get; set; }
    public string Caption { get; set; }
    public ItemAttributeRawValueType RawValueType { get; set; }
    /// <summary>
    /// RawValue is untyped, with RawValueType stating its kind and FormattedValue holding the
    /// display text.
    /// </summary>
    public object RawValue { get; set; }
    public string FormattedValue { get; set; }
  }

  public class EmbeddingInfo
  {
    public Uri Url {get;set;}
    public InputType InputType { get; set; }
    public string InputTitle { get; set; }
    public string InputPlaceholder { get; set; }
    public bool InputRequired { get; set; }
    public ActionType ActionType { get; set; }
  }
}
