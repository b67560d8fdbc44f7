using System;

namespace Nornenia.DB
{
    /// <summary>
    /// Which size qualifiers a column type takes: none, a length, a precision, or a precision and a
    /// scale.
    /// </summary>
    [Serializable]
    public enum LenType
    {
        none,
        len,
        prec,
        precAndScale,
        // other names of these values, which 056 uses
        fixed_len = prec,
        not_fixed_len = len,
        no_len = none,
        // names 062 (Nornenia.Archive, NORNENIA_RECYCLE_BIN) uses: Fixed = a length is given, None/Command = no length in the DDL
        Fixed = len,
        None = none,
        Command = none
    }
}
