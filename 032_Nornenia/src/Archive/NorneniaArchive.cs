/*
 * Composite-format patterns name the seven tables of an archive unit in three schemes: with a
 * PAMAU_ prefix, with the bare unit name (NEWF), and with a caller-given prefix (PREFIX).
 */
namespace Nornenia.Archive
{
    /// <summary>Table-name patterns of an archive unit: {0} schema, {1} unit name (PREFIX: {1} prefix, {2} name).</summary>
    public static class NorneniaArchive
    {
        /// <summary>
        /// string.Format(_TAB_DESC, "ARC", "U1") gives "ARC.PAMAU_U1_DESC"; the same two arguments
        /// fit every pattern of this group.
        /// </summary>
        public const string _TAB_DESC = "{0}.PAMAU_{1}_DESC";
        public const string _TAB_CONT = "{0}.PAMAU_{1}_CONT";
        public const string _TAB_EXT = "{0}.PAMAU_{1}_EXT";
        public const string _TAB_DESCV = "{0}.PAMAU_{1}_DESCV";
        public const string _TAB_CONTV = "{0}.PAMAU_{1}_CONTV";
        public const string _TAB_EXTV = "{0}.PAMAU_{1}_EXTV";
        public const string _TAB_INFO = "{0}.PAMAU_{1}_INFO";

        /// <summary>
        /// The NEWF group adds no PAMAU_ part, so "ARC" and "U1" give "ARC.U1_DESC".
        /// </summary>
        public const string _TAB_DESC_NEWF = "{0}.{1}_DESC";
        public const string _TAB_CONT_NEWF = "{0}.{1}_CONT";
        public const string _TAB_EXT_NEWF = "{0}.{1}_EXT";
        public const string _TAB_DESCV_NEWF = "{0}.{1}_DESCV";
        public const string _TAB_CONTV_NEWF = "{0}.{1}_CONTV";
        public const string _TAB_EXTV_NEWF = "{0}.{1}_EXTV";
        public const string _TAB_INFO_NEWF = "{0}.{1}_INFO";

        /// <summary>
        /// The PREFIX group needs three arguments: "ARC", "P", "U1" give "ARC.P_U1_DESC", and
        /// string.Format throws FormatException if only two are passed.
        /// </summary>
        public const string _TAB_DESC_PREFIX = "{0}.{1}_{2}_DESC";
        public const string _TAB_CONT_PREFIX = "{0}.{1}_{2}_CONT";
        public const string _TAB_EXT_PREFIX = "{0}.{1}_{2}_EXT";
        public const string _TAB_DESCV_PREFIX = "{0}.{1}_{2}_DESCV";
        public const string _TAB_CONTV_PREFIX = "{0}.{1}_{2}_CONTV";
        public const string _TAB_EXTV_PREFIX = "{0}.{1}_{2}_EXTV";
        public const string _TAB_INFO_PREFIX = "{0}.{1}_{2}_INFO";
    }
}
