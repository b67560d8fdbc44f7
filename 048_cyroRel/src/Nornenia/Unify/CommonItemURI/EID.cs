/*
 * Represents a document identifier with four parts: a location number, an archive number (0–4095),
 * an archive unit number (0–999) and a document id string. It converts the identifier to and from
 * two text forms. ToString gives the pipe form: hex location, hex archive, decimal unit and doc
 * id, separated by '|'. PathFormat gives the packed form, which runs the same digits together;
 * parsing spots it by the absence of pipes and splits it at fixed offsets 8, 11 and 14. The string
 * constructor and TextEid go through FromString and throw on bad text, while TryParse returns null
 * and also insists on a 20–30 character doc id. Equality, hashing, ordering and the binary,
 * protobuf and data-contract serializers all work from the same four fields.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.ComponentModel;
using ProtoBuf;

namespace Nornenia.Unify.CommonItemURI
{
    /// <summary>
    /// Attached to EID through the TypeConverter attribute, so type-descriptor lookups for EID use
    /// it to turn strings into identifiers and back.
    /// </summary>
    class EIDConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
            {
                return true;
            }
            return base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Parsing runs through EID(string). Malformed text therefore raises ArgumentException
            // or a Convert format or overflow exception rather than yielding null.
            if (value is string)
                return new EID((string)value);
            else
                return base.ConvertFrom(context, culture, value);

        }
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            // A value that is not an EID produces null instead of a string.
            if (destinationType == typeof(string))
                return (value as EID)?.ToString();
            else
                return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    [Serializable]
    [ProtoContract]
    [TypeConverter(typeof(EIDConverter))]
    public class EID : ISerializable, IComparable<EID>, IEquatable<EID>
    {
        /// <summary>
        /// Every numeric part is zero, which passes the archive and unit range checks in the
        /// constructor like any other instance.
        /// </summary>
        public static readonly EID Empty = new EID(0, 0, 0, "00000000000000000000000");

        /// <summary>
        /// Doc id that MakeColdFormEID puts in place of the current one.
        /// </summary>
        public const string DocIDColdForm = "19950505000000COLDFORM";

        /// <summary>
        /// Written as eight hex digits in both text forms. A negative value prints as its
        /// two's-complement hex, and Convert.ToInt32 with base 16 in FromString reads that back to
        /// the same number.
        /// </summary>
        [ProtoMember(1)]
        [XmlIgnore]
        [DataMember]
        public int Location; //32 bit 8 hexadecimal digits

        /// <summary>
        /// Kept within 0–4095 by CheckArchive and TryParse, so it always fits the three hex digits
        /// the text forms give it.
        /// </summary>
        [ProtoMember(2)]
        [XmlIgnore]
        [DataMember]
        public short Archive; //a - 12bit 3 hexadecimal

        /// <summary>
        /// Kept within 0–999 by CheckUnit and TryParse, so it always fits three zero-padded decimal
        /// digits.
        /// </summary>
        [ProtoMember(3)]
        [XmlIgnore]
        [DataMember]
        public short ArchiveUnit; //h - 10bit 3 digits

        /// <summary>
        /// The constructors do not check its length; only TryParse requires 20 to 30 characters.
        /// Null is printed as an empty string.
        /// </summary>
        [ProtoMember(4)]
        [XmlIgnore]
        [DataMember]
        public string DocID;

        /// <summary>
        /// Keeps location, archive and unit and swaps in DocIDColdForm; the constructor checks
        /// archive and unit again.
        /// </summary>
        public EID MakeColdFormEID()
        {
            return new EID(Location, Archive, ArchiveUnit, DocIDColdForm);
        }

        /// <summary>
        /// Non-throwing counterpart of FromString: any structural, digit or range problem returns
        /// null. It parses digits with ConvertFromBase instead of Convert, and it also rejects doc
        /// ids shorter than 20 or longer than 30 characters.
        /// </summary>
        public static EID TryParse(string eid)
        {
            int loc = 0;
            short arch = 0;
            short archUnit = 0;
            string docid = null;

            if (eid == null || string.IsNullOrEmpty(eid))
                return null;

            // Four pieces mean the pipe form and one piece means the packed form; any other count
            // is rejected.
            string[] parts = eid.Split("|".ToCharArray());
            if (parts.Length != 4)
            {
                // Invalid structure length. Might be an old style content link id (no pipes). Try it without pipes.
                //  Should be: 8 signs + 3 signs + 3 signs + 23 Digits + 1 empty = 38
                if (parts.Length != 1 || eid.Length < 14)
                    return null;

                // Everything after the fixed 14-character prefix is the doc id.
                docid = eid.Substring(14);
                if (docid.Length > docidMaxLen || docid.Length < docidMinLen)
                    return null;

                // Example: "0000001A02B007" followed by a 20-character doc id gives location 0x1A
                // = 26, archive 0x2B = 43 and unit 7. The read fails when the string is shorter
                // than a field needs.
                if (!TryRead32(eid, 0, 8, out loc)
                    || !TryRead16(eid, 8, 3, 16, out arch)
                    || !TryRead16(eid, 11, 3, 10, out archUnit))
                    return null;
            }
            else
            {
                // New style
                docid = parts[3];
                if (docid.Length > docidMaxLen || docid.Length < docidMinLen)
                    return null;

                // Location and archive are read as hex and the unit as decimal, matching the X8,
                // X3 and d3 formats used to write them.
                if (!ConvertFromBase(parts[0], 16, out loc)
                    || !ConvertFromBase(parts[1], 16, out arch)
                    || !ConvertFromBase(parts[2], 10, out archUnit))
                    return null;
            }

            // Same limits as CheckArchive and CheckUnit, but returning null instead of throwing.
            if (arch < 0 || arch > 0xFFF)
                return null;
            if (archUnit < 0 || archUnit > 999)
                return null;

            return new EID(loc, arch, archUnit, docid);
        }


        /// <summary>
        /// Text view of the identifier: reading calls ToString, and writing runs FromString, which
        /// throws on bad text and then leaves the fields unchanged. Since the fields carry
        /// XmlIgnore, this public read/write property is what an XmlSerializer writes and reads.
        /// </summary>
        public string TextEid
        {
            get
            {
                return ToString();
            }
            set
            {
                FromString(value);
            }
        }

        /// <summary>
        /// Everything is zero with a null doc id, and no range checks run.
        /// </summary>
        public EID()
        {
            Location = 0;
            Archive = 0;
            ArchiveUnit = 0;
            DocID = null;
        }

        /// <summary>
        /// Throws ArgumentException before any field is set when archive or unit is out of range.
        /// </summary>
        public EID(int locationID, short archiveID, short archiveUnitID, string DOCID)
        {
            CheckArchive(archiveID);
            CheckUnit(archiveUnitID);

            Location = locationID;
            Archive = archiveID;
            ArchiveUnit = archiveUnitID;
            DocID = DOCID;
        }

        public EID(int locationID, short archiveID, short archiveUnitID)
        {
            CheckArchive(archiveID);
            CheckUnit(archiveUnitID);

            Location = locationID;
            Archive = archiveID;
            ArchiveUnit = archiveUnitID;
            DocID = null;
        }

        /// <summary>
        /// Copies the fields of an existing EID without checking them again; a null argument throws
        /// NullReferenceException on the first field access.
        /// </summary>
        public EID(EID eid)
        {
            Location = eid.Location;
            Archive = eid.Archive;
            ArchiveUnit = eid.ArchiveUnit;
            DocID = eid.DocID;
        }

        /// <summary>
        /// Same location, archive and unit as the given EID, but with a different doc id.
        /// </summary>
        public EID(EID eid, string docid)
        {
            Location = eid.Location;
            Archive = eid.Archive;
            ArchiveUnit = eid.ArchiveUnit;
            DocID = docid;
        }

        /// <summary>
        /// Accepts both text forms; FromString describes the exceptions.
        /// </summary>
        public EID(string eid)
        {
            FromString(eid);
        }


        /// <summary>
        /// Packed form without separators. Example: location 26, archive 43, unit 7 and doc id D
        /// give "0000001A02B007D", which EID(string) and TryParse read back by fixed offsets.
        /// </summary>
        public string PathFormat()
        {
            return String.Format("{0:X8}{1:X3}{2:d3}{3}", Location, Archive, ArchiveUnit, DocID == null ? String.Empty : DocID);
        }

        /// <summary>
        /// Pipe form up to and including the separator before the doc id, for example
        /// "0000001A|02B|007|", so a doc id can be appended directly.
        /// </summary>
        public string Prefix()
        {
            return String.Format("{0:X8}|{1:X3}|{2:d3}|", Location, Archive, ArchiveUnit);
        }

        /// <summary>
        /// The same example gives "0000001A|02B|007|D".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0:X8}|{1:X3}|{2:d3}|{3}", Location, Archive, ArchiveUnit, DocID == null ? String.Empty : DocID);
        }

        /// <summary>
        /// Extracts only the doc id, using the same form detection as FromString. The numeric parts
        /// are not checked, and a string that is neither form throws ArgumentException.
        /// </summary>
        public static string DocIdFromEID(string eid)
        {
            string parts_buff = eid;
            string[] parts = eid.Split("|".ToCharArray());
            if (parts.Length != 4)
            {
                // Invalid structure length. Might be an old style content link id (no pipes). Try it without pipes.
                //  Should be: 8 signs + 3 signs + 3 signs + 23 Digits + 1 empty = 38
                if (parts.Length != 1 || eid.Length < 14)
                    throw new ArgumentException("string eid", "eid_format_error" + parts_buff);

                return eid.Substring(14);
            }
            return parts[3];
        }

        private static void CheckUnit(short valUnit)
        {
            if (valUnit < 0 || valUnit > 999)
                throw new ArgumentException("archiveUnit", "eid_format_error_archunit" + valUnit.ToString());
        }

        private static void CheckArchive(short valArch)
        {
            if (valArch < 0 || valArch > 4095)
                throw new ArgumentException("archive", "eid_format_error_arch" + valArch.ToString());
        }



        /// <summary>
        /// Parses into an int and narrows it to short; the caller range-checks the result
        /// afterwards.
        /// </summary>
        private static bool ConvertFromBase(string value, int radix, out short outValue)
        {
            int num;
            bool success = ConvertFromBase(value, radix, out num);
            outValue = (short)num;
            return success;
        }

        /// <summary>
        /// A character passing char.IsNumber counts as c - '0', and a letter counts as its distance
        /// from 'a' plus 10, ignoring case. Any other character, a digit value not below radix, or
        /// an empty string fails. Example: "02B" in base 16 goes 0, then 0*16+2 = 2, then 2*16+11 =
        /// 43.
        /// </summary>
        private static bool ConvertFromBase(string value, int radix, out int outValue)
        {
            outValue = 0;

            if (string.IsNullOrEmpty(value))
                return false;

            int result = 0;
            foreach (char c in value)
            {
                int val;
                if (char.IsNumber(c))
                    val = c - '0';
                else if (char.IsLetter(c))
                    val = char.ToLowerInvariant(c) - 'a' + 10;
                else
                    return false;

                if (val >= radix)
                    return false;

                result = radix * result + val;
            }
            outValue = result;
            return true;
        }

        /// <summary>
        /// Reads len hex characters starting at pos, failing rather than throwing when the string
        /// is too short.
        /// </summary>
        private static bool TryRead32(string strNum, int pos, int len, out int number)
        {
            number = 0;

            if (strNum.Length < pos + len)
                return false;

            return ConvertFromBase(strNum.Substring(pos, len), 16, out number);
        }

        // private method for reading number (16 bit) from string
        static bool TryRead16(string strNum, int pos, int len, int radix, out short number)
        {
            number = 0;
            // A string too short for the requested slice fails here, so Substring cannot throw.
            if (strNum.Length < pos + len)
                return false;

            string sub = strNum.Substring(pos, len);
            return ConvertFromBase(sub, radix, out number);
        }

        public static bool operator !=(EID a, EID b)
        {
            return !(a == b);
        }

        public static bool operator ==(EID a, EID b)
        {
            // If both are null, or both are same instance, return true.
            if (ReferenceEquals(a, b))
                return true;

            // If one is null, but not both, return false.
            if ((object)a == null || (object)b == null)
                return false;

            // Delegates to Equals(EID), so == compares location, archive, unit and doc id
            // (ignoring case), not references.
            return a.Equals(b);
        }

        /// <summary>
        /// Anything that is not an EID, null included, is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // If the passed object is null, return False
            EID o = obj as EID;
            if (o == null)
                return false;

            return Equals(o);
        }

        public bool Equals(EID cmp)
        {
            return EqualsEx(cmp, false);
        }

        /// <summary>
        /// Doc ids compare ignoring case under the current culture. With ignoreLocation, two ids
        /// from different locations match when everything else does.
        /// </summary>
        public bool EqualsEx(EID cmp, bool ignoreLocation)
        {
            if (cmp == null)
                return false;

            return (ignoreLocation || cmp.Location == Location)
                && cmp.Archive == Archive
                && cmp.ArchiveUnit == ArchiveUnit
                && String.Equals(cmp.DocID, DocID, StringComparison.CurrentCultureIgnoreCase);
        }

        /// <summary>
        /// Built from archive, unit and doc id only. Leaving out Location keeps the hash equal for
        /// ids that EqualsEx matches with ignoreLocation, and the case-insensitive string hash
        /// agrees with the doc id comparison. Example: archive 43 and unit 7 give 43 &lt;&lt; 16 =
        /// 2818048, plus 7 = 2818055, before the doc id hash is added.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = Archive;
            hash <<= 16;
            hash += ArchiveUnit;
            if (DocID != null && !String.IsNullOrEmpty(DocID))
                hash += StringComparer.CurrentCultureIgnoreCase.GetHashCode(DocID);

            return hash;
        }

        /// <summary>
        /// Orders by location, then archive, then unit, then doc id by ordinal comparison; a null
        /// other sorts before this instance.
        /// </summary>
        public int CompareTo(EID other)
        {
            if (other == null)
                return 1;

            int iRetVal = Location.CompareTo(other.Location);
            if (iRetVal != 0)
                return iRetVal;

            iRetVal = Archive.CompareTo(other.Archive);
            if (iRetVal != 0)
                return iRetVal;

            iRetVal = ArchiveUnit.CompareTo(other.ArchiveUnit);
            if (iRetVal != 0)
                return iRetVal;

            return String.Compare(DocID, other.DocID, StringComparison.Ordinal);
        }

        /// <summary>
        /// Shared by EID(string) and the TextEid setter. A bad digit throws FormatException, an
        /// oversized number throws OverflowException, and an out-of-range archive or unit throws
        /// ArgumentException. Fields are assigned only after all parsing and checks succeed, so a
        /// failed call leaves the instance unchanged.
        /// </summary>
        private void FromString(string eid)
        {
            int loc = 0;
            short arch = 0;
            short archUnit = 0;
            string docid = null;

            string[] parts = eid.Split("|".ToCharArray());
            if (parts.Length != 4)
            {
                // Invalid structure length. Might be an old style content link id (no pipes). Try it without pipes.
                //  Should be: 8 signs + 3 signs + 3 signs + 23 Digits + 1 empty = 38
                if (parts.Length != 1 || eid.Length < 14)
                    throw new ArgumentException("string eid", "eid_format_error" + eid);

                // Packed form: 8 hex digits of location, 3 hex digits of archive, 3 decimal digits
                // of unit, and the rest as doc id. With exactly 14 characters the doc id is empty.
                loc = Convert.ToInt32(eid.Substring(0, 8), 16);
                arch = Convert.ToInt16(eid.Substring(8, 3), 16);
                archUnit = Convert.ToInt16(eid.Substring(11, 3), 10);
                docid = eid.Substring(14);
            }
            else
            {
                // New style
                loc = Convert.ToInt32(parts[0], 16);
                arch = Convert.ToInt16(parts[1], 16);
                archUnit = Convert.ToInt16(parts[2], 10);
                docid = parts[3];
            }

            CheckArchive(arch);
            CheckUnit(archUnit);

            Location = loc;
            Archive = arch;
            ArchiveUnit = archUnit;
            DocID = docid;
        }

        /// <summary>
        /// Called by the runtime serializer with the keys GetObjectData writes; the values are
        /// taken as stored, without range checks.
        /// </summary>
        EID(SerializationInfo info, StreamingContext context)
        {
            Location = info.GetInt32("l");
            Archive = info.GetInt16("a");
            ArchiveUnit = info.GetInt16("u");
            DocID = info.GetString("d");
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("l", Location);
            info.AddValue("a", Archive);
            info.AddValue("u", ArchiveUnit);
            info.AddValue("d", DocID);
        }

        const int docidMaxLen = 30;
        const int docidMinLen = 20;
    }
}
