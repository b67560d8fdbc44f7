using System;

namespace Nornenia.DB
{
    /// <summary>
    /// A database-neutral column type that each database dialect maps to its own native type.
    /// </summary>
    public enum SimpleDbType
    {
        Bool,
        Int8,
        Int16,
        Int32,
        Int64,
        Varchar,
        NVarchar,
        Binary,
        DateTime,
        Xml,
        // names of the older API that 056 uses
        String = NVarchar,
        AnsiString = Varchar,
        Boolean = Bool
    }
}
