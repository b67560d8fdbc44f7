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
        // other names of these values, which 056 uses
        String = NVarchar,
        AnsiString = Varchar,
        Boolean = Bool
    }
}
