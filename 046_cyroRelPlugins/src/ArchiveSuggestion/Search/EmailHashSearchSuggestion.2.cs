/*
 * Suggests archive folders where messages from the same mail conversation were already saved, by
 * running a search on the conversation index taken from the source properties. GetTargets reads
 * that value, gets hits through runHashSearch and the SearchHelper built in Initialize, and
 * reduces each hit to its folder. It counts hits per folder and rescales the counts so the busiest
 * folder scores 100. Initialize must run before GetTargets, since the search helper and UI state
 * are only set there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

using cyroRel.API;
using cyroRel.API.Plugins;
using cyroRel.Common;

using log4net;

using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using Nornenia.Unify.CommonStrings;

namespace cyroRel.Plugins.ArchiveSuggestion.Search
  {
  [Export(typeof(IArchiveSuggestion))]
  [ExportMetadata("Name", "EmailHashSearchSuggestion")]
  [ExportMetadata("Description", "Runs a Fulltext search on the email hash (Conversion) and returns folder suggestions where the same thread has already been saved.")]
  [ExportMetadata("DefaultScoreWeight", "1")]
  public class EmailHashSearchSuggestion : IArchiveSuggestion
    {
    private static readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

    private IHierarchyProvider _provider;
    private ISearchHelper      _searchHelper;
    private IUIStateService    _UIStateInstance;


    public double ScoreWeight => 1;

    public void Initialize(IHierarchyProvider provider, IUIStateService UIStateInstance)
      {
      _provider = provider;
      // The lambda reads _provider when the helper calls it, not when the helper is built, so the
      // helper sees whatever provider the field holds at that moment.
      _searchHelper = new SearchHelper(() => _provider);
      _UIStateInstance = UIStateInstance;
      }

    public async Task<ArchiveSuggestionTarget[]> GetTargets(Dictionary<string, object> sourceProperties, CancellationToken cancellationToken)
      {
      if(sourceProperties          == null                                                                     ) return null;
      if(! sourceProperties.TryGetValue(CommonSourceProperties._Mail.ConversationIndex, out object hash_unboxed)) return null;

      var targets = new List<ArchiveSuggestionTarget>();
      try
        {
        // A value that is not a string throws here; the outer catch logs it and an empty array is
        // returned rather than null.
        var hash = (string) hash_unboxed;
        if(string.IsNullOrEmpty(hash))
          return null;

        var searchResult = await runHashSearch(hash);
        if(searchResult != null && searchResult.Count > 0)
          {
          foreach(var result in searchResult)
            {
            // Checked once per hit, so cancellation can stop a long result list part-way; the
            // exception escapes through the rethrow below.
            cancellationToken.ThrowIfCancellationRequested();

            var breadcrumb = result.Breadcrumb;
            var itemUri2   = result.ItemUri;
            var theItmUrl  = default(ItemURI);
            try
              {
              // A hit whose URI cannot be parsed is logged and skipped, and the other hits are
              // still processed.
              theItmUrl = new ItemURI(itemUri2);
              }
            catch(Exception e)
              {
              log.Exception(e);
              continue;
              }

            // When the URI points at an item inside a folder, the last breadcrumb segment is cut
            // off. For example, "Root/Projects/Mail" becomes "Root/Projects", so hits in the same
            // folder share one key.
            if(theItmUrl.HasEid)
              breadcrumb = breadcrumb.Substring(0, breadcrumb.LastIndexOf('/'));

            itemUri2 = theItmUrl.ShortItemUrl;

            // Folders are matched by exact, case-sensitive breadcrumb text. A match adds one to
            // the hit count instead of adding a second target.
            var target = targets.Find(t => string.Compare(t.Breadcrumb, breadcrumb, StringComparison.Ordinal) == 0);
            if (target == null)
              {
              targets.Add(new ArchiveSuggestionTarget
                          {
                          CategoryName = Localization.Archive_Conversation,
                          TargetType = default(ArchiveSuggestionTargetType),
                          RelativeScore = 1,
                          ItemUri = itemUri2,
                          Breadcrumb = BreadcrumbData.New(breadcrumb, itemUri2),
                          Reason = Localization.Archive_EmailHashSearchSuggestion,
                          });
              }
            else
              {
              target.RelativeScore++;
              }
            }
          // Scores are rescaled against the largest count. With counts 3 and 1, the results are
          // 3/3·100 = 100 and 1/3·100 = 33.33, which rounds to 33.
          int max = targets.Max(t => t.RelativeScore);
          foreach(var target in targets)
            target.RelativeScore = (int)Math.Round((decimal)(((float) target.RelativeScore) / ((float) max)) * 100);
          }
        }
      catch (OperationCanceledException)
        {
        throw;
        }
      catch(Exception ex)
        {
        // Any other failure is logged, and whatever targets were built up to that point are still
        // returned.
        log.Error("While trying to use algorithm", ex);
        }

      return targets.ToArray();
      }


    protected async Task<List<SearchResultItem>> runHashSearch(string hash)
      {
      if(string.IsNullOrEmpty(hash))
        return null;

      using(new PerfLogScope(null, "RunHashSearch() waiting...", "runHashSearch"))
        {
        return await _searchHelper.RunHashSearch(hash, _UIStateInstance);
        }
      }
    }
  }
