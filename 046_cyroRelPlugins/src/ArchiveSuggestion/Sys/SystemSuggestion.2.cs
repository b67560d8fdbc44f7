/*
 * Offers the user's favorite and recent folders as archive targets, ignoring the source properties
 * entirely. Favorites are fetched first and each one needs its own breadcrumb lookup; they all get
 * a fixed score of 50. Recents come second, skip any breadcrumb already in the list (favorites
 * included) and get increasing scores. Initialize must set the provider before GetTargets is
 * called.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.Common;

using log4net;

using cyroRel.API;
using cyroRel.API.Plugins;

using Nornenia.Unify.Common;

namespace cyroRel.Plugins.ArchiveSuggestion.Sys
  {
  [Export(typeof(IArchiveSuggestion))]
  [ExportMetadata("Name", "SystemSuggestion")]
  [ExportMetadata("Description", "Suggest all System Folders (favorites, recents).")]
  public partial class SystemSuggestion : IArchiveSuggestion
    {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private IHierarchyProvider _provider;


    public double ScoreWeight => 1;

    public void Initialize(IHierarchyProvider provider, IUIStateService UIStateService)
      {
      _provider = provider;
      }

    /// <summary>
    /// The source properties are accepted but never read, so the same list comes back for any
    /// source.
    /// </summary>
    public Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> unusedSourceProperties, CancellationToken cancellationToken) => getTargets(cancellationToken);

    private async Task<ArchiveSuggestionTarget[]> getTargets(CancellationToken cancellationToken)
      {
      var result = new List<ArchiveSuggestionTarget>();
      try
        {
        var element_linkResult = await _provider.ElementLink_GetFolderFavoritesWithLinksAsync();
        if (element_linkResult.IsSuccess)
          {
          // isValidTarget filters both favorites and recents by item URI.
          var folders = element_linkResult.Result.Where(a => isValidTarget(a.ItemUri));
          foreach(var folder in folders)
            {
            var breadCrumbResult = await _provider.BreadCrumb_GetAsync(folder.ItemUri);
            if (breadCrumbResult.IsSuccess)
              {
              var breadcrumb = buildOrDefault(breadCrumbResult.Result, folder.ItemUri);
              result.Add(new ArchiveSuggestionTarget { CategoryName = Localization.Archive_Favorites
                                                     , TargetType = ArchiveSuggestionTargetType.Folder
                                                     , RelativeScore = 50
                                                     , Breadcrumb = breadcrumb
                                                     , ItemUri = folder.ItemUri, });
              }
            else if (breadCrumbResult.IsError)
              {
              // A breadcrumb error that classifies as "NoAccess" only drops that favorite. Any
              // other error is rethrown to the outer catch, which ends the run with the favorites
              // gathered so far and no recents.
              if(await _provider.VerifyCheckOutError(breadCrumbResult, null, string.Empty, null, () => "NoAccess") == "NoAccess")
                {
                log.Error(breadCrumbResult.Exception.Message);
                continue;
                }
              else
                {
                throw breadCrumbResult.Exception;
                }
              }
            }
          }

        cancellationToken.ThrowIfCancellationRequested();

        var linkResults = (await _provider.ElementLink_GetRecentFoldersWithLinksAsync()).Result;
        // The list is reversed so its last entry is handled first and gets the lowest score. For
        // example, recents [A, B, C] come out as C=0, B=1, A=2.
        linkResults.Reverse();
        int N = 0;
        foreach(var link in linkResults.Where(a => isValidTarget(a.ItemUri)))
          {
          // N only advances for added folders, so skipped duplicates leave no gaps. After about 50
          // recents, later ones outscore favorites.
          if(result.Find(t => string.Compare(t.Breadcrumb, link.Breadcrumb, StringComparison.Ordinal) == 0) == null)
            {
            result.Add(new ArchiveSuggestionTarget
                       {
                       CategoryName = Localization.Archive_Recent,
                       TargetType = ArchiveSuggestionTargetType.Folder,
                       RelativeScore = N++,
                       Breadcrumb = buildOrDefault(link.Breadcrumb, link.ItemUri),
                       ItemUri = link.ItemUri,
                       });
            }
          }
        }
      catch(OperationCanceledException)
        {
        throw;
        }
      catch(Exception ex)
        {
        log.Error("While trying to get recent links", ex);
        }

      return result.ToArray();
      }
    /// <summary>
    /// If the breadcrumb cannot be built with the item URI, the error is logged and the breadcrumb
    /// is built from the text alone.
    /// </summary>
    private BreadcrumbData buildOrDefault(string text, string itemUri)
      {
      try
        {
        return BreadcrumbData.New(text, itemUri);
        }
      catch(Exception ex)
        {
        log.Error($@"Error rendering breadcrumb(path={text}, itemURI={itemUri})", ex);
        return BreadcrumbData.New(text, (string) null);
        }
      }

    public Dictionary<string, object> GetClassificationValues(ArchiveSuggestionTarget selectedTarget, ElementFormatInfo elementFormat) => null;
    }
  }
