/*
 * Feeds a search-as-you-type list through a view model that takes a search URI, fetches full-text
 * suggestions for it and exposes them with a heading and a loading flag. The same gate as in the
 * did-you-mean list decides whether a URI is processed and stores a clone of it as current, and a
 * one-slot semaphore serialises runs. The clone goes to the hierarchy provider with an empty
 * parameter list. A reply is applied only if the searchUri parameter it returns equals the current
 * URI. Counts are totalled across suggestions, and the list, heading, completion event and loading
 * flag are updated on the UI dispatcher.
 */
using cyroRel.API;
using cyroRel.Forms.ViewModel;
using Nornenia.Unify.Common;
using cyroRel.Forms.Controls.SearchResultSAYT;
using log4net;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using cyroRel.Resources;

namespace cyroRel.Forms.Controls.ResultListSAYT
{
  public class ResultListSAYTViewModel : ViewModelBase, IResultCompleted
  {
    private static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    /// <summary>
    /// Null until a searchable URI arrives and reset to null when one cannot be searched; it holds
    /// a clone, not the caller's object.
    /// </summary>
    private SearchURI _currentSearchUri = null;
    SemaphoreSlim semaphore = new SemaphoreSlim(1);

    private bool _isLoading;
    private string _heading;
    private string _wordToReplace;
    private ObservableCollection<ResultSAYTVisual> _SAYTResults;

    public event EventHandler ResultCompleted;

    public bool IsLoading
    {
      get { return _isLoading; }
      set { SetProperty(ref _isLoading, value); }
    }

    public string Heading
    {
      get { return _heading; }
      set { SetProperty(ref _heading, value); }
    }

    public string WordToReplace
    {
      get { return _wordToReplace; }
      set { SetProperty(ref _wordToReplace, value); }
    }

    public ObservableCollection<ResultSAYTVisual> SAYTResults
    {
      get { return _SAYTResults; }
      set { SetProperty(ref _SAYTResults, value); }
    }

    public ResultListSAYTViewModel()
    {
      _SAYTResults = new ObservableCollection<ResultSAYTVisual>();
      // The heading stays empty until the first accepted result sets it.
      Heading = string.Empty;
    }

    async void SearchSAYTOccured(SearchURI searchUri)
    {
      _log.MyInfo(
        () => searchUri);

      try
      {
        // Every path after this, including the early return for stale replies, passes through the
        // finally that releases the slot.
        await semaphore.WaitAsync();

        if (shouldProcessSearchUri(searchUri))
        {
          _log.MyDebug("processing searchURI");

          IsLoading = true;
          WordToReplace = _currentSearchUri.WordAtCaret;
          searchUri.UseWildCard = false;

          _log.MyInfo(
            () => _currentSearchUri,
            () => _currentSearchUri.WordAtCaret,
            "calling _getFTSAYTcache.Get");

          HierarchyProviderResult<System.Collections.Generic.List<SearchSuggestion>> result;
          // Sends the stored clone and an empty list of extra search parameters; the reply is
          // matched back through its searchUri parameter.
          result = await _hierarchyProvider.Search_DoFulltextSearchAsYouTypeAsync(_currentSearchUri, new System.Collections.Generic.List<SearchParameter>());

          if (result.OperationResult == HierarchyProviderOperationResult.Failure)
          {
            _log.Exception(result.Exception, "Search as you type search threw an Exception");
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {
              RaiseResultCompleted();
              IsLoading = false;
            }));
          }
          else
          {
            // If another URI became current during the await, the reply is stale: the list and
            // heading stay unchanged and only completion is signalled.
            SearchURI resultSearchUri = result.Parameters.FirstOrDefault(p => p.Name == "searchUri")?.Value as SearchURI;
            //must be null or not equal
            if (_currentSearchUri == null || resultSearchUri == null || !_currentSearchUri.Equals(resultSearchUri, true))
            {
              _log.MyDebug("result is not for current searchuri, doing nothing");
              Helper.CurrentDispatcher.Invoke(new Action(() =>
              {
                RaiseResultCompleted();
                IsLoading = false;
              }));
              return;
            }

            // Sum of Count over all suggestions; e.g. counts 4 and 6 give TotalCount 10 on both
            // items, and an empty result leaves an empty list.
            int totalCount = 0;

            ObservableCollection<ResultSAYTVisual> tempResults = new ObservableCollection<ResultSAYTVisual>();

            foreach (SearchSuggestion suggestion in result.Result)
            {
              totalCount += suggestion.Count;

              ResultSAYTVisual visual = new ResultSAYTVisual
              {
                Text = suggestion.Text,
                Count = suggestion.Count,
                Score = suggestion.Score,
              };

              tempResults.Add(visual);
            }

            // Applied after the loop because the total is known only once every suggestion has
            // been counted.
            tempResults.ToList().ForEach(x => x.TotalCount = totalCount);

            //The observable collection must be created in the UI-Thread!
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {
              SAYTResults = tempResults;
              // The heading is formatted from WordToReplace, which was set from the same current
              // URI, so it names the word this list belongs to.
              Heading = string.Format(Localization.SearchResultListSAYT_ForWordAtCaret, WordToReplace);

              RaiseResultCompleted();
              IsLoading = false;
            }));
          }
        }
        else
        {
          _log.MyDebug("not processing searchURI");
        }
      }
      finally
      {
        semaphore.Release();
      }
    }

    /// <summary>
    /// Same gate as in the did-you-mean list: null gives false, and a repeat of the current URI
    /// re-raises completion and gives false. An unsearchable word clears the current URI and the
    /// list, and any other URI is cloned into _currentSearchUri with true returned.
    /// </summary>
    private bool shouldProcessSearchUri(SearchURI searchUri)
    {
      //return false is searchuri is null
      if (searchUri == null)
      {
        return false;
      }

      //raise the resultcompleted event if there are the searchuri are equals
      if (_currentSearchUri != null && _currentSearchUri.Equals(searchUri, false))
      {
        _log.MyDebug("raising resultcompleted");
        RaiseResultCompleted();
        return false;
      }

      _log.MyDebug(
        () => _currentSearchUri,
        () => searchUri,
        "searchuri unequal or null");

      if (!SearchURI.CanExecute_Sayt_WordAtCaret(searchUri))
      {
        _currentSearchUri = null;
        // Replacing the collection empties the list that was shown for the previous word.
        SAYTResults = new ObservableCollection<ResultSAYTVisual>();
        return false;
      }

      _currentSearchUri = searchUri.Clone(_hierarchyProvider.ServerSettings.ServerSettings);
      return true;
    }

    /// <summary>
    /// Raised for every processed search, whether it succeeded, failed or was stale, and for
    /// repeats of the current URI; it is not raised for null or unsearchable URIs.
    /// </summary>
    private void RaiseResultCompleted()
    {
      //call the resultcompleted events, needed to alert the host that we have a new result
      if (ResultCompleted != null)
        ResultCompleted(this, new EventArgs());
    }
  }
}
