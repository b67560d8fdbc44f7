/*
 * Pitch sits in the low bits and family in bits 4–7; e.g. VARIABLE_PITCH | FF_SWISS gives 2 | 32 =
 * 34.
 */
using System;

namespace Nornenia.Archive.Annotation
{
    /// <summary>
    /// Enum FontPitchAndFamily
    /// </summary>
    [Flags]
    public enum FontPitchAndFamily : byte
    {
        DEFAULT_PITCH = 0,
        FIXED_PITCH = 1,
        VARIABLE_PITCH = 2,
        FF_DONTCARE = (0 << 4),
        FF_ROMAN = (1 << 4),
        FF_SWISS = (2 << 4),
        FF_MODERN = (3 << 4),
        FF_SCRIPT = (4 << 4),
        FF_DECORATIVE = (5 << 4)
    }
}
