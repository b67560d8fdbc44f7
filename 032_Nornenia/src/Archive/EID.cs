using System;
using System.Text;
using System.Linq;
using System.Diagnostics;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using Nornenia.Archive;

namespace Nornenia.Archive
{
    /// <summary>
    /// Represents key of document container and document archive entity.
    /// It is composed of location, archive, archive unit, and document id components.
    /// </summary>
    /// <remarks>
    /// ### Eid string format
    ///     oooooooo-aaa-uuu-dddddddddddddddddddddddddddddd
    ///     - 8-digit hexadecimal number location
    ///     - 3-digit hexadecimal number archive
    ///     - 3-digit decimal number archive unit
    ///     - document id
    /// 
    /// ### EidValueConverter
    /// The registered component can be used in this way ([more informations here](https://docs.microsoft.com/en-us/dotnet/framework/wcf/diagnostics/wcf-xml-and-message-logging#converting-objects-to-and-from-strings)). In the example, the obj variable is converted to string. The string value can contain EID.
    /// ``` cs
    /// var converter = TypeDescriptor.GetConverter(obj);
    /// var str = converter.ConvertFrom(location);
    /// ```
    /// </remarks>
    [Serializable]
    [System.ComponentModel.TypeConverter(typeof(EidValueConverter))]
    [DebuggerStepThrough]
    public partial class EID : ISerializable,
        IComparable<EID>, IEquatable<EID>
    {
        /// <summary>
        /// The docID of a cold form EID document
        /// </summary>
        public const string DocIDColdForm = "19950505000000COLDFORM";
        /// <summary>
        /// The maximum length of a DocID
        /// </summary>
        private const int MaxDocIDLength = 30;
        /// <summary>
        /// The minimum length of a DocID
        /// </summary>
        private const int MinDocIDLength = 20;

        /// <summary>
        /// Document location
        /// </summary>
        /// <value>Document location id</value>
        [XmlIgnore]
        [DataMember]
        public int Location;

        /// <summary>
        /// Document archive
        /// </summary>
        /// <value>Document archive id</value>
        [DataMember]
        [XmlIgnore]
        public short Archive;

        /// <summary>
        /// Archive unit
        /// </summary>
        /// <value>Document archive unit id</value>
        [DataMember]
        [XmlIgnore]
        public short ArchiveUnit;

        /// <summary>
        /// Document unique identifier
        /// </summary>
        /// <value>Document id</value>
        [DataMember]
        [XmlIgnore]
        public string DocID;

        /// <summary>
        /// Leaves DocID null rather than empty, so ToString renders an empty document id part and
        /// GetHashCode adds no DocID term.
        /// </summary>
        public EID()
        {
            Location = 0;
            Archive = 0;
            ArchiveUnit = 0;
            DocID = null;
        }

        /// <param name="locationID">Document location unique identifier</param>
        /// <param name="archiveID">Document archive unique identifier</param>
        /// <param name="archiveUnitID">Document archive unit unique identifier</param>
        /// <param name="DOCID">Document unique identifier</param>
        /// <exception cref="NorneniaArgumentException">Throws when archive id is out of range 0..4095 or archive unit id is out of range 0..999</exception>
        public EID(int locationID, short archiveID, short archiveUnitID, string DOCID)
        {
            // Range checks run before any field is assigned, so a failing check throws without
            // leaving a half-built instance.
            CheckVerifyEIDArchive(archiveID);
            CheckVerifyEIDArchiveUnit(archiveUnitID);

            Location = locationID;
            Archive = archiveID;
            ArchiveUnit = archiveUnitID;
            DocID = DOCID;
        }

        /// <param name="locationID">Document location unique identifier</param>
        /// <param name="archiveID">Document archive unique identifier</param>
        /// <param name="archiveUnitID">Document archive unit unique identifier</param>
        /// <exception cref="NorneniaArgumentException">Throws when archive id is out of range 0..4095 or archive unit id is out of range 0..999</exception>
        public EID(int locationID, short archiveID, short archiveUnitID)
        {
            CheckVerifyEIDArchive(archiveID);
            CheckVerifyEIDArchiveUnit(archiveUnitID);

            Location = locationID;
            Archive = archiveID;
            ArchiveUnit = archiveUnitID;
            DocID = null;
        }

        /// <param name="eid">EID document from which location, archive and archive unit components are copied</param>
        public EID(EID eid)
        {
            // Throws NullReferenceException when eid is null; there is no guard here.
            Location = eid.Location;
            Archive = eid.Archive;
            ArchiveUnit = eid.ArchiveUnit;
            DocID = eid.DocID;
        }

        /// <param name="eid">EID document from which location, archive and archive unit components are copied</param>
        /// <param name="docid">Document unique identifier</param>
        public EID(EID eid, string docid)
        {
            Location = eid.Location;
            Archive = eid.Archive;
            ArchiveUnit = eid.ArchiveUnit;
            DocID = docid;
        }

        /// <summary>
        /// Create instance of EID document with values parsed from <be>eid</be> string parameter.
        /// </summary>
        /// <param name="eid">string eid document - values</param>
        /// <exception cref="NorneniaArgumentException">Throws when eid string is not valid</exception>
        public EID(string eid)
        {
            AssignFromString(eid);
        }

        /// <summary>
        /// Represents serialization methods interface implementation.
        /// </summary>
        /// <param name="info">Serialization information object</param>
        /// <param name="context">Streaming context</param>
        private EID(SerializationInfo info, StreamingContext context)
        {
            Location = info.GetInt32("Location");
            Archive = info.GetInt16("Archive");
            ArchiveUnit = info.GetInt16("ArchiveUnit");
            DocID = info.GetString("DocID");
        }

        /// <summary>
        /// Represents "empty" EID eid document.
        /// </summary>
        public static readonly EID Empty = new EID(0, 0, 0, "");

        /// <summary>
        /// Creates eid cold form. Use only in rare situations.
        /// </summary>
        /// <returns>EID</returns>
        public EID MakeColdFormEID()
        {
            // Repeats the DocIDColdForm value; both must change together.
            return new EID(Location, Archive, ArchiveUnit, "19950505000000COLDFORM");
        }

        /// <summary>
        /// Try to parse eid document from string.
        /// </summary>
        /// <param name="eid">EID parameter as string</param>
        /// <returns>EID if is parsed, otherwise null</returns>
        public static EID TryParse(string eid)
        {
            int location = 0;
            short archive = 0;
            short archiveUnit = 0;
            string docId = null;

            // Null and empty input return null instead of throwing, unlike the string constructor.
            if (String.IsNullOrEmpty(eid))
            {
                return null;
            }

            var split = eid.Split(SplitChar.ToCharArray());
            var cntSplit = split.Length;

            if (cntSplit != 4)
            {
                // The compact form has no separators: 8 hex location digits, 3 hex archive digits,
                // 3 decimal unit digits, then the document id from index 14. For example
                // 0000018000a005DOCID... gives location 0x180, archive 0xa, unit 5.
                if (cntSplit == 1 && eid.Length >= 14)
                {
                    docId = eid.Substring(14);
                    // The document id must be 20 to 30 characters in both forms; the string
                    // constructor does not apply this rule.
                    if (docId.Length > MaxDocIDLength || docId.Length < MinDocIDLength)
                    {
                        return null;
                    }
                    // Length was already checked to be at least 34 here, so these slices cannot
                    // run past the end.
                    if (!TryParseHex(eid, 0, 8, out location)
                        || !TryParseHex(eid, 8, 3, 16, out archive)
                        || !TryParseHex(eid, 11, 3, 10, out archiveUnit))
                    {
                        return null;
                    }
                }
                else
                {
                    return null;
                }
            }
            else
            {
                docId = split[3];

                if (docId.Length > MaxDocIDLength || docId.Length < MinDocIDLength)
                {
                    return null;
                }

                // The unit is decimal while location and archive are hex, matching the text format
                // the constructor parses.
                if (!TryParseHex(split[0], 16, out location) ||
                    !TryParseHex(split[1], 16, out archive) ||
                    !TryParseHex(split[2], 10, out archiveUnit))
                {
                    return null;
                }
            }

            // Parsed values can overflow short silently, so the range check is made after parsing
            // rather than relying on the cast.
            if (archive < 0 || archive > 4095)
            {
                return null;
            }

            if (archiveUnit < 0 || archiveUnit > 999)
            {
                return null;
            }

            return new EID(location, archive, archiveUnit, docId);
        }

        /// <summary>
        /// Getter and setter for eid string format
        /// </summary>
        public string TextEid
        {
            get { return ToString(); }
            // Throws on invalid text, like the string constructor, and does not validate the
            // document id length.
            set
            {
                AssignFromString(value);
            }
        }

        /// <summary>
        /// New string representation of path format.
        /// </summary>
        /// <returns>New string representation of path format: 29F001/0A3/019_DOCID</returns>
        public string PathFormat()
        {
            // The unit is printed in hex here although it is parsed as decimal, so unit 19 appears
            // as 013; this string cannot be fed back to TryParse.
            return string.Format("{0:x8}/{1:x3}/{2:x3}_{3}", Location, Archive, ArchiveUnit, DocID ?? string.Empty);
        }

        /// <summary>
        /// Prefix determining the main part of the EID for the groupping
        /// </summary>
        /// <returns>New string representation of format: 00000180-a00-000</returns>
        public string Prefix()
        {
            // Same first three parts as ToString, so Prefix plus "-" plus DocID equals ToString.
            return string.Format("{0:x8}-{1:x3}-{2:d3}", Location, Archive, ArchiveUnit);
        }

        /// <summary>
        /// Creates string representation of EID document.
        /// </summary>
        /// <returns>String representation of EID document: 2d54f80e-a00-000-0000000000000031</returns>
        public override string ToString()
        {
            // x8, x3 and d3 pad with zeros; an archive above 0xfff or a unit above 999 cannot occur
            // after the range checks, so the width stays fixed. The unit is printed in decimal, as
            // parsing reads it.
            return string.Format("{0:x8}-{1:x3}-{2:d3}-{3}", Location, Archive, ArchiveUnit, DocID ?? string.Empty);
        }

        /// <summary>
        /// Delete prefix from the EID to get the DocID.
        /// </summary>
        /// <param name="eid">A string of eid to get the DocID</param>
        public static string DocIdFromEID(string eid)
        {
            // Throws NullReferenceException on null input; unlike TryParse this returns the
            // document id without any length check.
            var split = eid.Split(SplitChar.ToCharArray());

            if (split.Length != 4)
            {
                // Inputs shorter than 14 characters cannot hold the fixed-width prefix of the
                // compact form.
                if (split.Length != 1 || eid.Length < 14)
                {
                    throw new NorneniaArgumentException("ParamConvert", LangString.CreateOwnRes("eidinvalid", eid));
                }
                return eid.Substring(14);
            }
            return split[3];
        }

        #region [EID converters]
        private static void CheckVerifyEIDArchiveUnit(short archiveUnitID)
        {
            //verifies range
            if (archiveUnitID < 0 || archiveUnitID > 999)
            {
                throw new NorneniaArgumentException("ParamConvert", LangString.CreateOwnRes("archiveUnitInvalid", archiveUnitID));
            }
        }

        private static void CheckVerifyEIDArchive(short archiveID)
        {
            if (archiveID < 0 || archiveID > 4095)
            {
                throw new NorneniaArgumentException("ParamConvert", LangString.CreateOwnRes("archiveInvalid", archiveID));
            }
        }

        /// <summary>
        /// The cast keeps only the low 16 bits, so large values wrap; callers must range-check the
        /// result.
        /// </summary>
        private static bool TryParseHex(string value, int toBase, out short result)
        {
            int intResult = 0;
            var success = TryParseHex(value, toBase, out intResult);
            result = (short)intResult;
            return success;
        }

        private static bool TryParseHex(string value, int toBase, out int result)
        {
            result = 0;

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            var targetInt = 0;

            foreach (var digit in value)
            {
                var v = 0;
                // char.IsNumber also accepts non-ASCII digits, whose value after subtracting '0'
                // is usually at least the base and is then rejected.
                if (char.IsNumber(digit))
                {
                    v = digit - '0';
                }
                else if (char.IsLetter(digit))
                {
                    // Any letter maps relative to 'a', so 'g' gives 16 and fails for base 16;
                    // non-Latin letters give out-of-range values that fail the base check only
                    // when they are large enough, otherwise they pass with a negative or odd
                    // value.
                    v = char.ToLowerInvariant(digit) - 'a' + 10;
                }
                else
                {
                    return false;
                }

                if (v >= toBase)
                {
                    return false;
                }

                // No overflow check; a long digit string wraps around int silently. For example
                // "ff" in base 16 gives 16*15+15 = 255.
                targetInt = toBase * targetInt + v;
            }

            result = targetInt;

            return true;
        }

        /// <summary>
        /// Returns false instead of throwing when the string is too short for the requested slice.
        /// </summary>
        private static bool TryParseHex(string eid, int startIndex, int length, out int result)
        {
            result = 0;
            if (eid.Length < startIndex + length)
            {
                return false;
            }
            return TryParseHex(eid.Substring(startIndex, length), 16, out result);
        }

        private static bool TryParseHex(string eid, int startIndex, int length, int toBase, out short result)
        {
            result = 0;
            if (eid.Length < startIndex + length)
            {
                return false;
            }
            return TryParseHex(eid.Substring(startIndex, length), toBase, out result);
        }
        #endregion

        #region [ EIDdoc operators ]

        /// <summary>
        /// Compare if EIDs are different
        /// </summary>
        /// <param name="a">EID part of equasion</param>
        /// <param name="b">EID part of equasion</param>
        /// <returns>Return false if EIDs are the same</returns>
        public static bool operator !=(EID a, EID b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Compare if two EIDs are the same
        /// </summary>
        /// <param name="a">EID part of equasion</param>
        /// <param name="b">EID part of equasion</param>
        /// <returns>Return true if EIDs are the same</returns>
        public static bool operator ==(EID a, EID b)
        {
            // If both are null, or both are same instance, return true.
            if ((object)a == (object)b)
            {
                return true;
            }

            // If one is null, but not both, return false.
            if ((object)a == null)
            {
                return false;
            }

            if ((object)b == null)
            {
                return false;
            }

            return a.Equals(b);
        }

        /// <summary>
        /// Determines whether the specified <see cref="EID"/> is equal to this instance.
        /// Comparison is based on location, archive, archive unit and index values.
        /// </summary>
        /// <param name="obj">The object to compare with the current object.</param>
        /// <returns>
        /// <c>true</c> if the specified <see cref="EID"/> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            EID cast = obj as EID;

            if (cast == null)
            {
                return false;
            }

            return this.Equals(cast);
        }

        /// <summary>
        /// Determines whether the specified EID document is equal to current EID, including the location equallity.
        /// </summary>
        /// <param name="cmp">The eid compare.</param>
        /// <returns>
        ///   <c>true</c> if the specified EID document is equal to current EID; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(EID cmp)
        {
            return this.EqualsEx(cmp, false);
        }

        /// <summary>
        /// Determines whether the specified EID document is equal to current EID.
        /// </summary>
        /// <param name="cmp">The eid compare.</param>
        /// <param name="ignoreLocation">if set to <c>true</c> [ignore location].</param>
        /// <returns>
        ///   <c>true</c> if the specified EID document is equal to current EID; otherwise, <c>false</c>.
        /// </returns>
        public bool EqualsEx(EID cmp, bool ignoreLocation)
        {
            if (cmp == null)
                return false;
            // Location is skipped entirely when ignoreLocation is true, so the same document in
            // two locations then compares equal.
            if (ignoreLocation || (cmp.Location == this.Location))
            {
                if ((cmp.Archive == this.Archive) && (cmp.ArchiveUnit == this.ArchiveUnit))
                    return string.Equals(cmp.DocID, this.DocID, StringComparison.CurrentCultureIgnoreCase);
            }
            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
        /// </returns>
        public override int GetHashCode()
        {
            // Location is not part of the hash, which keeps it consistent with EqualsEx ignoring
            // location. For example archive 0xa, unit 5 gives 0xa0005 before the DocID hash is
            // added.
            int cKod = Archive;

            cKod <<= 16;
            cKod += ArchiveUnit;
            if (!String.IsNullOrEmpty(DocID))
                cKod += StringComparer.CurrentCultureIgnoreCase.GetHashCode(DocID);
            return cKod;
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and returns an
        /// integer that indicates whether the current instance precedes, follows, or occurs
        /// in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">An object to compare with this instance.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. The return value has these meanings:
        /// Value
        /// Meaning
        /// Less than zero
        /// This instance precedes <paramref name="other"/> in the sort order.
        /// Zero
        /// This instance occurs in the same position in the sort order as <paramref name="other"/>.
        /// Greater than zero
        /// This instance follows <paramref name="other"/> in the sort order.
        /// </returns>
        public int CompareTo(EID other)
        {
            // A null instance sorts before any EID.
            if (other == null)
            {
                return 1;
            }

            var result = Location.CompareTo(other.Location);
            if (result != 0)
                return result;

            result = Archive.CompareTo(other.Archive);
            if (result != 0)
                return result;

            result = ArchiveUnit.CompareTo(other.ArchiveUnit);
            if (result != 0)
                return result;

            // Culture-sensitive and case-sensitive, unlike Equals, so CompareTo can be nonzero for
            // instances that Equals reports as equal.
            return String.Compare(DocID, other.DocID);
        }
        #endregion

        /// <summary>
        /// Parses Eid from string representation.
        /// </summary>
        /// <param name="eid">string document - parameter</param>
        /// <exception cref="NorneniaArgumentException">Throws when eid have not valid values</exception>
        private void AssignFromString(string eid)
        {
            int locationID = 0;
            short archiveID = 0;
            short archiveUnitID = 0;
            string docID = null;

            // Throws NullReferenceException on null input before any validation.
            var split = eid.Split(SplitChar.ToCharArray());

            if (split.Length != 4)
            {
                if (split.Length != 1 || eid.Length < 14)
                {
                    throw new NorneniaArgumentException("ParamConvert", LangString.CreateOwnRes("eidinvalid", eid));
                }

                // Convert throws FormatException or OverflowException on bad digits, not
                // NorneniaArgumentException as the documentation states, and Substring throws when the
                // text is shorter than 14 characters.
                locationID = Convert.ToInt32(eid.Substring(0, 8), 16);
                archiveID = Convert.ToInt16(eid.Substring(8, 3), 16);
                archiveUnitID = Convert.ToInt16(eid.Substring(11, 3), 10);
                docID = eid.Substring(14);
            }
            else
            {
                locationID = Convert.ToInt32(split[0], 16);
                archiveID = Convert.ToInt16(split[1], 16);
                archiveUnitID = Convert.ToInt16(split[2], 10);
                docID = split[3];
            }

            // Fields are assigned only after both checks pass, so a failed parse leaves the
            // instance unchanged when called through TextEid.
            CheckVerifyEIDArchive(archiveID);
            CheckVerifyEIDArchiveUnit(archiveUnitID);

            this.Location = locationID;
            this.Archive = archiveID;
            this.ArchiveUnit = archiveUnitID;
            this.DocID = docID;
        }

        #region Implementation of ISerializable

        /// <summary>
        /// Implementation of ISerializable interface - stores data as key value pair to serialization object.
        /// </summary>
        /// <param name="info">Serialization object</param>
        /// <param name="context">Streaming context</param>
        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Key names must match those read by the private deserialization constructor.
            info.AddValue("Location", Location);
            info.AddValue("Archive", Archive);
            info.AddValue("ArchiveUnit", ArchiveUnit);
            info.AddValue("DocID", DocID);
        }

        #endregion
    }
}
