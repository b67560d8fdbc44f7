using System;
using Nornenia.Unify.Common;

namespace cyroRel.API;

/// <summary>
/// No extension method can be implemented in the TaskResult<typeparamref name="T"/> class, because the class'es type is not json-serializable.
/// </summary>
public static class TaskResultExtensions
{
  /// <summary>
  /// Allows changing the generic type of the given instance, replaces the old Result value with the new one.
  /// </summary>
  /// <param name="result">The original result.</param>
  /// <param name="resultConverter">A conversion method. If the result is null, the converter is not called.</param>
  /// <typeparam name="Tin">Original generic <see cref="TaskResult{T}"/> type (i.e. <see cref="TaskResult{T}"/></typeparam>
  /// <typeparam name="Tout">New generic <see cref="TaskResult{T}"/> type (i.e. <see cref="long"/>).</typeparam>
  /// <returns>A clone of the <paramref name="result"/> but with a new type of the <see cref="TaskResult{T}.Result"/> property.</returns>
  public static TaskResult<Tout> ConvertTo<Tin, Tout>(this TaskResult<Tin> result, Func<Tin, Tout> resultConverter)
  {
    // Status and exception are copied over; the converter runs even on failed results whenever the
    // inner value is not null.
    return new TaskResult<Tout>(result.OperationResult, result._result is not null ? resultConverter(result._result) : default, result.Exception);
  }
}
