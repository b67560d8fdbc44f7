/*
 * Byte-sized font rendering-quality codes from 0 to 6, where 0 leaves the choice to the default.
 */
using System;

namespace Nornenia.Archive.Annotation
{
    /// <summary>
    /// Enum FontQuality
    /// </summary>
    public enum FontQuality : byte
    {
        DEFAULT_QUALITY = 0,
        DRAFT_QUALITY = 1,
        PROOF_QUALITY = 2,
        NONANTIALIASED_QUALITY = 3,
        ANTIALIASED_QUALITY = 4,
        CLEARTYPE_QUALITY = 5,
        CLEARTYPE_NATURAL_QUALITY = 6
    }
}
