/*
 * Adds a typed payload to the base outcome and exception. The payload is returned through Result
 * only on success. On any other outcome the getter throws, with the stored exception as the inner
 * exception. Instances come from the internal constructor, which TaskResultTools uses.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using cyroRel.Utils;
using Nornenia.Unify.Common;

namespace cyroRel.API;

public class TaskResult<T> : TaskResult
{
  // internal pre-initialized constructors and values
    
  /// <summary>
  /// CAREFUL: May be null due to the wrong usage of serializer and/or API defect.
  /// </summary>
  protected internal T? _result;

  /// <summary>
  /// Marked obsolete as an error, so any use of this constructor fails to compile.
  /// </summary>
  [Obsolete("Replaced use TaskResultTools.CreateFailure<T>(Exception?)", true)]
  public TaskResult() : base(HierarchyProviderOperationResult.Failure, null)
  {
  }
    
  internal TaskResult(HierarchyProviderOperationResult operationResult, T result, Exception exception) : base(operationResult, exception)
    => _result = result;

  public T Result
  {
    get {
      // On success a null _result is returned as default(T).
      if (OperationResult == HierarchyProviderOperationResult.Success)
        return _result ?? default;
      // A payload left on a non-successful result is named in the message but never returned.
      if (_result != null)
        throw new InvalidOperationException($"OperationResult is {OperationResult} (The internal result {_result.FormatValue()} is ignored)", Exception);
      throw new InvalidOperationException($"OperationResult is {OperationResult}", Exception);
    }
    set => _result = value;
  }

  public override string ToString()
  {
    var retVal = new StringBuilder().AppendFormat("{0} ", "TaskResult<T>");
    var args = new NameValueCollectionEx()
      .Add(() => OperationResult);
    // Result is added only on success, because its getter throws otherwise.
    if (OperationResult == HierarchyProviderOperationResult.Success)
      args.Add(() => Result!);
    if (Exception != null)
      args.Add(() => Exception!);
    retVal.Append(args.ToString());
    return retVal.ToString();
  }

}
