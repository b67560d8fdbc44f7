/*
 * Output-precision codes for a font, stored in a single byte; the values run consecutively from 0
 * to 10 and are single choices, not flags.
 */
using System;

namespace Nornenia.Archive.Annotation
{
    /// <summary>
    /// Enum FontPrecision
    /// </summary>
    public enum FontPrecision : byte
    {
        OUT_DEFAULT_PRECIS = 0,
        OUT_STRING_PRECIS = 1,
        OUT_CHARACTER_PRECIS = 2,
        OUT_STROKE_PRECIS = 3,
        OUT_TT_PRECIS = 4,
        OUT_DEVICE_PRECIS = 5,
        OUT_RASTER_PRECIS = 6,
        OUT_TT_ONLY_PRECIS = 7,
        OUT_OUTLINE_PRECIS = 8,
        OUT_SCREEN_OUTLINE_PRECIS = 9,
        OUT_PS_ONLY_PRECIS = 10
    }
}
