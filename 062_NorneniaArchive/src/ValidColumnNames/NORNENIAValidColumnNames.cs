/*
 * Lists column names in three enum pairs, for document, content and extension fields, with each
 * pair split into an Exclude set and a Query set. The document pair holds the same fifteen names
 * in the same order. In the content and extension pairs, the Query set is a subset of the Exclude
 * set.
 */
namespace Nornenia.Archive.ValidColumnNames
{
    class DocField
    {
        internal enum Exclude
        {
            DOCID,
            DOCCREATORID,
            DOCCREATORNAME,
            DOCCREATIONDATE,
            DOCCHECKOUTSTATUS,
            DOCCHECKOUTNAME,
            DOCCHECKOUTMACHINE,
            DOCVER,
            DOCLASTMODIFIEDDATE,
            DOCLASTMODIFIEDID,
            DOCLASTMODIFIEDNAME,
            DOCLASTMODIFIEDMACHINE,
            DOCCONTENTCOUNT,
            DOCDELETED,
            DOCCONCLUDEANNO
        }

        /// <summary>
        /// Same members and order as Exclude, so each name has the same numeric value in both
        /// enums.
        /// </summary>
        internal enum Query
        {
            DOCID,
            DOCCREATORID,
            DOCCREATORNAME,
            DOCCREATIONDATE,
            DOCCHECKOUTSTATUS,
            DOCCHECKOUTNAME,
            DOCCHECKOUTMACHINE,
            DOCVER,
            DOCLASTMODIFIEDDATE,
            DOCLASTMODIFIEDID,
            DOCLASTMODIFIEDNAME,
            DOCLASTMODIFIEDMACHINE,
            DOCCONTENTCOUNT,
            DOCDELETED,
            DOCCONCLUDEANNO
        }
    }

    class ContField
    {
        internal enum Exclude
        {
            DOCID,
            CONID,
            CONORIGINALSIZE,
            CONIMPORTNAME,
            CONCREATORID,
            CONCREATORNAME,
            CONCREATIONDATE,
            CONVER,
            DOCVER,
            CONLASTMODIFIEDDATE,
            CONLASTMODIFIEDID,
            CONLASTMODIFIEDNAME,
            CONLASTMODIFIEDMACHINE,
            CONEXTCOUNT,
            CONPROCID,
            CONLASTVALIDDOCVERBEFOREDEL,
            HSM_ID,
            HSFILEID
        }

        /// <summary>
        /// Leaves out DOCID, DOCVER, CONLASTVALIDDOCVERBEFOREDEL and HSFILEID from the Exclude
        /// list. Because DOCID heads the Exclude list, shared names get different numbers: CONID is
        /// 1 in Exclude but 0 in Query. Converting between the two enums must therefore go by name,
        /// not by casting the value.
        /// </summary>
        internal enum Query
        {
            CONID,
            CONORIGINALSIZE,
            CONIMPORTNAME,
            CONCREATORID,
            CONCREATORNAME,
            CONCREATIONDATE,
            CONVER,
            CONLASTMODIFIEDDATE,
            CONLASTMODIFIEDID,
            CONLASTMODIFIEDNAME,
            CONLASTMODIFIEDMACHINE,
            CONEXTCOUNT,
            CONPROCID,
            HSM_ID
        }
    }

    class ExtensionField
    {
        internal enum Exclude
        {
            EXTID,
            EXTTYPE,
            EXTORIGINALSIZE,
            EXTIMPORTNAME,
            EXTCREATIONDATE,
            EXTLASTMODIFIEDDATE,
            EXTLASTMODIFIEDID,
            EXTLASTMODIFIEDNAME,
            EXTLASTMODIFIEDMACHINE,
            EXTVER,
            HSM_ID,
            CONID,
            EXTSTOREID,
            EXTARCHIVEPATH,
            PAMLOCALSTORAGE,
            PAMLOCALCHECKSUM,
            HSFILEID
        }

        /// <summary>
        /// Ends at CONID, dropping EXTSTOREID, EXTARCHIVEPATH, PAMLOCALSTORAGE, PAMLOCALCHECKSUM
        /// and HSFILEID. The twelve shared names keep the same positions as in Exclude, so their
        /// numeric values match between the two enums.
        /// </summary>
        internal enum Query
        {
            EXTID,
            EXTTYPE,
            EXTORIGINALSIZE,
            EXTIMPORTNAME,
            EXTCREATIONDATE,
            EXTLASTMODIFIEDDATE,
            EXTLASTMODIFIEDID,
            EXTLASTMODIFIEDNAME,
            EXTLASTMODIFIEDMACHINE,
            EXTVER,
            HSM_ID,
            CONID
        }
    }
}
