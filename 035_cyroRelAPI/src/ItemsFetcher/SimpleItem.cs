/*
 * Base type for listed documents and mails, identified only by ItemUri: a non-empty URI is
 * required, and equality and hashing use that URI alone, so two items with the same URI are equal
 * whatever their path or size.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using static cyroRel.Utils.FormatExtensions;

namespace cyroRel.API.ItemsFetcher
{
  public abstract class SimpleItem
  {
    public string ItemUri { get; }
    public string WebDavName { get; }
    public long? FileSize { get; }

    protected SimpleItem(string itemUri, string webDavName, long? fileSize)
    {
      if (string.IsNullOrEmpty(itemUri)) throw new ArgumentNullException(nameof(itemUri));
      ItemUri = itemUri;
      WebDavName = webDavName;
      FileSize = fileSize;
    }

    public override bool Equals(object obj)
    {
      return ItemUri.Equals((obj as SimpleItem)?.ItemUri);
    }

    public override int GetHashCode()
    {
      return ItemUri.GetHashCode();
    }

    /// <summary>
    /// Empty parts become null so ToString can skip them; a size prints as, for example, "2048
    /// bytes".
    /// </summary>
    protected virtual IEnumerable<string> ToStringArgs => new string[]
    {
      (string.IsNullOrEmpty(WebDavName) ? null : WebDavName.FormatValue() ?? ""),
      (string.IsNullOrEmpty(ItemUri) ? null : ItemUri.FormatValue() ?? ""),
      (FileSize.HasValue ? $"{FileSize} bytes" : null)
    };
  }
}
