/*
 * Converts between TaskResult and HierarchyProviderResult. The extension methods wrap a
 * TaskResult<Q> into a HierarchyProviderResult<T>, passing the payload through a converter. They
 * can also turn a HierarchyProviderResult<T> back into a TaskResult<Q>, where a failed source or a
 * throwing converter gives a failed result. HierarchyProviderResult adds a Parameters collection
 * of name/value pairs to the base outcome and exception. It also has helpers that copy another
 * result's state and fold many results into one.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;

namespace cyroRel.API;

public static class HierarchyProviderResultExtension
{
  /// <summary>
  /// A null input gives null. The converter runs only when _result is non-null; otherwise Result is
  /// default, so a failure without a payload converts without calling it.
  /// </summary>
  [return: NotNullIfNotNull(nameof(taskResult))]
  public static HierarchyProviderResult<T> ToHierarchyProviderResult<T, Q>(this TaskResult<Q> taskResult, Func<Q, T> resultConverter, Collection<NameValue>? parameters = null)
    => taskResult == null
      ? default
      : new HierarchyProviderResult<T>(taskResult.OperationResult, taskResult._result is not null ? resultConverter(taskResult._result) : default, taskResult.Exception, parameters);

  /// <summary>
  /// Unlike the method above, this dereferences taskResult directly and calls the converter even
  /// when _result is null.
  /// </summary>
  public static HierarchyProviderResult<T> ToHierarchyProviderResultNotNull<T, Q>(this TaskResult<Q> taskResult, Func<Q, T> resultConverter, Collection<NameValue>? parameters = null)
    => new(taskResult.OperationResult, resultConverter(taskResult._result!), taskResult.Exception, parameters);

  public static HierarchyProviderResult ToHierarchyProviderResult(this TaskResult taskResult, Collection<NameValue> parameters = null) =>
      new(taskResult, parameters);

  public static HierarchyProviderResult<T> ToHierarchyProviderResult<T>(this TaskResult<T> taskResult, Collection<NameValue>? parameters = null) =>
      new(taskResult, parameters);

  /// <summary>
  /// The payload is read only when IsSuccess is true. An exception from the converter becomes a
  /// failure carrying that exception instead of propagating.
  /// </summary>
  public static TaskResult<Q> ToTaskResult<T, Q>(this HierarchyProviderResult<T> wcfResult, Func<T, Q> resultConverter)
  {
    TaskResult<Q> res;
    if (wcfResult.IsSuccess) {
      try {
        res = TaskResultTools.NewSuccessTaskResult(resultConverter(wcfResult.Result));
      }
      catch (Exception exception) {
        res = TaskResultTools.NewFailureTaskResult<Q>(exception);
      }
    }
    else {
      res = TaskResultTools.NewFailureTaskResult<Q>(wcfResult.Exception);
    }

    return res;
  }


}

public class HierarchyProviderResult : TaskResult
{
  /// <summary>
  /// A null parameters argument is replaced by an empty collection, so Parameters is non-null right
  /// after construction.
  /// </summary>
  internal HierarchyProviderResult(HierarchyProviderOperationResult operationResult, Exception exception, NameValueCollectionEx parameters)
    : base(operationResult, exception)
    => Parameters = parameters ?? new NameValueCollectionEx();

  /// <summary>
  /// Starts as Failure with no exception; callers then set success themselves, as Aggregate does
  /// through the OperationResult initializer.
  /// </summary>
  public HierarchyProviderResult(NameValueCollectionEx parameters = default)
    : this(HierarchyProviderOperationResult.Failure, default, parameters)
  {
  }

  public HierarchyProviderResult(TaskResult taskResult, Collection<NameValue> parameters)
    : base(taskResult.OperationResult, taskResult.Exception)
    => Parameters = parameters ?? new Collection<NameValue>();

  /// <summary>
  /// Copies only the outcome and the exception; Parameters is left unchanged.
  /// </summary>
  public void CopyFrom(TaskResult taskResult)
  {
    Exception = taskResult.Exception;
    OperationResult = taskResult.OperationResult;
  }

  public Collection<NameValue> Parameters { get; set; }

  public override string ToString()
  {
    var retVal = new System.Text.StringBuilder(nameof(HierarchyProviderResult));
    var nv = new NameValueCollectionEx(() => Parameters);
    retVal.Append(nv.ToStringEx());
    retVal.Append(base.ToString());
    return retVal.ToString();
  }

  /// <summary>
  /// Example: three results with one Failure give Failure, and an empty sequence gives Success. The
  /// exceptions of the inputs are not carried over.
  /// </summary>
  public static HierarchyProviderResult Aggregate(IEnumerable<TaskResult> wcfResults, NameValueCollectionEx parameters)
  {
    return new HierarchyProviderResult(parameters) { OperationResult = wcfResults.Any(x => x.OperationResult == HierarchyProviderOperationResult.Failure) ? HierarchyProviderOperationResult.Failure : HierarchyProviderOperationResult.Success };
  }

}
