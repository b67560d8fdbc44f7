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
        precAndScale
    }
}
