using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography.X509Certificates;

using static cyroRel.Utils.DictionaryExtensions;
using static cyroRel.Utils.FormatExtensions;
using static cyroRel.Utils.StringExtensions;

namespace cyroRel.API.ItemsFetcher
{
  /// <summary>
  /// Equality and hash come from Tuple, so two folders are equal when both the ItemURI and the
  /// WebDAV name match.
  /// </summary>
  public class SimpleFolder : Tuple<string, string>
  {
    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="itemUri">ItemURI of the folder</param>
    /// <param name="webDavName">WebDAVName of the folder</param>
    /// <param name="formatId">Id of the element format</param>
    /// <param name="elementResult">the remaining properties</param>
    public SimpleFolder(string itemUri, string webDavName, int formatId, IDictionary<string, object> elementResult)
      : base(itemUri, webDavName)
    {
      // Both the ItemURI and the WebDAV name are required, so a folder can always be parsed and
      // given a path.
      if(string.IsNullOrEmpty(itemUri)) throw new ArgumentNullException(nameof(itemUri));
      if(string.IsNullOrEmpty(webDavName)) throw new ArgumentNullException(nameof(webDavName));
      ItemURI = new ItemURI(itemUri);
      IsLinkItselve = ItemURI.IsLinkItselve;
      FormatId = formatId;
      // An existing ReadOnlyDictionary is kept as it is, and a null becomes an empty read-only
      // dictionary.
      ElementResult = elementResult as ReadOnlyDictionary<string, object> ?? (elementResult ?? new Dictionary<string, object>()).ToReadOnlyDictionary();
    }

    /// <summary>
    /// ctor
    /// </summary>
    /// <param name="itemUri">ItemURI of the folder</param>
    /// <param name="webDavName">WebDAVName of the folder</param>
    /// <param name="formatId">Id of the element format</param>
    public SimpleFolder(string itemUri, string webDavName, int formatId)
      : this(itemUri, webDavName, formatId, null)
    { }


    /// <summary>
    /// Absolute uri of the folder
    /// </summary>
    public string ItemUri => Item1;
    /// <summary>
    /// The relativ path of the folder including all parents folders webdav names separated by '\'
    /// </summary>
    public string WebDavName => Item2;

    public ItemURI ItemURI { get; }
    public bool    IsLinkItselve { get; }

    public int     FormatId      { get; }

    public ReadOnlyDictionary<string, object> ElementResult { get; }

    public override string ToString()
    {
      return $"{nameof(SimpleFolder)}({WebDavName.FormatValue()}, {ItemUri.FormatValue()})";
    }
  }
  
}
