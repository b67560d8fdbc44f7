/*
 * Annotation item classes, each reading and writing its own binary record through a single
 * Serialize method that branches on ar.IsStoring(). In both branches, each field is written and
 * read in the same order and with the same width, so the two branches must change together. Every
 * PdItem subclass calls base.Serialize first, then writes its own Version and fields, and Version
 * decides whether the trailing creator and flag fields are present. PdiFLine embeds a list of
 * Stroke records. Colors are kept as Color but marked XmlIgnore; a companion int property carries
 * them as ARGB for XML serialization.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml.Serialization;

namespace Nornenia.Archive.Annotation
{
    /// <summary>
    /// One freehand stroke inside a PdiFLine record; it does not derive from PdItem, so no base
    /// fields come before it.
    /// </summary>
    [Serializable()]
    public class Stroke : IMfcArchiveSerialization
    {
        /// <summary>
        /// Written as the first field of the record but not used on load to choose which fields
        /// follow.
        /// </summary>
        [XmlIgnore]
        public int Version { get; set; }

        public Rectangle Bounding { get; set; }
        public ushort PenWidth { get; set; }

        [XmlIgnore]
        public Color PenColor { get; set; }

        public int PenStyle { get; set; }
        public List<Point> PointArray { get; set; }

        /// <summary>
        /// XML-facing form of PenColor. For example, opaque red round-trips as the int from ToArgb
        /// and back through FromArgb.
        /// </summary>
        public int PenColorARGB
        {
            get { return PenColor.ToArgb(); }
            set { PenColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// The point list is created here because the load branch appends to it rather than
        /// assigning a new list.
        /// </summary>
        public Stroke()
        {
            Version = 1;
            PointArray = new List<Point>();
        }

        /// <summary>
        /// label PdiDoLine_Serialize
        /// </summary>
        public void Serialize(MfcArchive ar)
        {
            int i;
            // Store order: Version, bounds, UInt16 pen width, color, Int32 pen style, UInt16 point
            // count, then the points. The load branch reads the same sequence.
            if (ar.IsStoring())
            {
                ar.Write(Version);
                ar.Write(Bounding);
                ar.Write(PenWidth);
                ar.Write(PenColor);
                ar.Write(PenStyle);
                // The count is written as UInt16, so Convert.ToUInt16 throws OverflowException for
                // more than 65535 points.
                ar.Write(Convert.ToUInt16(PointArray.Count));
                for (i = 0; i < PointArray.Count; i++)
                {
                    ar.Write(PointArray[i]);
                }
            }
            else
            {
                Version = ar.ReadInt32();
                Bounding = ar.ReadRect();
                PenWidth = ar.ReadUInt16();
                PenColor = ar.ReadColor();
                PenStyle = ar.ReadInt32();
                // The count is read as UInt16, matching the store branch, and widened into a uint
                // for the loop.
                uint NrOfPoints = ar.ReadUInt16();
                for (int x = 0; x < NrOfPoints; x++)
                {
                    // Points are appended, so any points already in the list are kept ahead of the
                    // loaded ones.
                    PointArray.Add(ar.ReadPoint());
                }
            }
        }
    } // Stroke

    /// <summary>
    /// Freehand line annotation: pen settings plus a list of strokes, each of which serializes
    /// itself in turn.
    /// </summary>
    [Serializable()]
    public class PdiFLine : PdItem
    {
        // Constructor
        public PdiFLine()
        {
            // Must be non-null before loading, because the load branch adds strokes to it.
            StrokeList = new List<Stroke>();
            ItemName = "Freehand Line Item"; // can't be localized here, because it is written into the file
            ItemType = AnnotationType.FLineItem;
            // New items are written with the version-3 layout. A loaded item takes the file's
            // version instead, so saving it again keeps that older layout.
            Version = 3;
        }

        /// <summary>
        /// Decides which trailing fields are written and read: 2 or more adds Creator, 3 or more
        /// adds the two flags.
        /// </summary>
        [XmlIgnore]
        public int Version { get; set; }
        public Rectangle Rect { get; set; }
        public ushort Resolution { get; set; }
        public int PenStyle { get; set; }

        [XmlIgnore]
        public Color PenColor { get; set; }

        public UInt32 PenWidth { get; set; }
        public List<Stroke> StrokeList { get; set; }

        /// <summary>
        /// Int form of PenColor for XML, since PenColor itself is XmlIgnore.
        /// </summary>
        public int PenColorARGB
        {
            get { return PenColor.ToArgb(); }
            set { PenColor = Color.FromArgb(value); }
        }

        public string Creator { get; set; }
        public bool SuppressCreator { get; set; }
        public bool CheckedIn { get; set; }

        /// <summary>
        /// label PdiDoFLine_Serialize
        /// </summary>
        public override void Serialize(MfcArchive ar)
        {
            // Base fields come first in both directions, so this record starts where the PdItem
            // part ends.
            base.Serialize(ar);
            if (ar.IsStoring())
            {
                ar.Write(Version);
                ar.Write(Rect);
                ar.Write(Resolution);
                ar.Write(PenStyle);
                ar.Write(PenColor);
                ar.Write(PenWidth);
                // This count is the only one of the four header values the loader uses. It reads
                // the next two UInt16 values and discards them.
                ar.Write(Convert.ToUInt16(StrokeList.Count));
                ar.Write(Convert.ToUInt16(0xffff));
                ar.Write(Convert.ToUInt16(StrokeList.Count));
                // The loader reads this length and skips that many bytes, so it must equal the
                // number of label bytes written right after it (seven here).
                ar.Write(Convert.ToUInt16(7));
                ar.Write((Byte)'C');
                ar.Write((Byte)'S');
                ar.Write((Byte)'t');
                ar.Write((Byte)'r');
                ar.Write((Byte)'o');
                ar.Write((Byte)'k');
                ar.Write((Byte)'e');
                // Strokes follow directly after the label; each writes its own Version, bounds and
                // points.
                for (int i = 0; i < StrokeList.Count; i++)
                {
                    Stroke stroke = StrokeList[i];
                    stroke.Serialize(ar);
                }
                // Example: with Version 2, Creator is written but the two flags are not, and the
                // load branch reads exactly that.
                if (Version >= 2)
                {
                    ar.Write(Creator);
                }
                if (Version >= 3)
                {
                    ar.Write(SuppressCreator);
                    ar.Write(CheckedIn);
                }
            }
            else
            {
                // Version is read from the data before anything else of this class, so the version
                // checks below follow the file rather than the constructor's default.
                Version = ar.ReadInt32();
                Rect = ar.ReadRect();
                Resolution = ar.ReadUInt16();
                PenStyle = ar.ReadInt32();
                PenColor = ar.ReadColor();
                PenWidth = ar.ReadUInt32();
                // Read as UInt16, matching the store branch.
                uint numberOfStrokes = ar.ReadUInt16();
                ar.ReadUInt16();
                ar.ReadUInt16();
                // Only the label length matters here; the label bytes are read and dropped.
                ushort strokeLabelLength = ar.ReadUInt16();
                ar.ReadByteArray(strokeLabelLength);
                // A fresh Stroke is built for each record; strokes are appended, so an already
                // filled list keeps its entries.
                for (int i = 0; i < numberOfStrokes; i++)
                {
                    Stroke stroke = new Stroke();
                    stroke.Serialize(ar);
                    StrokeList.Add(stroke);
                }
                // A version-1 record has no Creator, which then keeps its previous value (null for
                // a new instance).
                if (Version >= 2)
                {
                    Creator = ar.ReadString();
                }
                if (Version >= 3)
                {
                    SuppressCreator = ar.ReadBoolean();
                    CheckedIn = ar.ReadBoolean();
                }
            }
        }
    } // PdiFLine

    /// <summary>
    /// Straight line annotation; same layout as PdiFLine up to the pen width, followed by start and
    /// end points instead of strokes.
    /// </summary>
    [Serializable()]
    public class PdiLine : PdItem
    {
        // Constructor
        public PdiLine()
        {
            ItemName = "Line Item"; // can't be localized here, because it is written into the file
            ItemType = AnnotationType.LineItem;
            // Default layout for new items; a loaded item takes the file's version instead.
            Version = 3;
        }

        [XmlIgnore]
        public int Version { get; set; }
        public Rectangle Rect { get; set; }
        public ushort Resolution { get; set; }
        public int PenStyle { get; set; }

        [XmlIgnore]
        public Color PenColor { get; set; }

        public UInt32 PenWidth { get; set; }
        public Point Start { get; set; }
        public Point End { get; set; }

        public int PenColorARGB
        {
            get { return PenColor.ToArgb(); }
            set { PenColor = Color.FromArgb(value); }
        }

        public string Creator { get; set; }
        public bool SuppressCreator { get; set; }
        public bool CheckedIn { get; set; }

        /// <summary>
        /// label PdiDoLine_Serialize
        /// </summary>
        public override void Serialize(MfcArchive ar)
        {
            // The PdItem fields come first, matching the order LoadAnnotations and AddAnno expect
            // for the whole record.
            base.Serialize(ar);
            if (ar.IsStoring())
            {
                ar.Write(Version);
                ar.Write(Rect);
                ar.Write(Resolution);
                ar.Write(PenStyle);
                ar.Write(PenColor);
                ar.Write(PenWidth);
                // Start is written before End, and the load branch reads them in that order.
                ar.Write(Start);
                ar.Write(End);
                // The same version gates as PdiFLine: 2 or more adds Creator, 3 or more adds the
                // two flags.
                if (Version >= 2)
                {
                    ar.Write(Creator);
                }
                if (Version >= 3)
                {
                    ar.Write(SuppressCreator);
                    ar.Write(CheckedIn);
                }
            }
            else
            {
                // The file's version replaces the default, so a record written at version 1 stops
                // after End.
                Version = ar.ReadInt32();
                Rect = ar.ReadRect();
                Resolution = ar.ReadUInt16();
                PenStyle = ar.ReadInt32();
                PenColor = ar.ReadColor();
                PenWidth = ar.ReadUInt32();
                Start = ar.ReadPoint();
                End = ar.ReadPoint();
                if (Version >= 2)
                {
                    Creator = ar.ReadString();
                }
                if (Version >= 3)
                {
                    SuppressCreator = ar.ReadBoolean();
                    CheckedIn = ar.ReadBoolean();
                }
            }
        }
    } // PdiLine

    /// <summary>
    /// Highlight annotation; its record layout matches PdiLine field for field, with Bounds,
    /// StartPoint and EndPoint in place of Rect, Start and End.
    /// </summary>
    [Serializable()]
    public class PdiHilite : PdItem
    {
        // Constructor
        public PdiHilite()
        {
            ItemName = "Hilite Item"; // can't be localized here, because it is written into the file
            ItemType = AnnotationType.HiliteItem;
            Version = 3;
        }

        [XmlIgnore]
        public int Version { get; set; }
        public Rectangle Bounds { get; set; }
        public ushort Resolution { get; set; }
        public int PenStyle { get; set; }

        [XmlIgnore]
        public Color PenColor { get; set; }

        public UInt32 PenWidth { get; set; }
        public Point StartPoint { get; set; }
        public Point EndPoint { get; set; }

        public string Creator { get; set; }
        public bool SuppressCreator { get; set; }
        public bool CheckedIn { get; set; }

        public int PenColorARGB
        {
            get { return PenColor.ToArgb(); }
            set { PenColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// label PdiDoHilite_Serialize
        /// </summary>
        public override void Serialize(MfcArchive ar)
        {
            // Base fields first, then the same sequence as PdiLine, so both branches must keep
            // that order.
            base.Serialize(ar);
            if (ar.IsStoring())
            {
                ar.Write(Version);
                ar.Write(Bounds);
                ar.Write(Resolution);
                ar.Write(PenStyle);
                ar.Write(PenColor);
                ar.Write(PenWidth);
                ar.Write(StartPoint);
                ar.Write(EndPoint);
                if (Version >= 2)
                {
                    ar.Write(Creator);
                }
                if (Version >= 3)
                {
                    ar.Write(SuppressCreator);
                    ar.Write(CheckedIn);
                }
            }
            else
            {
                Version = ar.ReadInt32();
                Bounds = ar.ReadRect();
                Resolution = ar.ReadUInt16();
                PenStyle = ar.ReadInt32();
                PenColor = ar.ReadColor();
                PenWidth = ar.ReadUInt32();
                StartPoint = ar.ReadPoint();
                EndPoint = ar.ReadPoint();
                if (Version >= 2)
                {
                    Creator = ar.ReadString();
                }
                if (Version >= 3)
                {
                    SuppressCreator = ar.ReadBoolean();
                    CheckedIn = ar.ReadBoolean();
                }
            }
        }
    } // PdiHilite

    /// <summary>
    /// Text note with optional creation and modification stamps; it has no pen fields, unlike the
    /// line items.
    /// </summary>
    [Serializable()]
    public class PdiNote : PdItem
    {
        /// <summary>
        /// Gates the stamp fields at 2 or more and the two flags at 3 or more.
        /// </summary>
        [XmlIgnore]
        public int Version { get; set; }
        public Rectangle Rect { get; set; }
        public ushort Resolution { get; set; }
        public Point Start { get; set; }
        public Point End { get; set; }
        public String Text { get; set; }
        /// <summary>
        /// Null means no date; it is stored as an empty string.
        /// </summary>
        public DateTime? CreationDate { get; set; }
        public string Creator { get; set; }
        public DateTime? ModifyDate { get; set; }
        public string Modifier { get; set; }
        public bool SuppressCreator { get; set; }
        public bool CheckedIn { get; set; }

        // Constructor
        public PdiNote()
        {
            ItemName = "Note Item";
            ItemType = AnnotationType.NoteItem;
            // New notes are written with all version-3 fields.
            Version = 3;
        }

        public override void Serialize(MfcArchive ar)
        {
            // Base fields come first; PdiNoteIntern inherits this method, so its records use the
            // same layout.
            base.Serialize(ar);
            if (ar.IsStoring())
            {
                ar.Write(Version);
                ar.Write(Rect);
                ar.Write(Resolution);
                ar.Write(Start);
                ar.Write(End);
                ar.Write(Text);
                // Version-2 order: creation date, Creator, modification date, Modifier. The load
                // branch must read the same order.
                if (Version >= 2)
                {
                    if(CreationDate.HasValue)
					{
					    // Only the day is kept, as "dd-MM-yyyy" in the invariant culture. The time
					    // of day is lost, and a loaded date comes back at midnight.
					    ar.Write(CreationDate.Value.ToString("dd-MM-yyyy", global::System.Globalization.CultureInfo.InvariantCulture));
					}
					else
					{
					    ar.Write(string.Empty);
					}
                    ar.Write(Creator);
                    if(ModifyDate.HasValue)
					{
					    ar.Write(ModifyDate.Value.ToString("dd-MM-yyyy", global::System.Globalization.CultureInfo.InvariantCulture));
					}
					else
					{
					    ar.Write(string.Empty);
					}
                    ar.Write(Modifier);

                }
                if (Version >= 3)
                {
                    ar.Write(SuppressCreator);
                    ar.Write(CheckedIn);
                }
                // Returning here keeps the store path out of the load code below, which follows
                // without an else.
                return;
            }
            // Load order mirrors the store branch up to Text.
            Version = ar.ReadInt32();
            Rect = ar.ReadRect();
            Resolution = ar.ReadUInt16();
            Start = ar.ReadPoint();
            End = ar.ReadPoint();
            Text = ar.ReadString();
            if (Version >= 2)
            {
                string cdStr = ar.ReadString();
                // An empty string is the marker written for a missing date, so it becomes null
                // rather than a parse attempt.
                if (!string.IsNullOrEmpty(cdStr))
                {
                    DateTime dt = DateTime.MinValue;
                    // Parses with the same format used on store, allowing surrounding spaces; text
                    // that does not match gives null instead of throwing.
                    if (DateTime.TryParseExact(cdStr, "dd-MM-yyyy", global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.AllowLeadingWhite | global::System.Globalization.DateTimeStyles.AllowTrailingWhite, out dt))
                    {
                        CreationDate = (DateTime?)(dt);
                    }
                    else
                    {
                        CreationDate = (DateTime?)(null);
                    }
                }
                else
                {
                    CreationDate = (DateTime?)(null);
                }
                // Creator sits between the two dates in this record, unlike in PdiSNote.
                Creator = ar.ReadString();
                string mdStr = ar.ReadString();
                if (!string.IsNullOrEmpty(mdStr))
                {
                    DateTime dt = DateTime.MinValue;
                    if (DateTime.TryParseExact(mdStr, "dd-MM-yyyy", global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.AllowLeadingWhite | global::System.Globalization.DateTimeStyles.AllowTrailingWhite, out dt))
                    {
                        ModifyDate = (DateTime?)(dt);
                    }
                    else
                    {
                        ModifyDate = (DateTime?)(null);
                    }
                }
                else
                {
                    ModifyDate = (DateTime?)(null);
                }
                Modifier = ar.ReadString();
            }
			// A version-2 record ends after Modifier, and the flags keep their previous values.
			if (Version >= 3) 
			{
				SuppressCreator = ar.ReadBoolean();
				CheckedIn = ar.ReadBoolean();
			}
        }
    }

    /// <summary>
    /// Internal note; it reuses PdiNote's record layout unchanged. PanFile tells it apart only
    /// through the type entry in the master stream.
    /// </summary>
    [Serializable()]
    public class PdiNoteIntern : PdiNote
    {
        public PdiNoteIntern()
        {
            ItemName = "Internal Note Item";
            ItemType = AnnotationType.NoteInternItem;
            // ItemType is what PanFile writes as the type entry, so this value is what makes the
            // item load back as an internal note.
            Version = 3;
        }
    }

    /// <summary>
    /// Sticky note: pen settings, a font, text, and from version 2 on a text color, a transparency
    /// flag and stamps.
    /// </summary>
    [Serializable()]
    public class PdiSNote : PdItem
    {
        [XmlIgnore]
        public int Version { get; set; }
        public Rectangle Rect { get; set; }
        public ushort Resolution { get; set; }
        public int PenStyle { get; set; }

        [XmlIgnore]
        public Color PenColor { get; set; }

        public UInt32 PenWidth { get; set; }

        public int PenColorARGB
        {
            get { return PenColor.ToArgb(); }
            set { PenColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// Written as Int32 right after the pen width and before the font.
        /// </summary>
        public int FontSize { get; set; }
        /// <summary>
        /// Read and written through the archive's LOGFONT helpers, in the same place in both
        /// branches.
        /// </summary>
        public LOGFONT LogFont { get; set; }
        public Point Start { get; set; }
        public Point End { get; set; }
        public String Text { get; set; }

        [XmlIgnore]
        public Color TextColor { get; set; }

        public bool Transparent { get; set; }

        /// <summary>
        /// XML-facing int form of TextColor, which is XmlIgnore.
        /// </summary>
        public int TextColorARGB
        {
            get { return TextColor.ToArgb(); }
            set { TextColor = Color.FromArgb(value); }
        }

        /// <summary>
        /// Null is stored as an empty string and read back as null; set values keep only the day.
        /// </summary>
        public DateTime? CreationDate { get; set; }
        public string Creator { get; set; }
        public DateTime? ModifyDate { get; set; }
        public string Modifier { get; set; }
        public bool SuppressCreator { get; set; }
        public bool CheckedIn { get; set; }

        // Constructor
        public PdiSNote()
        {
            ItemName = "Sticky Note Item";
            ItemType = AnnotationType.StickyNoteItem;
            // New sticky notes are written with the version-3 layout.
            Version = 3;
        }

        // IO
        public override void Serialize(MfcArchive ar)
        {
            // Base fields come first, followed by this class's fields in the order shown in both
            // branches.
            base.Serialize(ar);
            if (ar.IsStoring())
            {
                ar.Write(Version);
                ar.Write(Rect);
                ar.Write(Resolution);
                ar.Write(PenStyle);
                ar.Write(PenColor);
                ar.Write(PenWidth);
                ar.Write(FontSize);
                ar.Write(LogFont);
                ar.Write(Start);
                ar.Write(End);
                ar.Write(Text);
                // The version-2 block begins with the text color and the transparency flag, which
                // PdiNote does not have.
                if (Version >= 2)
                {
                    ar.Write(TextColor);
                    ar.Write(Transparent);
                    // Here Creator comes before both dates, whereas PdiNote writes it between
                    // them; the two layouts are not interchangeable.
                    ar.Write(Creator);
                    if(CreationDate.HasValue)
					{
					    ar.Write(CreationDate.Value.ToString("dd-MM-yyyy", global::System.Globalization.CultureInfo.InvariantCulture));
					}
					else
					{
					    ar.Write(string.Empty);
					}
                    if(ModifyDate.HasValue)
					{
					    ar.Write(ModifyDate.Value.ToString("dd-MM-yyyy", global::System.Globalization.CultureInfo.InvariantCulture));
					}
					else
					{
					    ar.Write(string.Empty);
					}
                    ar.Write(Modifier);

                }
                if (Version >= 3)
                {
                    ar.Write(SuppressCreator);
                    ar.Write(CheckedIn);
                }
                // Ends the store path so the load code below runs only when reading.
                return;
            }
            // The file's version replaces the constructor default and decides how much of the
            // record follows.
            Version = ar.ReadInt32();
            Rect = ar.ReadRect();
            Resolution = ar.ReadUInt16();
            PenStyle = ar.ReadInt32();
            PenColor = ar.ReadColor();
            PenWidth = ar.ReadUInt32();
            FontSize = ar.ReadInt32();
            LogFont = ar.ReadLogFont();
            Start = ar.ReadPoint();
            End = ar.ReadPoint();
            Text = ar.ReadString();
            // The reads must follow the store order: text color, flag, Creator, creation date,
            // modification date, Modifier.
            if (Version >= 2)
            {
                TextColor = ar.ReadColor();
                Transparent = ar.ReadBoolean();
                // Read before the dates, matching the store branch of this class.
                Creator = ar.ReadString();
                string cdStr = ar.ReadString();
                if (!string.IsNullOrEmpty(cdStr))
                {
                    DateTime dt = DateTime.MinValue;
                    if (DateTime.TryParseExact(cdStr, "dd-MM-yyyy", global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.AllowLeadingWhite | global::System.Globalization.DateTimeStyles.AllowTrailingWhite, out dt))
                    {
                        CreationDate = (DateTime?)(dt);
                    }
                    else
                    {
                        CreationDate = (DateTime?)(null);
                    }
                }
                else
                {
                    CreationDate = (DateTime?)(null);
                }
                string mdStr = ar.ReadString();
                if (!string.IsNullOrEmpty(mdStr))
                {
                    DateTime dt = DateTime.MinValue;
                    if (DateTime.TryParseExact(mdStr, "dd-MM-yyyy", global::System.Globalization.CultureInfo.InvariantCulture, global::System.Globalization.DateTimeStyles.AllowLeadingWhite | global::System.Globalization.DateTimeStyles.AllowTrailingWhite, out dt))
                    {
                        ModifyDate = (DateTime?)(dt);
                    }
                    else
                    {
                        ModifyDate = (DateTime?)(null);
                    }
                }
                else
                {
                    ModifyDate = (DateTime?)(null);
                }
                Modifier = ar.ReadString();
            }
            // Only version-3 records carry the flags; for older ones they keep their previous
            // values.
            if (Version >= 3)
            {
                SuppressCreator = ar.ReadBoolean();
                CheckedIn = ar.ReadBoolean();
            }
        }
    }
}
