/*
 * An immutable row holding a field key, its value type and its write permission, used in the
 * parsers' tables.
 */
using System;

namespace cyroRel.Common.HierarchyItemUtils;

public class FieldInfo<T>
{
    public T Field { get; }
    public Type Type { get; }
    public bool CanWrite { get; }

    public FieldInfo(T field, Type type, bool canWrite)
    {
        Field = field;
        Type = type;
        CanWrite = canWrite;
    }
}
