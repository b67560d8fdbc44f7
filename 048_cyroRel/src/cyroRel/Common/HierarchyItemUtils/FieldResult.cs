/*
 * Pairs a field's type and writability with a deferred value; IsReadonly is just the negation of
 * CanWrite.
 */
using System;

namespace cyroRel.Common.HierarchyItemUtils;

public class FieldResult
{
    private readonly Func<object?> _valueRetriever;
    /// <summary>
    /// Invokes the retriever on every read, so the value is parsed again each time.
    /// </summary>
    public object? Value => _valueRetriever();
    public Type Type { get; }
    public bool CanWrite { get; }
    public bool IsReadonly => !CanWrite;
    public FieldResult(Func<object?> valueRetriever, Type type, bool canWrite = true)
    {
        _valueRetriever = valueRetriever ?? throw new ArgumentNullException(nameof(valueRetriever));
        Type = type;
        CanWrite = canWrite;
    }
}
