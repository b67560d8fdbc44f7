/*
 * Mirrors the Win32 LOGFONTW field for field. The sequential, Unicode layout lets it marshal as
 * that structure, and MfcArchive reads and writes these fields in this same order.
 */
using System;
using System.Runtime.InteropServices;

namespace Nornenia.Archive.Annotation
{
    /// <summary>The Win32 LOGFONTW structure (font of stamp and text items).</summary>
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public class LOGFONT
    {
        public const int LF_FACESIZE = 32;
        public int lfHeight;
        public int lfWidth;
        public int lfEscapement;
        public int lfOrientation;
        public int lfWeight;
        public byte lfItalic;
        public byte lfUnderline;
        public byte lfStrikeOut;
        public byte lfCharSet;
        public byte lfOutPrecision;
        public byte lfClipPrecision;
        public byte lfQuality;
        public byte lfPitchAndFamily;
        /// <summary>
        /// As a ByValTStr of 32 chars, the face name keeps at most 31 characters plus a terminating
        /// NUL.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LF_FACESIZE)]
        public string lfFaceName;
    }
}
