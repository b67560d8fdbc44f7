/*
 * Wraps an EID together with CMIS version information and converts between that pair and the
 * string object IDs used by the API. TryParse splits an optional trailing "-N" or "-PN" suffix off
 * the ID and parses the rest with EID.TryParse. ToString writes the same suffix back. An ID with
 * no suffix is read as a version series. The Parsed Properties forward straight to the wrapped
 * Eid.
 */
using System;
using Nornenia;
using Nornenia.Archive;

namespace cyroRel.DORMELIA.CMIS.Common
{
    public class CmisEID
    {
        #region Constructors

        public CmisEID(EID eid,
                       bool isPwc = false,
                       int version = 0,
                       bool isVersionSeries = false)
        {
            Eid             = eid;
            IsPwc           = isPwc;
            Version         = version;
            IsVersionSeries = isVersionSeries;
        }

        #endregion

        #region Serialized Properties

        public EID Eid { get; set; }
        public bool IsPwc { get; set; }
        /// <summary>
        /// Zero means no version. This is what a suffix-free ID or ToVersionSeries produces.
        /// </summary>
        public bool HasVersion => Version > 0;
        public int Version { get; set; }

        public bool IsVersionSeries { get; set; }

        #endregion

        #region Parsed Properties

        public int Location => Eid.Location;
        public short Archive => Eid.Archive;
        public short ArchiveUnit => Eid.ArchiveUnit;
        public string DocID => Eid.DocID;

        #endregion

        #region Operations

        /// <summary>
        /// Returns null instead of throwing for empty input, a non-numeric suffix, or an EID that
        /// does not parse. Examples: "X-3" gives version 3; "X-p2" gives a PWC with version 2,
        /// since the P is case-insensitive; "X" gives a version series with version 0.
        /// </summary>
        public static CmisEID? TryParse(string strEid)
        {
            if (string.IsNullOrEmpty(strEid))
            {
                return null;
            }

            bool isPwc = false;
            int version = 0;
            bool isVersionSeries = false;

            int lastMinus = strEid.LastIndexOf('-');

            // Only text after the last '-' counts as the version. A '-' at index 0 is not treated
            // as a separator.
            if (lastMinus > 0)
            {
                string strVersion = strEid.Substring(lastMinus + 1);
                strEid = strEid.Substring(0, lastMinus);

                if (strVersion.StartsWith("P", StringComparison.OrdinalIgnoreCase))
                {
                    isPwc = true;
                    strVersion = strVersion.Substring(1);
                }

                if (!int.TryParse(strVersion, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out version))
                {
                    return null;
                }
            }
            else
            {
                isVersionSeries = true;
            }

            EID? eid = EID.TryParse(strEid);

            if (eid == null)
            {
                return null;
            }

            return new CmisEID(eid, isPwc, version, isVersionSeries);
        }

        public string AsString => ToString();

        public string EidAsString => Eid.PathFormat();

        /// <summary>
        /// Same text as EidAsString: the path form without any version suffix.
        /// </summary>
        public string VersionSeriesId => Eid.PathFormat();

        public void ToVersionSeries()
        {
            IsVersionSeries = true;
            IsPwc = false;
            Version = 0;
        }

        /// <summary>
        /// A non-PWC with Version 0 prints as the bare path, which TryParse reads back as a version
        /// series.
        /// </summary>
        public override string ToString()
        {
            if (IsPwc)
            {
                return Eid.PathFormat() + "-P" + Version.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            if (Version == 0)
            {
                return Eid.PathFormat();
            }

            return Eid.PathFormat() + "-" + Version.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        #endregion
    }
}
