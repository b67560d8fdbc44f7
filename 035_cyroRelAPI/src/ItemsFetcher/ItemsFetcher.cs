/*
 * Fetches the children of a hierarchy folder page by page: subfolders through
 * GetChildElementsPaging, and documents or e-mails through GetDocumentsWithPaging. Each fetch
 * first resolves a properties object that lists the columns to request and turns each returned row
 * dictionary into a SimpleFolder, SimpleDocument or SimpleEmail. Pages are requested with a
 * growing index until one comes back shorter than PageSize. On a failed page the backend decides
 * whether to abort, keep what was gathered, or retry the same page. Row counts build up in the
 * caller's FetchedInfo and are reported to the backend after each page, and folder lists can be
 * kept in a SimpleFolderCache keyed by folder URI.
 */
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Common.Resources;
using static cyroRel.Utils.StringExtensions;
using static cyroRel.Utils.FormatExtensions;

namespace cyroRel.API.ItemsFetcher
{
  public class ItemsFetcher : IItemsFetcher
  {
    /// <summary>
    /// child item page size 
    /// </summary>
    public int PageSize { get; }

    public IHierarchyProvider Provider { get; }

    public IItemsFetcherBackend Backend { get; }

    /// <summary>
    /// Both dependencies are mandatory and throw ArgumentNullException when null. pageSize is
    /// stored unchecked, and both paging loops use it as the request size and as the end-of-data
    /// test.
    /// </summary>
    public ItemsFetcher(IHierarchyProvider provider, IItemsFetcherBackend backend, int pageSize = 1234)
    {
      Provider = provider ?? throw new ArgumentNullException(nameof(provider));
      Backend = backend ?? throw new ArgumentNullException(nameof(backend));
      PageSize = pageSize;
    }

    /// <summary>
    /// Entry point for subfolders; it delegates unchanged to GetChildElementsPaging, so caching and
    /// null handling are the same as there.
    /// </summary>
    public Task<IReadOnlyList<SimpleFolder>> GetChildElements(string uri, FetchedInfo fetched, SimpleFolderCache cache, CancellationToken cancellationToken = default)
    {
      return GetChildElementsPaging(uri, fetched, cache, cancellationToken);
    }

    /// <summary>
    /// Entry point for documents; it delegates unchanged to GetDocumentsWithPaging.
    /// </summary>
    public Task<IReadOnlyList<SimpleItem>> GetDocuments(string uri, FetchedInfo fetched, CancellationToken cancellationToken = default)
    {
      return GetDocumentsWithPaging(uri, fetched, cancellationToken);
    }

    /// <summary>
    /// Collects every document row below folderUri. With PageSize 1234, a first page of 1234 rows
    /// and a second of 10 end the loop after two requests, adding 1244 to fetched.Documents. A
    /// failed page is handed to the backend; only a Continue answer or cancellation returns a
    /// partial list.
    /// </summary>
    public async Task<IReadOnlyList<SimpleItem>> GetDocumentsWithPaging(string folderUri, FetchedInfo fetched,
      CancellationToken cancellationToken = default)
    {
      var result = new List<SimpleItem>();
      // A null properties object means no format could be resolved for the folder, and the method
      // then returns null rather than an empty list, so callers must tell the two apart.
      var properties = await GetDocumentProperties(folderUri);
      if(null == properties) return null;
      var itemListProvider = Provider.DocList;
      int pageNum = 0;
      var pageSize = PageSize;
      while(true)
      {
        var pageRequest = new DocListPageRequest
        {
          Uri = folderUri,
          RequestedIndex = pageNum,
          PageSize = pageSize,
          DesiredProperties = properties.DesiredProperties,
          Sort = properties.SortProperties,
        };
        var childs = await itemListProvider.GetPageWithLinksAsync(pageRequest);
        if(childs.IsFailure)
        {
          // The logged index is the upper bound of the failed page: pageNum 2 with pageSize 1234
          // logs 3702.
          Backend.InternalLog($" getStructureSize {folderUri} failed to fetch documents below #{(pageNum + 1) * pageSize}: {childs.Exception}");
          if(cancellationToken.IsCancellationRequested) break; // silently stop waiting and break the loop
          // Retry continues without incrementing pageNum, so the same page is requested again.
          // Continue jumps past the loop and returns what was collected, and Abort rethrows the
          // provider's exception.
          switch(Backend.QueryAbortDocument(pageNum, pageSize, childs.Exception))
          {
            case QueryAbortResult.Abort:
              throw childs.Exception;
            case QueryAbortResult.Continue:
              goto ExitWhileLoop;
            case QueryAbortResult.Retry:
              continue;
          }
        }
        var documentResults = childs.Result;
        // Null rows are skipped when building items, but the counter on the next line adds the raw
        // row count, nulls included.
        result.AddRange(documentResults.Where(a => a != null).Select(a => properties.BuildSimpleItem(a)));
        fetched.Documents += documentResults.Count;
        Backend.SetProgressStatus(fetched);
        Backend.InternalLog($"StartExportPst fetching documents: {fetched}");
        // A short page marks the end of the data. A total that is an exact multiple of pageSize
        // needs one more request, which returns an empty page.
        if(childs.Result.Count < pageSize) break;
        ++pageNum;
      }
    ExitWhileLoop:
      return result.AsReadOnly();
    }

    /// <summary>
    /// Holds the requested column list, the sort order and the column names under which each row's
    /// fields are read. Subclasses decide how a row becomes a SimpleItem.
    /// </summary>
    abstract class DocumentPropertiesBase
    {
      public abstract SimpleItem BuildSimpleItem(Dictionary<string, object> documentResult);

      public int FormatId { get; }
      public List<string> DesiredProperties { get; }
      public List<DocListSort> SortProperties { get; }
      public string ItemUriName { get; }
      public string WebDavName { get; }
      public string ExtensionName { get; }
      public string FileSizeName { get; }

      protected DocumentPropertiesBase(int formatId, (List<string> desiredProperties, List<DocListSort> sortProperties) properties, 
        string itemUriName, string webDavName, string extensionName, string fileSizeName)
      {
        FormatId = formatId;
        DesiredProperties = properties.desiredProperties;
        SortProperties = properties.sortProperties;
        ItemUriName = itemUriName;
        WebDavName = webDavName;
        ExtensionName = extensionName;
        FileSizeName = fileSizeName;
      }

      /// <summary>
      /// A missing key yields default(T), and a null name is looked up as the empty key. The cast
      /// is direct, so a stored value of another type throws InvalidCastException.
      /// </summary>
      protected T Get<T>(IDictionary<string, object> documentResult, string name)
      {
        if(!documentResult.TryGetValue(name ?? "", out var value)) return default(T);
        return (T)value;
      }


      /// <summary>
      /// A null dictionary or a missing key gives 0. A long is returned as is, and anything else
      /// goes through Convert.ToInt64, so int 42 or the string "42" both give 42L. A conversion
      /// failure is rethrown with the key and formatted value in the message.
      /// </summary>
      protected long GetAsLong(IDictionary<string, object> documentResult, string name)
      {
        if(true != documentResult?.TryGetValue(name ?? "", out var value)) return 0;
        if(value is long lo) return lo;
        try
        {
          return Convert.ToInt64(value);
        }
        catch(Exception ex)
        {
          throw new Exception($"Could not convert documentResult[{name}]={value.FormatValue()} into Int64.", ex);
        }
      }

    }


    class DocumentProperties : DocumentPropertiesBase
    {
      public DocumentProperties(int formatId, (List<string> desiredProperties, List<DocListSort> sortProperties) properties, 
        string itemUriName, string webDavName, string extensionName, string fileSizeName)
        :base(formatId, properties, itemUriName,  webDavName, extensionName, fileSizeName)
      {
      }

      public override SimpleItem BuildSimpleItem(Dictionary<string, object> documentResult)
      {
        var itemUri = Get<string>(documentResult, ItemUriName) ?? string.Empty;
        var webDav = Get<string>(documentResult, WebDavName);
        var extension = Get<string>(documentResult, ExtensionName);
        var fileSize = GetAsLong(documentResult, FileSizeName);

        // String concatenation treats a null part as empty, so "report" and ".pdf" give
        // "report.pdf", and two nulls give an empty path.
        var relativePath = webDav + extension;

        return new SimpleDocument(itemUri, relativePath, fileSize, FormatId, documentResult);
      }
    }

    class EMailProperties : DocumentPropertiesBase
    {
      public string SubjectName { get; }

      public EMailProperties(int formatId, (List<string> desiredProperties, List<DocListSort> sortProperties) properties, 
        string itemUriName, string webDavName, string extensionName, string fileSizeName, string subjectName)
        : base(formatId, properties, itemUriName, webDavName, extensionName, fileSizeName)
      {
        SubjectName = subjectName;
      }

      public override SimpleItem BuildSimpleItem(Dictionary<string, object> documentResult)
      {
        var itemUri = Get<string>(documentResult, ItemUriName) ?? string.Empty;
        var webDav = Get<string>(documentResult, WebDavName);
        var extension = Get<string>(documentResult, ExtensionName);
        var fileSize = GetAsLong(documentResult, FileSizeName);
        var subject = Get<string>(documentResult, SubjectName);

        // E-mails without an extension column value default to ".msg".
        if (extension == null || string.IsNullOrEmpty(extension))
        {
          extension = ".msg";
        }

        // A missing WebDav value is replaced by the hex MD5 of the item URI plus the extension: 32
        // uppercase hex characters followed by ".msg". A WebDav value that is present is used
        // without appending the extension.
        if (webDav == null || string.IsNullOrEmpty(webDav))
        {
          webDav = CalculateMD5Hash(itemUri) + extension;
        }

        return new SimpleEmail(itemUri, webDav, fileSize, subject, documentResult);
      }

      /// <summary>
      /// Returns null for null input. Each of the 16 hash bytes becomes two uppercase hex digits
      /// through the "X2" format.
      /// </summary>
      private string CalculateMD5Hash(string input)
      {
        if (input == null)
        {
          return null;
        }

        // step 1, calculate MD5 hash from input
        using (var md5 = MD5.Create())
        {
          byte[] inputBytes = Encoding.ASCII.GetBytes(input);
          byte[] hash = md5.ComputeHash(inputBytes);

          // step 2, convert byte array to hex string
          StringBuilder sb = new StringBuilder();
          for (int i = 0; i < hash.Length; i++)
          {
            sb.Append(hash[i].ToString("X2"));
          }
          return sb.ToString();
        }
      }
    }

    /// <summary>
    /// Always requests the ITEMURI column. Mailbox sites add the mail view's extension and subject
    /// columns; other sites add the WebDav, extension and file-size columns of the element format
    /// found for the URI. Returns null when the relevant lookup fails or yields no result.
    /// </summary>
    async Task<DocumentPropertiesBase> GetDocumentProperties(string folderUri)
    {
      const string itemUriName = "ITEMURI";
      var properties = (new List<string>{itemUriName}, new List<DocListSort>());

      var itemURI = new ItemURI(folderUri);

      if(IsMailBoxSite(itemURI))
      {
        var viewSettings = await Provider.ElementFormat_GetMailFieldViewSettings();
        if(viewSettings.IsSuccess && viewSettings.Result != null)
        {
          var vs = viewSettings.Result;
          
          string extensionName = null;
          string webDavName = null;
          string subjectName = null;

          // Only non-empty column names are added to the request. The name itself is still passed
          // to the builder, where an absent key reads as null.
          string docExtensionName = vs.GetMailFieldCommonName(MailField.DOC_EXTENSION);
          if (docExtensionName != null && !string.IsNullOrEmpty(docExtensionName))
          {
            properties.Item1.Add(docExtensionName);
          }

          string subName = vs.GetMailFieldCommonName(MailField.Subject);
          if (subName != null && !string.IsNullOrEmpty(subName))
          {
            properties.Item1.Add(subName);
          }
          // Mail rows are sorted by DOCID descending; the non-mail path sends no sort.
          properties.Item2.Add(new DocListSort { PropertyName = "DOCID", Direction = ListSortDirection.Descending });

          // The DOC_EXTENSION column goes into the extension slot and the Subject column into the
          // subject slot, while webDavName and the file-size name stay null.
          extensionName = docExtensionName;
          return new EMailProperties(ElementFormat.GetMailElementFormatId, properties, itemUriName, webDavName, extensionName, null, subName);
        }
      }
      else 
      {
        var elementFormat = await Provider.ElementFormat_GetByItemUriAsync(itemURI);
        if(elementFormat.IsSuccess && elementFormat.Result != null)
        {
          var format = elementFormat.Result;
          // A null or empty field name is not requested, so the matching builder field normally
          // reads as null, or as 0 for the file size.
          string webDavName = format.GetDocumentFieldCommonName(DocumentField.WebDavName);
          if (webDavName != null && !string.IsNullOrEmpty(webDavName))
          {
            properties.Item1.Add(webDavName);
          }

          string extensionName = format.GetDocumentFieldCommonName(DocumentField.Extension);
          if (extensionName != null && !string.IsNullOrEmpty(extensionName))
          {
            properties.Item1.Add(extensionName);
          }

          string fileSizeName = format.GetDocumentFieldCommonName(DocumentField.FileSize);
          if (fileSizeName != null && !string.IsNullOrEmpty(fileSizeName))
          {
            properties.Item1.Add(fileSizeName);
          }

          return new DocumentProperties(format.Id, properties, itemUriName, webDavName, extensionName, fileSizeName);
        }     
      }

      return null;
    }


    /// <summary>
    /// Uses the synchronous site list. An unknown hierarchy ID gives a null site and therefore
    /// false.
    /// </summary>
    private bool IsMailBoxSite(ItemURI itemURI)
    {
      var site = Provider.GetSiteItemsSync().ByHierarchyId(itemURI.HierarchyID);
      return HierarchySiteType.MailBox == (HierarchySiteType?)site?.SiteType;
    }

    /// <summary>
    /// Collects every subfolder row below folderUri. A null fetched throws before anything else,
    /// and a cache hit returns the stored list without any request and without touching the
    /// counters. Results are cached after the loop, including partial ones after Continue or
    /// cancellation. They are not cached when properties are null or an exception escapes.
    /// </summary>
    public async Task<IReadOnlyList<SimpleFolder>> GetChildElementsPaging(string folderUri,
      FetchedInfo fetched,
      SimpleFolderCache cache,
      CancellationToken cancellationToken = default)
    {
      if(fetched == null) throw new ArgumentNullException(nameof(fetched));
      if(true == cache?.TryGetValue(folderUri, out var cached)) return cached;

      var result = new List<SimpleFolder>();

      var properties = await GetFolderProperties(folderUri);
      if(properties == null) return null;
      // Folder rows are listed through the element list of the resolved format ID, not through the
      // document list.
      var itemListProvider = Provider.ElementList(properties.FormatId, null);
      int pageNum = 0;
      var pageSize = PageSize;
      while(true)
      {
        var pageRequest = new DocListPageRequest
        {
          Uri = folderUri,
          RequestedIndex = pageNum,
          PageSize = pageSize,
          DesiredProperties = properties.DesiredProperties,
          Sort = properties.SortProperties,
        };
        var childs = await itemListProvider.GetPageWithLinksAsync(pageRequest);
        if(childs.IsFailure)
        {
          Backend.InternalLog($" getStructureSize {folderUri} failed to fetch elements below #{(pageNum + 1) * pageSize}: {childs.Exception}");
          if(cancellationToken.IsCancellationRequested) break; // silently stop waiting and break the loop
          switch(Backend.QueryAbortElement(pageNum, pageSize, childs.Exception))
          {
            case QueryAbortResult.Abort:
              throw childs.Exception;
            case QueryAbortResult.Continue:
              goto ExitWhileLoop;
            case QueryAbortResult.Retry:
              continue;
          }
        }
        var folderResults = childs.Result;
        // Unlike the document loop, counters and progress are updated only for non-empty pages.
        if(folderResults?.Any() == true)
        {
          foreach(Dictionary<string, object> folderResult in folderResults)
          {
            if(folderResult != null)
            {
              // Rows are converted one at a time. A row without a WebDav value costs an extra
              // Element_GetAsync call, and any exception it throws leaves the loop uncached.
              result.Add(await properties.ToSimpleFolder(folderResult, Provider));
            }
          }

          fetched.Elements += folderResults.Count;
          Backend.SetProgressStatus(fetched);
          Backend.InternalLog($"StartExportPst fetching elements: {fetched}");
        }
        if(childs.Result.Count < pageSize) break;
        ++pageNum;
      }
    ExitWhileLoop:
      cache?.Add(folderUri, result.AsReadOnly());
      return result;
    }

    /// <summary>
    /// Carries the folder format ID, the requested columns and the column names used by
    /// ToSimpleFolder.
    /// </summary>
    class FolderProperties
    {
      public int           FormatId          { get; }
      public List<string>  DesiredProperties { get; }
      public List<DocListSort> SortProperties    { get; }

      public FolderProperties(int formatId, (List<string> desiredProperties, List<DocListSort> sortProperties) properties, (string itemUriName, string webDavName) names)
      {
        FormatId = formatId;
        DesiredProperties = properties.desiredProperties;
        SortProperties = properties.sortProperties;
        (ItemUriName, WebDavName) = names;
      }

      public string ItemUriName { get; }
      public string WebDavName  { get; }

      /// <summary>
      /// Requires a non-empty ITEMURI value. When the row has no WebDav value, it is fetched from
      /// the element itself, and a failed fetch is rethrown with the provider's exception as inner
      /// exception.
      /// </summary>
      public async Task<SimpleFolder> ToSimpleFolder(Dictionary<string, object> folderResult, IHierarchyProvider provider)
      {
        if(folderResult == null) throw new ArgumentNullException(nameof(folderResult));

        string itemUri = Get<string>(folderResult, ItemUriName);
        if(itemUri == null || string.IsNullOrEmpty(itemUri)) throw new ArgumentNullException(nameof(folderResult), "The folder has no ItemURI");

        string webDavName = Get<string>(folderResult, WebDavName);
        if(webDavName == null || string.IsNullOrEmpty(webDavName))
        {
          //the optional setting isn't ready, query the missing information
          if (provider == null) throw new ArgumentNullException(nameof(provider));
          var elementResult = await provider.Element_GetAsync(itemUri);
          if(elementResult.IsSuccess)
          {
            var element = elementResult.Result;
            if(null == element) throw new Exception($"Element_GetAsync({itemUri} returned no HierarchyElement");
            webDavName = element.WebDavName;
            if(string.IsNullOrEmpty(webDavName) && null == element) throw new Exception($"Element_GetAsync({itemUri} returned an HierarchyElement (#{element?.Id}) with WebDavName={webDavName.FormatValue()}");
          }
          else throw new Exception($"Element_GetAsync({itemUri} failed", elementResult.Exception);
        }
        return new SimpleFolder(itemUri, webDavName, FormatId, folderResult);
      }

      /// <summary>
      /// Unlike the base-class helper, the name is not guarded against null. Both names come from
      /// GetFolderProperties, which returns null instead of a FolderProperties when the WebDav name
      /// is null or empty.
      /// </summary>
      T Get<T>(Dictionary<string, object> folderResult, string name)
      {
        if(!folderResult.TryGetValue(name, out var value)) return default(T);
        return (T)value;
      }
    }

    /// <summary>
    /// Requests ITEMURI plus the format's WebDav element field. Returns null when the format cannot
    /// be loaded or lacks a WebDav field name, which makes GetChildElementsPaging return null.
    /// </summary>
    async Task<FolderProperties> GetFolderProperties(string uri)
    {
      const string itemUriName = "ITEMURI";
      var properties = (new List<string> { itemUriName }, new List<DocListSort>());

      var itemUri = new ItemURI(uri);
      var siteItems = await Provider.GetSiteItems();
      string webDavName;
      ElementFormat format = null;

      // A hierarchy ID with no matching site compares a null SiteType and takes the else branch.
      if(HierarchySiteType.MailBox == siteItems.Find(a => a.HierarchyId == itemUri.HierarchyID)?.SiteType)
      {
        var elementFormat = await Provider.ElementFormat_GetByIdAsync(0);
        if(elementFormat.IsSuccess && elementFormat.Result != null)
        {
          format = elementFormat.Result;
        }
      }
      else
      {
        var elementFormat = await Provider.ElementFormat_GetByIdAsync(0);
        if(elementFormat.IsSuccess && elementFormat.Result != null)
        {
          format = elementFormat.Result;
        }
      }

      if(format != null)
      {
        string webNameDAV = format.GetElementFieldCommonName(ElementField.WebDavName);
        if(webNameDAV == null || string.IsNullOrEmpty(webNameDAV))
        {
          return null;
        }
        webDavName = webNameDAV;
        properties.Item1.Add(webDavName);

        return new FolderProperties(
                        format.Id, 
                        properties, 
                        (itemUriName, webDavName)
                       );
      }
      return null;
    }
  }
}
