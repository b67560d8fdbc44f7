// Added for the build (issue 12): the name tables of the archive model that the first commit reads
// and declares nowhere: built-in property names of contents (Constants) and documents
// (IDocumentDescription.IDocDescNames), the archive table-name patterns (NorneniaArchive), and the
// binary (de)serialisation names FileID uses. The values are written from the names (the schema
// scripts that held them are not in the repo); table patterns follow the "PAMAU_<unit>_DESC" form
// 006 names.
using System;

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
        public const string _USER_PROP_HSMID = "HSMID";
        public const string _USER_PROP_INTERNAL_ORDER = "INTERNAL_ORDER";
        public const string _USER_PROP_EFORMTYPE = "EFORMTYPE";
        public const string _USER_PROP_CON_THUMB_EXT = "CON_THUMB_EXT";
        public const string _USER_PROP_CON_ACTION = "CON_ACTION";
        public const string _USER_PROP_CON_ACTION_PARAM = "CON_ACTION_PARAM";
        public const string _USER_PROP_ATTACHMENT_INDEX = "ATTACHMENT_INDEX";
        /// <summary>Property that names the content an OCR text belongs to.</summary>
        public const string _OCRCONTENT = "OCRCONTENT";
        public const string _OCR_IDX = "OCR_IDX";
        public const string _OCRCONTENT_DEFAULT = "OCRCONTENT_DEFAULT";
    }
    }

    public partial interface IDocumentDescription
    {
        /// <summary>Built-in (pseudo) property names of a document.</summary>
        public static class IDocDescNames
        {
            public const string DocID = "DocID";
            public const string DocCreatorId = "DocCreatorId";
            public const string Creator = "Creator";
            public const string CreationDate = "CreationDate";
            public const string CheckOutStatus = "CheckOutStatus";
            public const string CheckOutUser = "CheckOutUser";
            public const string CheckOutMachine = "CheckOutMachine";
            public const string Version = "Version";
            public const string LastModifiedDate = "LastModifiedDate";
            public const string LastModifiedId = "LastModifiedId";
            public const string LastModifiedUser = "LastModifiedUser";
            public const string LastModifiedMachine = "LastModifiedMachine";
            public const string ContentsCount = "ContentsCount";
            public const string Deleted = "Deleted";
            public const string ExtensionExists = "ExtensionExists";
        }
    }

    /// <summary>Table-name patterns of an archive unit: {0} schema, {1} unit name (PREFIX: {1} prefix, {2} name).</summary>
    public static class NorneniaArchive
    {
        public const string _TAB_DESC = "{0}.PAMAU_{1}_DESC";
        public const string _TAB_CONT = "{0}.PAMAU_{1}_CONT";
        public const string _TAB_EXT = "{0}.PAMAU_{1}_EXT";
        public const string _TAB_DESCV = "{0}.PAMAU_{1}_DESCV";
        public const string _TAB_CONTV = "{0}.PAMAU_{1}_CONTV";
        public const string _TAB_EXTV = "{0}.PAMAU_{1}_EXTV";
        public const string _TAB_INFO = "{0}.PAMAU_{1}_INFO";

        public const string _TAB_DESC_NEWF = "{0}.{1}_DESC";
        public const string _TAB_CONT_NEWF = "{0}.{1}_CONT";
        public const string _TAB_EXT_NEWF = "{0}.{1}_EXT";
        public const string _TAB_DESCV_NEWF = "{0}.{1}_DESCV";
        public const string _TAB_CONTV_NEWF = "{0}.{1}_CONTV";
        public const string _TAB_EXTV_NEWF = "{0}.{1}_EXTV";
        public const string _TAB_INFO_NEWF = "{0}.{1}_INFO";

        public const string _TAB_DESC_PREFIX = "{0}.{1}_{2}_DESC";
        public const string _TAB_CONT_PREFIX = "{0}.{1}_{2}_CONT";
        public const string _TAB_EXT_PREFIX = "{0}.{1}_{2}_EXT";
        public const string _TAB_DESCV_PREFIX = "{0}.{1}_{2}_DESCV";
        public const string _TAB_CONTV_PREFIX = "{0}.{1}_{2}_CONTV";
        public const string _TAB_EXTV_PREFIX = "{0}.{1}_{2}_EXTV";
        public const string _TAB_INFO_PREFIX = "{0}.{1}_{2}_INFO";
    }

    public abstract partial class NorneniaArchiveAccess
    {
        /// <summary>Binary DataContract form (Serialize) of a value, with the registered known types.</summary>
        public static byte[] SerializeToBinary<T>(T value) => Serialize(value);

        public static T DeserializeFromBinary<T>(byte[] data) => Deserialize<T>(data);
    }

    public partial struct FileID
    {
        /// <summary>True while the id is empty, that is the file has not been stored yet.</summary>
        public bool Changed => IsEmpty();
    }

#if !NETFRAMEWORK
    /// <summary>URL-token Base64 as System.Web.HttpServerUtility writes it (.NET Framework only), for FileID strings.</summary>
    internal static class HttpServerUtility
    {
        public static string UrlTokenEncode(byte[] input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            if (input.Length < 1) return string.Empty;
            string b64 = Convert.ToBase64String(input);
            int end = b64.Length;
            while (end > 0 && b64[end - 1] == '=') end--;
            var chars = b64.Substring(0, end).Replace('+', '-').Replace('/', '_');
            return chars + (b64.Length - end).ToString();
        }

        public static byte[] UrlTokenDecode(string input)
        {
            if (input == null) throw new ArgumentNullException(nameof(input));
            if (input.Length < 1) return new byte[0];
            int pad = input[input.Length - 1] - '0';
            if (pad < 0 || pad > 10) return null;
            string b64 = input.Substring(0, input.Length - 1).Replace('-', '+').Replace('_', '/') + new string('=', pad);
            return Convert.FromBase64String(b64);
        }
    }
#endif
}
