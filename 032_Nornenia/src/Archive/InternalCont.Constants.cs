/*
 * Names here drop the constant's leading underscore, so _CON_CRDATE is "CON_CRDATE". The class is
 * internal to its assembly.
 */
namespace Nornenia.Archive
{
    internal partial class InternalCont
    {
    /// <summary>Built-in (pseudo) property names of a content (nested, so the name does not clash with Serilog.Core.Constants).</summary>
    internal static class Constants
    {
        public const string _METAFIELD_FOLIO = "FOLIO";
        public const string _DOC_SIZE = "DOC_SIZE";
        public const string _DOC_NAME = "DOC_NAME";
        /// <summary>
        /// These are the content-level creation and last-modified names, parallel to the
        /// document-level ones in IDocDescNames but in upper case with a CON_ prefix.
        /// </summary>
        public const string _CON_CRDATE = "CON_CRDATE";
        public const string _CON_CREATORID = "CON_CREATORID";
        public const string _CON_CREATORNAME = "CON_CREATORNAME";
        public const string _CON_VERSION = "CON_VERSION";
        public const string _CON_LMDATE = "CON_LMDATE";
        public const string _CON_LMUSERID = "CON_LMUSERID";
        public const string _CON_LMUSERNAME = "CON_LMUSERNAME";
        public const string _CON_LMMACHINE = "CON_LMMACHINE";
        public const string _CON_COLDFORM = "CON_COLDFORM";
        public const string _CON_EXTCOUNT = "CON_EXTCOUNT";
        public const string _FILEID = "FILEID";
        /// <summary>
        /// From here the constants carry a _USER_PROP_ prefix that their values lack;
        /// _USER_PROP_HSMID, for example, is just "HSMID".
        /// </summary>
        public const string _USER_PROP_HSMID = "HSMID";
        public const string _USER_PROP_INTERNAL_ORDER = "INTERNAL_ORDER";
        public const string _USER_PROP_EFORMTYPE = "EFORMTYPE";
        public const string _USER_PROP_CON_THUMB_EXT = "CON_THUMB_EXT";
        public const string _USER_PROP_CON_ACTION = "CON_ACTION";
        public const string _USER_PROP_CON_ACTION_PARAM = "CON_ACTION_PARAM";
        public const string _USER_PROP_ATTACHMENT_INDEX = "ATTACHMENT_INDEX";
        /// <summary>Property that names the content an OCR text belongs to.</summary>
        public const string _OCRCONTENT = "OCRCONTENT";
        /// <summary>
        /// These two OCR names also equal their constant names without the leading underscore.
        /// </summary>
        public const string _OCR_IDX = "OCR_IDX";
        public const string _OCRCONTENT_DEFAULT = "OCRCONTENT_DEFAULT";
    }
    }
}
