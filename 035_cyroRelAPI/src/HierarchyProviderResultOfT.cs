using Nornenia.Unify.Common;
using Nornenia.Unify.CommonItemURI;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace cyroRel.API;

/// <summary>
/// A CLR generic-friendly version of Nornenia.Unify.Content.TaskResult
/// </summary>
/// <typeparam name="T">The main operation result type</typeparam>
public class HierarchyProviderResult<T> : TaskResult<T>
{
    /// <summary>
    /// A collection of named-value pairs returned with the operation result
    /// </summary>
    public Collection<NameValue> Parameters { get; set; }

    /// <summary>
    /// Parameters is never null after any constructor, but the public setter can still replace it.
    /// </summary>
    internal HierarchyProviderResult(HierarchyProviderOperationResult operationResult, T result, Exception exception, Collection<NameValue> parameters) : base(operationResult, result, exception)
    {
        Parameters = parameters ?? new();
    }

    /// <summary>
    /// Default the ctor
    /// </summary>
    /// <param name="parameters"></param>
    [Obsolete("Replaced by TaskResultTools.NewFailureHierarchyProviderResult<T>(T, Exception?, NameValueCollectionEx?)")]
    public HierarchyProviderResult(Collection<NameValue>? parameters = null)
    {
        Parameters = parameters ?? new NameValueCollectionEx();
    }

    /// <summary>
    /// Base class cast ctor
    /// </summary>
    /// <param name="taskResult"></param>
    /// <param name="parameters"></param>
    public HierarchyProviderResult(TaskResult<T> taskResult, Collection<NameValue>? parameters = null) : base(taskResult.OperationResult, taskResult._result, taskResult.Exception)
    {
        Parameters = parameters ?? new NameValueCollectionEx();
    }

    /// <summary>
    /// Simply copies the operation result, exception and result to this instance from a different task result instance
    /// </summary>
    /// <param name="taskResult">The instance to copy from</param>
    public void CopyFrom(TaskResult<T> taskResult)
    {
        // An identity converter, so a successful source's result is copied as is. A failed source
        // leaves this instance's current result in place.
        CopyFrom<T>(taskResult, a => a);
    }

    /// <summary>
    /// Simply copies the operation result and exception to this instance from a different task result instance and
    /// optionally copies the Parameters if the source instance has these too.
    /// </summary>
    /// <typeparam name="Q">Different result type than this instance's</typeparam>
    /// <param name="taskResult">The instance to copy from</param>
    /// <param name="resultConverter">Function to convert the result if not null</param>
    internal HierarchyProviderResult<T> CopyFrom<Q>(TaskResult<Q> taskResult, Func<Q, T> resultConverter)
    {
        // The outcome is copied before the success check below, so that check tests the source's
        // outcome. Setting Exception also rebuilds FaultDetails through the base setter.
        OperationResult = taskResult.OperationResult;
        Exception = taskResult.Exception;

        // There is no use in transferring result value from failed operations
        if (OperationResult == HierarchyProviderOperationResult.Success)
        {
            // A null source result becomes default(T) without calling the converter, so the
            // converter never receives null.
            _result = taskResult._result is not null
                ? resultConverter(taskResult._result)
                : default;
        }
        // Returned so the call can be chained or returned directly.
        return this;
    }

    /// <summary>
    /// Simply copies the operation result and exception to this instance from a different task result instance and
    /// optionally copies the Parameters if the source instance has these too. If the source is missing the result,
    /// then an exception is thrown while casting.
    /// </summary>
    /// <typeparam name="TBase">Different result type than this instance's</typeparam>
    /// <param name="taskResult">The instance to copy from</param>
    public void CopyFromBase<TBase>(TaskResult<TBase> taskResult)
    {
        OperationResult = taskResult.OperationResult;
        Exception = taskResult.Exception;

        // There is no use in transferring result value from failed operations
        if (OperationResult == HierarchyProviderOperationResult.Success)
        {
            // Convert.ChangeType works only if the value already is T or implements IConvertible.
            // A null result throws for a value-type T and gives null for a reference type.
            Result = (T)Convert.ChangeType(taskResult.Result, typeof(T));
        }
    }

    /// <summary>
    /// Converts this instance to a new instance where the <see cref="_result"/> is of <typeparamref name="Tout"/> type
    /// instead of <typeparamref name="T"/> type.
    /// </summary>
    /// <typeparam name="Tout"></typeparam>
    /// <param name="resultConverter"></param>
    /// <returns></returns>
    public HierarchyProviderResult<Tout> ConvertTo<Tout>(Func<T, Tout> resultConverter)
    {
        // The converter runs whenever the result is non-null, also for failures. The new instance
        // shares this Parameters collection rather than getting a copy.
        return new HierarchyProviderResult<Tout>(OperationResult, _result is null ? default : resultConverter(_result), Exception, Parameters);
    }

    /// <see cref="TaskResult.ToString"/>
    public override string ToString()
    {
        StringBuilder sb = new("HierarchyProviderResult");
        NameValueCollectionEx nvce = new(() => Parameters);
        sb.Append(nvce.ToStringEx());
        sb.Append(base.ToString());
        return sb.ToString();
    }

    /// <summary>
    /// A collection of results are aggregated into a single result instance
    /// </summary>
    /// <typeparam name="TResult">The aggregated result type</typeparam>
    /// <param name="wcfResults">WCF client instances</param>
    /// <param name="parameters">Common parameters names and values (eg.: name, data container etc)</param>
    /// <param name="result">The aggregated result of an operation</param>
    /// <returns>TaskResult  instance result combined from WCF client instances </returns>
    public static HierarchyProviderResult<TResult> Aggregate<TResult>(System.Collections.Generic.IEnumerable<TaskResult> wcfResults,
                                                                      NameValueCollectionEx parameters,
                                                                      TResult? result = default)
    {
        // Only the first exception, in enumeration order, is kept; later ones are dropped.
        Exception? ex = wcfResults.FirstOrDefault(x => x.Exception != null)?.Exception;
        // One Failure makes the whole aggregate a failure. An empty sequence gives Success with no
        // exception. The result is the caller's value, not derived from the inputs.
        return new HierarchyProviderResult<TResult>(wcfResults.Any(x => x.OperationResult == HierarchyProviderOperationResult.Failure) ?
                                                        HierarchyProviderOperationResult.Failure :
                                                        HierarchyProviderOperationResult.Success,
                                                    result,
                                                    ex,
                                                    parameters
        );
    }
}
