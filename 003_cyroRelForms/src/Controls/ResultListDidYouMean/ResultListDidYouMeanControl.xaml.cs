/*
 * Backs a did-you-mean suggestion list with a WPF user control that only loads its XAML, and a
 * view model that turns a search URI into scored suggestions. A gate first drops null input and
 * re-signals completion when the URI repeats the current one. If the word at the caret cannot be
 * searched, the gate clears the list; otherwise it stores a clone of the URI as current. The word
 * is sent to the hierarchy provider, and the reply is kept only if its searchTerm parameter still
 * matches. Results, completion and the loading flag are applied on the UI dispatcher, and a
 * one-slot semaphore keeps runs from overlapping.
 */
using System.Windows;
using System.Windows.Controls;
using log4net;
using System;
using Nornenia.Unify.Common;
using cyroRel.API;
using System.Threading;
using cyroRel.Forms.Controls.SearchResultSAYT;
using System.Linq;
using cyroRel.Resources;
using System.Collections.Generic;
using cyroRel.Forms.ViewModel;
using System.Collections.ObjectModel;

namespace cyroRel.Forms.Controls.ResultListDidYouMean
{
  /// <summary>
  /// Interaction logic for ResultListDidYouMeanControl.xaml
  /// </summary>
  public partial class ResultListDidYouMeanControl : UserControl
  {
    public ResultListDidYouMeanControl()
    {
      InitializeComponent();
    }
  }

  public class ResultListDidYouMeanViewModel : ViewModelBase, IResultCompleted
  {
    static readonly ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

    #region Private Fields

    private ObservableCollection<ResultSAYTVisual> _didYouMeanResults;
    private SearchURI _currentSearchUri = null;
    /// <summary>
    /// Allows one search at a time; each run waits here before reading or replacing
    /// _currentSearchUri, and the finally block releases it.
    /// </summary>
    SemaphoreSlim semaphore = new SemaphoreSlim(1);
    private bool _isLoading;
    private string _wordToReplace;


    #endregion

    public event EventHandler ResultCompleted;

    public bool IsLoading
    {
      get { return _isLoading; }
      set { SetProperty(ref _isLoading, value); }
    }

    public string WordToReplace
    {
      get { return _wordToReplace; }
      set { SetProperty(ref _wordToReplace, value); }
    }

    public ObservableCollection<ResultSAYTVisual> DidYouMeanResults
    {
      get { return _didYouMeanResults; }
      set { SetProperty(ref _didYouMeanResults, value); }
    }
    public ResultListDidYouMeanViewModel()
    {
      _didYouMeanResults = new ObservableCollection<ResultSAYTVisual>();
    }

    async void SearchSAYTOccured(SearchURI searchUri)
    {
      _log.MyInfo(
            () => searchUri);

      try
      {
        await semaphore.WaitAsync();
        if (shouldProcessSearchUri(searchUri))
        {
          IsLoading = true;
          WordToReplace = _currentSearchUri.WordAtCaret;


          _log.MyInfo("calling Search_DoFulltextDidYouMeanSearch");

          // Only the word at the caret is sent, so the reply is matched back by its searchTerm
          // parameter below.
          HierarchyProviderResult<List<SearchSuggestion>> result = await _hierarchyProvider.Search_DoFulltextDidYouMeanSearchAsync(_currentSearchUri.WordAtCaret);

          if (result.OperationResult == HierarchyProviderOperationResult.Failure)
          {
            // On failure the previous suggestions stay in place; only completion is signalled and
            // the loading flag cleared.
            _log.Exception(result.Exception, "Did you mean search threw an Exception");
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {
              RaiseResultCompleted();
              IsLoading = false;
            }));
          }
          else
          {
            // A newer search may have replaced _currentSearchUri during the await, so a missing or
            // different searchTerm marks the reply as stale and leaves the list unchanged.
            string resultSearchUri = result.Parameters.FirstOrDefault(p => p.Name == "searchTerm")?.Value as string;
            //must be null or not equal
            if (_currentSearchUri == null || resultSearchUri == null || !_currentSearchUri.WordAtCaret.Equals(resultSearchUri))
            {
              _log.MyDebug("result is not for current searchuri, doing nothing");
              Helper.CurrentDispatcher.Invoke(new Action(() =>
              {
                RaiseResultCompleted();
                IsLoading = false;
              }));
              return;
            }
            ObservableCollection<ResultSAYTVisual> tempResults = new ObservableCollection<ResultSAYTVisual>();

            // Sum of all suggestion scores, copied to every item as TotalScore; e.g. scores 2, 3
            // and 5 give TotalScore 10 on each of the three items, while an empty result gives 0
            // and an empty list.
            double count = result.Result.Sum(i => i.Score);

            foreach (SearchSuggestion suggestion in result.Result)
            {
              ResultSAYTVisual visual = new ResultSAYTVisual
              {
                Text = suggestion.Text,
                Count = suggestion.Count,
                Score = suggestion.Score,
                TotalScore = count
              };
              tempResults.Add(visual);
            }

            //The observable collection must be created in the UI-Thread!
            Helper.CurrentDispatcher.Invoke(new Action(() =>
            {
              // The new collection replaces the old one rather than being merged, and completion
              // is raised before IsLoading is cleared.
              DidYouMeanResults = tempResults;

              RaiseResultCompleted();
              IsLoading = false;
            }));
          }
        }

      }
      finally
      {
        semaphore.Release();
      }
    }

    /// <summary>
    /// Returns true only for a non-null URI that differs from the current one and whose word at the
    /// caret can be searched, and then stores a clone as _currentSearchUri, so it has to run while
    /// the semaphore is held.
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
        // A repeat of the current URI starts no new search but still tells listeners the result is
        // ready.
        RaiseResultCompleted();
        return false;
      }

      if (!SearchURI.CanExecute_Sayt_WordAtCaret(searchUri))
      {
        // Forgetting the current URI means a later request with the same URI is searched again
        // instead of being treated as a repeat.
        _currentSearchUri = null;
        DidYouMeanResults = new ObservableCollection<ResultSAYTVisual>();
        return false;
      }

      _currentSearchUri = searchUri.Clone(_hierarchyProvider.ServerSettings.ServerSettings);
      return true;
    }

    /// <summary>
    /// Called through the UI dispatcher after a search, but directly, without the dispatcher, when
    /// a repeated URI is detected.
    /// </summary>
    private void RaiseResultCompleted()
    {
      //call the resultcompleted events, needed to alert the host that we have a new result
      if (ResultCompleted != null)
        ResultCompleted(this, new EventArgs());
    }
  }
}
