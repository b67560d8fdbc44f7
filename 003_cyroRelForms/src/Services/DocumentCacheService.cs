/*
 * Holds one application-wide DocPreviewViewModelCache. It is created when the type initializes and
 * subscribes at that time to the hierarchy-selection change event. Each time that event fires, the
 * cache is emptied, so previews from the previous selection are released. Initialize must run
 * before DocPreviewCache returns a cache; until then it returns null.
 */
using cyroRel.API;
using Prism.Events;
using System;

namespace cyroRel.Forms.Services
{
  /// <summary>
  /// Singleton instance to store some properties troughout the application instance
  /// </summary>
  internal sealed class DocumentCacheService
  {
    #region private section

    private DocumentCacheService()
    {
      EventAggregatorService.Instance.EventAggregator.GetEvent<SelectedHierarchyElementStringItemUriChangedEvent>().Subscribe(o => DisposeCache());
    }

    void DisposeCache()
    {
      if(_docPreviewCache != null)
        _docPreviewCache.Dispose();
    }

    #endregion private section

    #region public section

    internal static DocumentCacheService Instance { get { return _instance; } }

    public void Initialize()
    {
      // The cache starts empty; its dictionary exists only after Refresh receives documents.
      _docPreviewCache = new DocPreviewViewModelCache(null);
    }

    public DocPreviewViewModelCache DocPreviewCache { get { return _docPreviewCache; } }

    #endregion public section
    #region variables

    DocPreviewViewModelCache _docPreviewCache;
    private static readonly DocumentCacheService _instance = new DocumentCacheService();

    #endregion variables
  }
}
