using System;
using Nornenia.Unify.Common;

namespace cyroRel.API;

public static class TaskResultTools
{
  /// <summary>
  /// Creates a new instance of <see cref="TaskResult"/>.
  /// The <see cref="OperationResult"/> is set to <see cref="HierarchyProviderOperationResult.Success"/>.
  /// </summary>
  /// <returns></returns>
  public static TaskResult NewSuccessTaskResult()
    => new TaskResult(HierarchyProviderOperationResult.Success, null);

  /// <summary>
  /// Convenient method to create a new instance of <see cref="TaskResult{T}"/>.
  /// The <see cref="TaskResult.OperationResult"/> is set to <see cref="HierarchyProviderOperationResult.Success"/>.
  /// </summary>
  /// <param name="result">The Result data of the <see cref="TaskResult{T}"/>.</param>
  /// <typeparam name="T">Type of the processed data.</typeparam>
    public static TaskResult<T> NewSuccessTaskResult<T>(T result)
    => new TaskResult<T>(HierarchyProviderOperationResult.Success, result, null);

  /// <summary>
  /// Convenient method to create a new instance of a failed (<see cref="HierarchyProviderOperationResult.Failure"/>) <see cref="TaskResult"/>.
  /// </summary>
  /// <param name="exception">Optional exception which caused the operation failure.</param>
  /// <returns></returns>
  public static TaskResult NewFailureTaskResult(Exception exception = default) =>
      new TaskResult(HierarchyProviderOperationResult.Failure, exception);

  /// <summary>
  /// Convenient method to create a new instance of a failed (<see cref="HierarchyProviderOperationResult.Failure"/>) <see cref="TaskResult{T}"/>.
  /// </summary>
  /// <param name="exception">Optional exception which caused the operation failure.</param>
  /// <returns></returns>
  public static TaskResult<T> NewFailureTaskResult<T>(Exception? exception = default)
    => new TaskResult<T>(HierarchyProviderOperationResult.Failure, default, exception);

  /// <summary>
  /// Convenient method to create a new instance of <see cref="HierarchyProviderResult"/> and initialize it with <see cref="HierarchyProviderOperationResult.Success"/> and the <see cref="NameValueCollectionEx"/> 
  /// </summary>
  /// <param name="parameters">The parameters to be passed</param>
  /// <returns></returns>
  public static HierarchyProviderResult NewSuccessHierarchyProviderResult(NameValueCollectionEx parameters = default) =>
      new HierarchyProviderResult(HierarchyProviderOperationResult.Success, default, parameters);

  /// <summary>
  /// Convenient method to create a new instance of <see cref="HierarchyProviderResult{T}"/> and initialize it with <see cref="HierarchyProviderOperationResult.Success"/>.
  /// </summary>
  /// <param name="result">The Result data of the <see cref="HierarchyProviderResult{T}"/>.</param>
  /// <param name="parameters">The parameters to be passed</param>
  /// <typeparam name="T">Type of the processed data.</typeparam>
  public static HierarchyProviderResult<T> NewSuccessHierarchyProviderResult<T>(T result, NameValueCollectionEx parameters = default) =>
      new HierarchyProviderResult<T>(HierarchyProviderOperationResult.Success, result, default, parameters);

  /// <summary>
  /// Convenient method to create a new instance of <see cref="HierarchyProviderResult"/> with <see cref="HierarchyProviderOperationResult.Failure"/> and the <see cref="NameValueCollectionEx"/>
  /// </summary>
  /// <param name="exception">Optional exception which caused the operation failure.</param>
  /// <param name="parameters">The parameters to be passed</param>
  /// <returns></returns>
  public static HierarchyProviderResult NewFailedHierarchyProviderResult(Exception exception = default, NameValueCollectionEx parameters = default) =>
      new HierarchyProviderResult(HierarchyProviderOperationResult.Failure, exception, parameters);

  /// <summary>
  /// Convenient method to create a new instance of <see cref="HierarchyProviderResult{T}"/> and initialize it with <see cref="HierarchyProviderOperationResult.Failure"/>.
  /// </summary>
  /// <param name="exception">Optional exception which caused the operation failure.</param>
  /// <param name="parameters">The parameters to be passed</param>>
  /// <typeparam name="T">Type of the processed data.</typeparam>
  public static HierarchyProviderResult<T> NewFailedHierarchyProviderResult<T>(Exception exception = default, NameValueCollectionEx parameters = default) =>
    new HierarchyProviderResult<T>(HierarchyProviderOperationResult.Failure, default, exception, parameters);

  /// <summary>
  /// Allows setting a TaskResult to <see cref="HierarchyProviderOperationResult.Success"/>.
  /// </summary>
  /// <remarks>
  /// When this method is called, the caller is sure that an operation succeeded.
  /// It is recommended to call this method instead of just setting the value of <see cref="TaskResult.OperationResult"/>,
  /// because this method also clears the value of Exception.
  /// </remarks>
  public static T SetSuccess<T>(this T me) where T : TaskResult
  {
    me.OperationResult = HierarchyProviderOperationResult.Success;
    me.Exception = null;
    return me;
  }

  /// <summary>
  /// See <see cref="SetSuccess{T}()"/>
  ///  /// </summary>
  public static TaskResult<T> SetSuccess<T>(this TaskResult<T> me, T result)
  {
    me.OperationResult = HierarchyProviderOperationResult.Success;
    me.Exception = null;
    me._result = result;
    return me;
  }

  /// <summary>
  /// See <see cref="SetSuccess{T}()"/>
  /// </summary>
  public static TaskResult<T> Set<T>(this TaskResult<T> me, TaskResult<T> result)
  {
    me.OperationResult = result.OperationResult;
    me.Exception = result.Exception;
    me._result = result._result;
    return me;
  }

  /// <summary>
  /// Returns a <see cref="TaskResult"/> instance with failed <see cref="TaskResult.OperationResult"/>.
  /// For error tracking purposes the exception can be set to the <see cref="TaskResult.Exception"/>.
  /// </summary>
  public static T SetFailed<T>(this T me, Exception exception = null) where T : TaskResult
  {
    me.OperationResult = HierarchyProviderOperationResult.Failure;
    me.Exception = exception;
    return me;
  }

}

/// <summary>
/// Stands in for a failure that has no exception of its own.
/// </summary>
public class MissingException : Exception
{
  public MissingException() : base("Failure without an exception") { }
}
