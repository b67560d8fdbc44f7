/*
 * Constant texts: SQL parameter markers, Oracle flag values, message formats and the keys of the
 * archive exception resources.
 */
namespace Nornenia
{
    public static class Strings
    {
        // Parameter markers: '@' for SQL Server and stored procedures, ':' for Oracle bind
        // variables; a bind variable whose name is a reserved word gets the suffix.
        public const string IDS_DBSTPARAMPREFIX = "@";
        public const string IDS_DBVAREXPRPARAMPREFIX = ":";
        public const string IDS_DBVAREXPRRESERVEDSUFFIX = "_";
        // Oracle returns 'Y'/'N' for flags.
        public const string IDS_ORACLEYES = "Y";
        /// <summary>
        /// A lower-case twin of IDS_ORACLEYES, so a check can accept the flag in either case.
        /// </summary>
        public const string IDS_ORACLEYESLC = "y";
        /// <summary>
        /// This is plain text and has no placeholder.
        /// </summary>
        public const string IDS_CONVSTRINGTOENUMNOENUM = "T must be an enumerated type";
        /// <summary>
        /// {0} takes the database type that was not recognised.
        /// </summary>
        public const string IDS_INVALIDDBSOURCETYPE = "Invalid database type: {0}";
        /// <summary>
        /// {0} is the database and {1} its type, in that order.
        /// </summary>
        public const string IDMSG_CONNSTRING = "Connecting to database {0} (type {1})";

        /// <summary>
        /// A dotted, namespace-style name that is held as a constant and not built at run time.
        /// </summary>
        public const string EXCEPTION_RESOURCES = "Nornenia.Archive.Exceptions";

        /// <summary>
        /// Each rstr constant below has a value equal to its own name, so the key text is exactly
        /// what is written. A key must change both the name and the value together to stay
        /// consistent.
        /// </summary>
        public const string rstrNorneniaSharedArchivCheckFailed = "rstrNorneniaSharedArchivCheckFailed";
        public const string rstrNorneniaSharedArchiveNotWritable = "rstrNorneniaSharedArchiveNotWritable";
        public const string rstrNorneniaSharedStoreNotFound = "rstrNorneniaSharedStoreNotFound";
        public const string rstrNorneniaSharedFileNotFound = "rstrNorneniaSharedFileNotFound";
        public const string rstrNorneniaSharedArchivBusy = "rstrNorneniaSharedArchivBusy";
        public const string rstrNorneniaSharedFileProtect = "rstrNorneniaSharedFileProtect";
        public const string rstrHsmCreateOp = "rstrHsmCreateOp";
        public const string rstrHsmArchiveOp = "rstrHsmArchiveOp";
        public const string rstrHsmRetriveOp = "rstrHsmRetriveOp";
        public const string rstrHsmDeleteOp = "rstrHsmDeleteOp";
        public const string rstrHsmDuplicateOp = "rstrHsmDuplicateOp";
        public const string rstrHsmExtendRetentionOp = "rstrHsmExtendRetentionOp";
        public const string rstrErrNorneniaDocCheckedOutError = "rstrErrNorneniaDocCheckedOutError";
        public const string rstrNorneniaHelperDocCheckedInError = "rstrNorneniaHelperDocCheckedInError";
        public const string rstrNorneniaHelperDocCheckedOutError = "rstrNorneniaHelperDocCheckedOutError";
        public const string rstrNorneniaArchiveContentNotFound = "rstrNorneniaArchiveContentNotFound";
    }
}

namespace NorneniaUtils.Consts { }

namespace NorneniaUtils.Lang { }
