/*
 * Feeds pages of a document list to an Infragistics virtual data source from a background worker.
 * The constructor copies its settings and at once starts the base work loop on a long-running
 * task. The MakeTaskForRequest override turns the grid's filter and sort descriptions into
 * DocListFilter and DocListSort lists, built once. It then asks the IDocListDataProvider either
 * for the total count (index -1) or for one page. The ProcessCompletedTask override reads each
 * finished task, retries failed ones, settles the row count and schema, and passes the page to the
 * PageLoaded callback, with shared state read and written under SyncLock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Infragistics.Controls.DataSource;
using cyroRel.API.Plugins;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;

namespace cyroRel.Forms.Controls.DocList
{
  internal class VDSourceDataProviderWorker : AsyncVirtualDataSourceProviderWorker
  {
    /// <summary>
    /// Request index that asks for the row count instead of a page; MakeTaskForRequest and
    /// ProcessCompletedTask both test for it, so both must agree on it.
    /// </summary>
    internal const int SchemaRequestIndex = -1;
    /// <summary>
    /// Marks that a completed task gave no count, so ProcessCompletedTask must ask the provider for
    /// it.
    /// </summary>
    private const int _actualCount = -1;
    private static readonly ILogger _log = Log.ForContext<VDSourceDataProviderWorker>();

    public VDSourceDataProviderWorker(VDSourceDataProviderWorkerSettings settings) 
              : base(settings)
    {
      // All properties are assigned before the work task starts, because that task may read them
      // on another thread at once.
      _log.Debug("VDSourceDataProviderWorker constructor: settings.Uri={Uri}", settings.Uri);
      Provider = settings.Provider;
      Uri = settings.Uri;
      this.SortDescriptions = settings.SortDescriptions;
      this.FilterExpressions = settings.FilterExpressions;
      // The requested properties are copied into a new list; a null request stays null.
      this.DesiredProperties = settings.PropertiesRequested != null ? settings.PropertiesRequested.ToList() : null;

      _log.Debug("VDSourceDataProviderWorker: start DoWork");
      // Work starts from inside the constructor, so the object is working as soon as it is
      // created.
      Task.Factory.StartNew(DoWorkTask, TaskCreationOptions.LongRunning);
    }

    private IDocListDataProvider Provider { get; }
    private string Uri { get; }
    protected SortDescriptionCollection SortDescriptions { get; }
    protected FilterExpressionCollection FilterExpressions { get; }
    protected List<string> DesiredProperties { get; }

    protected override void Initialize()
      => base.Initialize();

    /// <summary>
    /// Runs the base work loop; any exception is logged and not rethrown, so the background task
    /// simply ends.
    /// </summary>
    private void DoWorkTask()
    {
      try
      {
        _log.Debug("VDSourceDataProviderWorker: DoWork running");
        base.DoWork();
        _log.Debug("VDSourceDataProviderWorker: DoWork finished");
      }
      catch (System.Exception ex)
      {
        _log.Error(ex, "VDSourceDataProviderWorker: DoWork failed!");
      }
    }

    /// <summary>
    /// The task type depends on the index: the schema index holds a Task&lt;int&gt; count and any
    /// other index holds a page of rows. The casts below depend on MakeTaskForRequest creating
    /// tasks in the same way.
    /// </summary>
    protected override void ProcessCompletedTask(AsyncDataSourcePageTaskHolder completedTask, int currentDelay, 
                                                 int pageIndex, AsyncVirtualDataSourceProviderTaskDataHolder taskDataHolder)
    {
      _log.Debug("ProcessCompletedTask: pageIndex={PageIndex}", pageIndex);
      IEnumerable<IDictionary<string, object>> pageValues = null;
      var actualCount = _actualCount;
      try
      {
        if (pageIndex == SchemaRequestIndex)
          actualCount = ((Task<int>)completedTask.Task).Result;
        else
          pageValues = ((Task<List<Dictionary<string, object>>>)completedTask.Task).Result;
      }
      catch (AggregateException ae)
      {
        // Both outcomes below retry the index; the check only decides whether the retry is logged,
        // which happens when some inner exception is not a cancellation.
        var allTasksCancelled = true;
        foreach (var e in ae.Flatten().InnerExceptions)
        {
          if (!( e is TaskCanceledException))
            allTasksCancelled = false;
        }

        if (allTasksCancelled == false)
        {
          _log.Debug("RetryIndex: pageIndex={PageIndex}", pageIndex);
          RetryIndex(pageIndex, currentDelay);
          return;
        }

        RetryIndex(pageIndex, currentDelay);
        return;
      }
      catch (TaskCanceledException)
      {
        RetryIndex(pageIndex, currentDelay);
        return;
      }
      catch (System.Exception e)
      {
        // Other errors are logged and processing goes on with no count and no rows, so an empty
        // page is delivered.
        _log.Error(e, $"Error calling {nameof(RetryIndex)}()");
      }
      
      IDataSourceSchema actualSchema;

      lock (SyncLock)
      {
        // A count request sets ActualCount directly; for a page request the provider is asked for
        // the count synchronously while SyncLock is held.
        if (actualCount >= 0)
          ActualCount = actualCount;
        else
        {
          try
          {
            var ac = AsyncHelpers.RunSync(() => Provider.GetDocListCount(Uri, Filter, true));
            // If the provider reports fewer rows than this page holds, the count is raised
            // instead. For example, with ac 10, a 50-row page at index 2 and ActualPageSize 50,
            // ActualCount becomes 50 + 3 * 50 = 200. A null pageValues makes the comparison false,
            // so ac is used.
            if (ac < pageValues?.Count())
              ActualCount = pageValues.Count() + (pageIndex + 1) * ActualPageSize;
            else
              ActualCount = ac;
          }
          catch
          {
            throw;
          }
        }

        actualSchema = ActualSchema;
      }

      // The schema is fetched outside SyncLock, so the blocking provider call does not hold the
      // lock; the result is stored under the lock below.
      if (actualSchema == null)
      {
        actualSchema = ResolveSchema();
      }

      DataSourcePageLoadedCallback pageLoaded;
      IDataSourceExecutionContext executionContext;
      // The callback and execution context are copied under the lock and used afterwards without
      // it.
      lock (SyncLock)
      {
        ActualSchema = actualSchema;
        executionContext = ExecutionContext;
        pageLoaded = PageLoaded;
      }
      DataSourcePage page;

      if (pageValues != null)
      {
        page = new DataSourcePage(pageValues, actualSchema, pageIndex);
        lock (SyncLock)
        {
          // Only the first non-empty page that is not the last sets ActualPageSize, since a last
          // page may be short. After that the flag keeps the size fixed.
          if (!IsLastPage(pageIndex) && page.Count() > 0 && !PopulatedActualPageSize)
          {
            PopulatedActualPageSize = true;
            ActualPageSize = page.Count();
          }
        }
      }
      else
      {
        // A count request or a failed read still yields a page with no rows, so the callback still
        // gets the count and schema.
        page = new DataSourcePage(null, actualSchema, pageIndex);
      }

      if (PageLoaded != null)
      {
        if (ExecutionContext != null)
        {
          // When the context or the callback taken under the lock is already gone, the worker
          // shuts down instead of delivering.
          if (executionContext == null || pageLoaded == null)
          {
            Shutdown();
            return;
          }
          executionContext.Execute(() => pageLoaded(page, ActualCount, ActualPageSize)); // Re-throwing a task canceled exception on the dispatcher context can cause issues, so let's execute it over there. 
          return;
        }

        if (pageLoaded == null)
        {
          Shutdown();
          return;
        }
        pageLoaded(page, ActualCount, ActualPageSize);
      }
    }

    /// <summary>
    /// Builds the schema synchronously from the provider for the desired properties; provider
    /// failures propagate to the caller.
    /// </summary>
    private IDataSourceSchema ResolveSchema()
    {
      try
      {
        var docListSchema = AsyncHelpers.RunSync(() => Provider.GetDocListSchema(Uri, DesiredProperties));
        return new DataSourceSchema(docListSchema);
      }
      catch
      {
        throw;
      }
    }

    /// <summary>
    /// Built on the first request that has filter expressions, then reused by later requests,
    /// including the count request.
    /// </summary>
    internal List<DocListFilter> Filter { get; private set; }
    internal List<DocListSort> Sort { get; private set; }

    protected override void MakeTaskForRequest(AsyncDataSourcePageRequest request, int retryDelay)
    {
      _log.Debug("MakeTaskForRequest: request.Index={Index}, request.IsDone={IsDone}", request.Index, request.IsDone);

      // The page size is read under the lock because ProcessCompletedTask may change it once the
      // first full page arrives.
      int actualPageSize = 0;
      lock (SyncLock)
      {
        actualPageSize = this.ActualPageSize;
      }

      lock (SyncLock)
      {
        // Because of the null checks, filters and sorts are translated only once for this worker's
        // lifetime.
        if (FilterExpressions != null && FilterExpressions.Count > 0 && Filter == null)
        {
          Filter = new List<DocListFilter>();
          foreach (var f in FilterExpressions)
          {
            CheckFilter(f as FilterExpression, Filter);
          }
        }
        if (SortDescriptions != null && SortDescriptions.Count > 0 && Sort == null)
        {
          Sort = new List<DocListSort>();
          foreach (var s in SortDescriptions)
          {
            Sort.Add(new DocListSort { PropertyName = s.PropertyName, Direction = s.Direction });
          }
        }
      }

      Task task;

      // The count request and page requests both carry the same Filter, so the total matches the
      // filtered pages.
      if (request.Index == SchemaRequestIndex)
        task = Provider.GetDocListCount(Uri, Filter);
      else
      {
        var pageRequest = new DocListPageRequest()
        {
          Uri = Uri,
          RequestedIndex = request.Index,
          PageSize = actualPageSize,
          DesiredProperties = DesiredProperties,
          Sort = Sort,
          Filter = Filter
        };
        task = Provider.GetDocListPageWithLinks(pageRequest);
      }

      // Attaching the task and adding the request to Tasks are the final steps; the request is
      // added to Tasks under the lock only after its task is set.
      request.TaskHolder = new AsyncDataSourcePageTaskHolder();
      request.TaskHolder.Task = task;

      lock (SyncLock)
      {
        Tasks.Add(request);
      }
    }

    /// <summary>
    /// Sends each expression to the overload for its kind; other kinds, and null (for example a
    /// failed cast of Left or Right), are ignored.
    /// </summary>
    private void CheckFilter(FilterExpression filterE, List<DocListFilter> filter)
    {
      if (filterE is OperationFilterExpression oFilterE)
      {
        CheckFilter(oFilterE, filter);
      }
      else if (filterE is FunctionFilterExpression fFilterE)
      {
        CheckFilter(fFilterE, filter);
      }
    }

    /// <summary>
    /// Comparisons with a value map one-to-one onto DocListFilter operators, and every filter added
    /// to the flat list is applied together with the others.
    /// </summary>
    private void CheckFilter(OperationFilterExpression oFilterE, List<DocListFilter> filter)
    {
      if (oFilterE.HasOperator && oFilterE.HasValue)
      {
        if (oFilterE.Operator == FilterExpressionOperatorType.Equals)
        {
          filter.Add(new DocListFilter
          {
            Operator = DocListFilterOperator.Equal,
            PropertyName = oFilterE.PropertyName,
            Value = oFilterE.Value
          });
        }
        else if (oFilterE.Operator == FilterExpressionOperatorType.DoesNotEqual)
        {
          // A not-equal whose left side is a function, such as a negated contains, becomes that
          // function filter with Not set.
          if (oFilterE.Left is FunctionFilterExpression fOFilterE)
          {
            CheckFilter(fOFilterE, filter, true);
          }
          else
          {
            filter.Add(new DocListFilter
            {
              Operator = DocListFilterOperator.Equal,
              Not = true,
              PropertyName = oFilterE.PropertyName,
              Value = oFilterE.Value
            });
          }
        }
        else if (oFilterE.Operator == FilterExpressionOperatorType.Greater)
        {
          filter.Add(new DocListFilter
          {
            Operator = DocListFilterOperator.Greater,
            PropertyName = oFilterE.PropertyName,
            Value = oFilterE.Value
          });
        }
        else if (oFilterE.Operator == FilterExpressionOperatorType.GreaterEqual)
        {
          filter.Add(new DocListFilter
          {
            Operator = DocListFilterOperator.GreaterOrEqual,
            PropertyName = oFilterE.PropertyName,
            Value = oFilterE.Value
          });
        }
        else if (oFilterE.Operator == FilterExpressionOperatorType.Less)
        {
          filter.Add(new DocListFilter
          {
            Operator = DocListFilterOperator.Less,
            PropertyName = oFilterE.PropertyName,
            Value = oFilterE.Value
          });
        }
        else if (oFilterE.Operator == FilterExpressionOperatorType.LessEqual)
        {
          filter.Add(new DocListFilter
          {
            Operator = DocListFilterOperator.LessOrEqual,
            PropertyName = oFilterE.PropertyName,
            Value = oFilterE.Value
          });
        }
        else if (oFilterE.Operator == FilterExpressionOperatorType.And)
        {
          // An And with operands is flattened by translating each side into the same list.
          CheckFilter(oFilterE.Left as FilterExpression, filter);
          CheckFilter(oFilterE.Right as FilterExpression, filter);
        }
      }
      else if (oFilterE.HasOperator && oFilterE.IsOperation)
      {
        // Operations without a value first try the date pattern; if it does not match, their sides
        // are walked unless the operator is Or, so Or branches are dropped entirely.
        if (!CheckSpecialCase(oFilterE, filter) && oFilterE.Operator != FilterExpressionOperatorType.Or)
        {
          CheckFilter(oFilterE.Left as FilterExpression, filter);
          CheckFilter(oFilterE.Right as FilterExpression, filter);
        }
      }
    }

    /// <summary>
    /// Recognises a date test built as a month comparison on the left and a day and year comparison
    /// pair on the right, all on one property. It turns the test into a range covering that whole
    /// day. Only oFilterE.Left is examined; a match consumes the whole expression.
    /// </summary>
    private bool CheckSpecialCase(OperationFilterExpression oFilterE, List<DocListFilter> filter)
    {
      if (oFilterE.Left is OperationFilterExpression leftOFilterE)
      {
        if (leftOFilterE.Left is OperationFilterExpression leftLeftOFilterE &&
            leftOFilterE.Right is OperationFilterExpression leftRightOFilterE)
        {
          if (leftLeftOFilterE.Left is FunctionFilterExpression leftLeftLeftFFilterE &&
              leftLeftLeftFFilterE.FunctionType == FilterExpressionFunctionType.StringMonth)
          {
            var _month = leftLeftOFilterE.Value?.ToString() ?? "";
            var functionProp = (leftLeftLeftFFilterE.FunctionArguments[0]) as PropertyReferenceFilterExpression;

            var visitor = new ODataDataSourceFilterExpressionVisitor();
            visitor.VisitPropertyReferenceExpression(functionProp);
            // The visitor renders the property reference inside the month function into the
            // property name text used by DocListFilter.
            var _propName = visitor.ToString();
            if (leftRightOFilterE.Left is OperationFilterExpression leftRightLeftOFilterE &&
                leftRightLeftOFilterE.Left is FunctionFilterExpression leftRightLeftLeftFFilterE &&
                leftRightLeftLeftFFilterE.FunctionType == FilterExpressionFunctionType.StringDay &&
                leftRightOFilterE.Right is OperationFilterExpression leftRightRightOFilterE &&
                leftRightRightOFilterE.Left is FunctionFilterExpression leftRightRightLeftFFilterE &&
                leftRightRightLeftFFilterE.FunctionType == FilterExpressionFunctionType.StringYear)
                {
                  var _day = leftRightLeftOFilterE.Value?.ToString() ?? "";
                  var _year = leftRightRightOFilterE.Value?.ToString() ?? "";
                  if (!string.IsNullOrEmpty(_month) || string.IsNullOrEmpty(_day) ||
                      string.IsNullOrEmpty(_year) || string.IsNullOrEmpty(_propName))
                  {
                    // If any part does not parse as an integer, the method returns false and the
                    // caller walks the expression's sides instead.
                    if (int.TryParse(_month, out int month) &&
                        int.TryParse(_day, out int day) &&
                        int.TryParse(_year, out int year))
                        {
                          // For years below 1753 nothing is added but true is still returned, so
                          // the date condition is dropped.
                          if (year >= 1753)
                          {
                            // For example, month 6, day 15 and year 2000 give a range from
                            // 00:00:00 to 23:59:59 on that day.
                            var date1 = new System.DateTime(year, month, day, 0, 0, 0);
                            var date2 = new System.DateTime(year, month, day, 23, 59, 59);
                            filter.Add(new DocListFilter
                            {
                              Operator = DocListFilterOperator.GreaterOrEqual,
                              PropertyName = _propName,
                              Value = date1
                            });
                            filter.Add(new DocListFilter
                            {
                              Operator = DocListFilterOperator.LessOrEqual,
                              PropertyName = _propName,
                              Value = date2
                            });
                          }
                          return true;
                        }
                  }
                }
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Expects the property reference as argument 0 and the literal as argument 1. A literal that
    /// is not a non-empty string is skipped, and only contains, ends-with and starts-with are
    /// mapped. The not flag comes from a surrounding not-equal.
    /// </summary>
    private void CheckFilter(FunctionFilterExpression oFilterE, List<DocListFilter> filter, bool not = false)
    {
      if (oFilterE.IsFunction && oFilterE.HasFunctionArguments)
      {
        var functionProp = (oFilterE.FunctionArguments[0]) as PropertyReferenceFilterExpression;
        var functionValue = (oFilterE.FunctionArguments[1]) as LiteralFilterExpression;

        if (functionProp != null && functionValue != null)
        {
          var visitor = new ODataDataSourceFilterExpressionVisitor();
          visitor.VisitPropertyReferenceExpression(functionProp);
          string propName = visitor.ToString();
          string literalVal = functionValue.LiteralValue as string;

          if (!string.IsNullOrEmpty(propName) && !string.IsNullOrEmpty(literalVal))
          {
            if (oFilterE.FunctionType == FilterExpressionFunctionType.StringContains)
            {
              filter.Add(new DocListFilter
              {
                Operator = DocListFilterOperator.Contains,
                Not = not,
                PropertyName = propName,
                Value = literalVal
              });
            }
            else if (oFilterE.FunctionType == FilterExpressionFunctionType.StringEndsWith)
            {
              filter.Add(new DocListFilter
              {
                Operator = DocListFilterOperator.EndsWith,
                Not = not,
                PropertyName = propName,
                Value = literalVal
              });
            }
            else if (oFilterE.FunctionType == FilterExpressionFunctionType.StringStartsWith)
            {
              filter.Add(new DocListFilter
              {
                Operator = DocListFilterOperator.StartsWith,
                Not = not,
                PropertyName = propName,
                Value = literalVal
              });
            }
          }
        }
      }
    }
  }
}
