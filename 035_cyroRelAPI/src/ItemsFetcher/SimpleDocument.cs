/*
 * Two concrete SimpleItem types for listed documents: SimpleDocument takes the format id from the
 * caller and requires a non-empty relative path, while SimpleEmail always uses the mail element
 * format id and carries a subject. Both keep the raw result row as a read-only dictionary for
 * later property lookups.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using static cyroRel.Utils.DictionaryExtensions;
using static cyroRel.Utils.FormatExtensions;
using static cyroRel.Utils.StringExtensions;

namespace cyroRel.API.ItemsFetcher
{
  public class SimpleDocument: SimpleItem
  {
    public SimpleDocument(string itemUri, string webDavName, long? fileSize, int formatId, IDictionary<string, object> documentResult)
      : base(itemUri, webDavName, fileSize)
    {
      if (string.IsNullOrEmpty(webDavName)) throw new ArgumentNullException(nameof(webDavName));
      FormatId = formatId;
      // An existing ReadOnlyDictionary is reused as is, null becomes an empty dictionary, and any
      // other dictionary goes through ToReadOnlyDictionary.
      DocumentResult = (documentResult as ReadOnlyDictionary<string, object>) ?? (documentResult ?? new Dictionary<string, object>()).ToReadOnlyDictionary();
    }

    public int FormatId { get; }
    public ReadOnlyDictionary<string, object> DocumentResult { get; }

    public override string ToString()
    {
      return $"{nameof(SimpleDocument)}({ToStringArgs.JoinNotNullOrEmpty(", ")})";
    }
  }

  public class SimpleEmail: SimpleItem
  {
    public SimpleEmail(string itemUri, string webDavName, long? fileSize, string subject, IDictionary<string, object> documentResult)
      : base(itemUri, webDavName, fileSize)
    {
      if (string.IsNullOrEmpty(itemUri)) throw new ArgumentNullException(nameof(itemUri));
      Subject = subject;
      FormatId = ElementFormat.GetMailElementFormatId;
      DocumentResult = (documentResult as ReadOnlyDictionary<string, object>) ?? (documentResult ?? new Dictionary<string, object>()).ToReadOnlyDictionary();
    }

    public string Subject { get; }
    public int FormatId { get; }
    public ReadOnlyDictionary<string, object> DocumentResult { get; }

    public override string ToString()
    {
      return $"{nameof(SimpleEmail)}({ToStringArgs.JoinNotNullOrEmpty(", ")})";
    }

    /// <summary>
    /// Puts the subject first, then the base path, URI and size entries.
    /// </summary>
    protected override IEnumerable<string> ToStringArgs => new[]
    {
      $"Subject:{Subject.FormatValue()}",
    }.Concat(base.ToStringArgs);
  }
}
