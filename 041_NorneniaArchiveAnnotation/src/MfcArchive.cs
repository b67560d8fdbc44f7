/*
 * Serializes primitive values, GDI types, strings, bitmaps and fonts to and from one stream in MFC
 * CArchive layout. The constructor creates either a writer or a reader according to the archive
 * direction. Every Write and Read member goes through the matching accessor, so the loaded fields
 * must be read in exactly the order and types they were written.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Nornenia.Archive.Annotation
{
    /// <summary>
    /// Reads or writes values in the binary form of an MFC CArchive. Binary layout as MFC's CArchive: little-endian
    /// integers, BOOL as a 32-bit int, CString with the MFC length prefix (0xFF/0xFFFE marks UTF-16 text), COLORREF as
    /// 0x00BBGGRR, CPoint as two and CRect as four 32-bit ints, LOGFONTW as 92 bytes. The annotation items serialize
    /// through it.
    /// </summary>
    public class MfcArchive : Archive
    {
        private readonly BinaryReader reader;
        private readonly BinaryWriter writer;

        public MfcArchive(Stream stream, ArchiveOp op) : base(stream, op)
        {
            // Both wrappers leave the stream open, so disposing of this archive's reader or writer
            // never closes the caller's stream.
            if (op == ArchiveOp.store)
                writer = new BinaryWriter(stream, Encoding.Unicode, leaveOpen: true);
            else
                reader = new BinaryReader(stream, Encoding.Unicode, leaveOpen: true);
        }

        /// <summary>
        /// Calling a Write method on a loading archive, or a Read method on a storing one, throws
        /// here instead of failing on a null field.
        /// </summary>
        private BinaryWriter W => writer ?? throw new InvalidOperationException("The archive is loading.");

        private BinaryReader R => reader ?? throw new InvalidOperationException("The archive is storing.");

        public void Write(byte value) => W.Write(value);
        public void Write(int value) => W.Write(value);
        public void Write(uint value) => W.Write(value);
        public void Write(ushort value) => W.Write(value);
        public void Write(double value) => W.Write(value);
        /// <summary>
        /// A BOOL takes four bytes, 1 or 0, and not .NET's single-byte bool.
        /// </summary>
        public void Write(bool value) => W.Write(value ? 1 : 0);
        /// <summary>
        /// Alpha is dropped: R=0x12, G=0x34, B=0x56 becomes 0x00563412.
        /// </summary>
        public void Write(Color value) => W.Write((uint)(value.R | (value.G << 8) | (value.B << 16)));
        public void Write(Point value)
        {
            W.Write(value.X);
            W.Write(value.Y);
        }
        public void Write(Rectangle value)
        {
            W.Write(value.Left);
            W.Write(value.Top);
            W.Write(value.Right);
            W.Write(value.Bottom);
        }

        /// <summary>A CString in its Unicode form; null is written as an empty string.</summary>
        public void Write(string value)
        {
            value = value ?? string.Empty;
            // The 0xFF byte followed by 0xFFFE tells the reader that UTF-16 follows. "Hi" is
            // stored as FF FE FF 02 48 00 69 00, where the length counts characters, not bytes.
            W.Write((byte)0xFF);
            W.Write((ushort)0xFFFE);
            WriteLength(value.Length);
            W.Write(Encoding.Unicode.GetBytes(value));
        }


        /// <summary>A bitmap as a length-prefixed BMP image; null as length 0.</summary>
        public void Write(Bitmap value)
        {
            if (value == null)
            {
                // A zero length prefix is what ReadBitmap turns back into null.
                W.Write(0u);
                return;
            }
            using (var ms = new MemoryStream())
            {
                value.Save(ms, ImageFormat.Bmp);
                byte[] data = ms.ToArray();
                W.Write((uint)data.Length);
                W.Write(data);
            }
        }

        public void Write(LOGFONT value)
        {
            // A null font is stored as an all-zero LOGFONT with an empty face name, keeping the
            // record at its fixed size.
            value = value ?? new LOGFONT();
            W.Write(value.lfHeight);
            W.Write(value.lfWidth);
            W.Write(value.lfEscapement);
            W.Write(value.lfOrientation);
            W.Write(value.lfWeight);
            W.Write(value.lfItalic);
            W.Write(value.lfUnderline);
            W.Write(value.lfStrikeOut);
            W.Write(value.lfCharSet);
            W.Write(value.lfOutPrecision);
            W.Write(value.lfClipPrecision);
            W.Write(value.lfQuality);
            W.Write(value.lfPitchAndFamily);
            // The face is copied into a 32-char buffer but capped at 31 characters, so the 64
            // written bytes always end with a NUL.
            var face = new char[LOGFONT.LF_FACESIZE];
            (value.lfFaceName ?? string.Empty).CopyTo(0, face, 0, Math.Min(face.Length - 1, (value.lfFaceName ?? string.Empty).Length));
            W.Write(Encoding.Unicode.GetBytes(face));
        }

        /// <summary>
        /// Lengths up to 254 take one byte, and longer ones up to 0xFFFD take 0xFF plus a ushort,
        /// so 300 becomes FF 2C 01. Anything larger takes 0xFF, 0xFFFF and a uint.
        /// </summary>
        private void WriteLength(int length)
        {
            if (length < 0xFF)
                W.Write((byte)length);
            else if (length < 0xFFFE)
            {
                W.Write((byte)0xFF);
                W.Write((ushort)length);
            }
            else
            {
                W.Write((byte)0xFF);
                W.Write((ushort)0xFFFF);
                W.Write((uint)length);
            }
        }

        public int ReadInt32() => R.ReadInt32();
        public uint ReadUInt32() => R.ReadUInt32();
        public ushort ReadUInt16() => R.ReadUInt16();
        public double ReadDouble() => R.ReadDouble();
        public byte ReadByte() => R.ReadByte();
        /// <summary>
        /// Any nonzero int reads as true, not only 1.
        /// </summary>
        public bool ReadBoolean() => R.ReadInt32() != 0;

        public Color ReadColor()
        {
            uint c = R.ReadUInt32();
            // The low byte is red, and the result is fully opaque because FromArgb with three
            // components sets alpha to 255.
            return Color.FromArgb((int)(c & 0xFF), (int)((c >> 8) & 0xFF), (int)((c >> 16) & 0xFF));
        }

        public Point ReadPoint() => new Point(R.ReadInt32(), R.ReadInt32());

        public Rectangle ReadRect()
        {
            int left = R.ReadInt32(), top = R.ReadInt32(), right = R.ReadInt32(), bottom = R.ReadInt32();
            // Right and bottom are edges, so Width comes out as right minus left.
            return Rectangle.FromLTRB(left, top, right, bottom);
        }

        /// <summary>Reads a CString, ANSI or Unicode, as MFC's AfxReadStringLength does.</summary>
        public string ReadString()
        {
            int charSize = 1;
            // This follows WriteLength in reverse. A first byte below 0xFF is an ANSI length, 0xFF
            // 0xFFFE switches to two bytes per char and restarts the length, and 0xFFFF escapes to
            // a 32-bit length.
            long length = R.ReadByte();
            if (length == 0xFF)
            {
                length = R.ReadUInt16();
                if (length == 0xFFFE)
                {
                    charSize = 2;
                    length = R.ReadByte();
                    if (length == 0xFF)
                        length = R.ReadUInt16();
                }
                if (length == 0xFFFF)
                    length = R.ReadUInt32();
            }
            // The checked context makes an oversized length throw OverflowException instead of
            // wrapping to a negative byte count.
            byte[] bytes = R.ReadBytes(checked((int)length * charSize));
            return charSize == 2 ? Encoding.Unicode.GetString(bytes) : Encoding.Default.GetString(bytes);
        }

        /// <summary>Reads <paramref name="count"/> raw bytes.</summary>
        public byte[] ReadByteArray(int count) => R.ReadBytes(count);

        public Bitmap ReadBitmap()
        {
            // A zero prefix, as written for a null bitmap, yields null.
            byte[] data = R.ReadBytes(checked((int)R.ReadUInt32()));
            if (data.Length == 0)
                return null;
            using (var ms = new MemoryStream(data))
                return new Bitmap(new Bitmap(ms));
        }

        public LOGFONT ReadLogFont()
        {
            var lf = new LOGFONT
            {
                lfHeight = R.ReadInt32(),
                lfWidth = R.ReadInt32(),
                lfEscapement = R.ReadInt32(),
                lfOrientation = R.ReadInt32(),
                lfWeight = R.ReadInt32(),
                lfItalic = R.ReadByte(),
                lfUnderline = R.ReadByte(),
                lfStrikeOut = R.ReadByte(),
                lfCharSet = R.ReadByte(),
                lfOutPrecision = R.ReadByte(),
                lfClipPrecision = R.ReadByte(),
                lfQuality = R.ReadByte(),
                lfPitchAndFamily = R.ReadByte(),
            };
            // The face always takes 64 bytes. The text is cut at the first NUL, and all 32
            // characters are kept if there is none.
            string face = Encoding.Unicode.GetString(R.ReadBytes(LOGFONT.LF_FACESIZE * 2));
            int nul = face.IndexOf('\0');
            lf.lfFaceName = nul >= 0 ? face.Substring(0, nul) : face;
            return lf;
        }
    }
}
