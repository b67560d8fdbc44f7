/*
 * Extends an archive-link repository with SAP connection and index-update settings for one
 * configured repository. Each connection value comes from the repository element and falls back to
 * the section-wide value when blank. Language, trace level and barcode document type then get
 * fixed defaults. The index and web-service update options come from the repository element alone.
 * The ILM settings passed to the base use the repository's own element only when it is actually
 * present in the file, otherwise the section's.
 */
using Nornenia.Config;

namespace BriveVan.ContentServer
{
    public class RepositoryDetail : ArchiveLink.Repository
    {
        public readonly string SapServer;
        public readonly string SapSysNr;
        public readonly string SapMsHost;
        public readonly string SapMsServ;
        public readonly string SapSysId;
        public readonly string SapGroup;
        public readonly string SapClient;
        public readonly string SapUser;
        public readonly string SapPass;
        public readonly string SapLang;
        public readonly string SapRouter;
        public readonly string SapTrace;
        public readonly string DocType;

        public readonly string IdxUpdateFunction;
        public readonly int IdxUpdateBulkSize;
        public readonly int IdxUpdateSkipHours;
        public readonly string WsUpdateUrl;
        public readonly string WsUpdateUser;
        public readonly string WsUpdatePass;
        public readonly string WsUpdateType;
        public readonly int WsUpdateBulkSize;
        public readonly int WsUpdateSkipHours;
        public readonly string SapFunctionModule;
        public readonly string SapSelectFields;
        public readonly int SapBulkSize;

        public RepositoryDetail(ArchiveLinkSection section, ArchiveLinkSection.Repository rep) 
            : base(rep, section, null, rep.CyroRelIlm != null && rep.CyroRelIlm.ElementInformation.IsPresent ? rep.CyroRelIlm : section.CyroRelIlm)
        {
            SapServer = PreferFirst(rep.SapServer, section.SapServer);
            SapSysNr = PreferFirst(rep.SapSysNr, section.SapSysNr);
            SapMsHost = PreferFirst(rep.SapMsHost, section.SapMsHost);
            SapMsServ = PreferFirst(rep.SapMsServ, section.SapMsServ);
            SapSysId = PreferFirst(rep.SapSysId, section.SapSysId);
            SapGroup = PreferFirst(rep.SapGroup, section.SapGroup);
            SapClient = PreferFirst(rep.SapClient, section.SapClient);
            SapUser = PreferFirst(rep.SapUser, section.SapUser);
            SapPass = PreferFirst(rep.SapPass, section.SapPass);
            SapLang = PreferFirst(rep.SapLang, section.SapLang);
            // bool.Parse throws on anything but "true" or "false". When both values are blank,
            // SingleContentDocuments keeps whatever the base set.
            var singleContentDocuments = PreferFirst(rep.SingleContentDocuments, section.SingleContentDocuments);
            if (!string.IsNullOrEmpty(singleContentDocuments))
            {
                this.SingleContentDocuments = bool.Parse(singleContentDocuments);
            }
            // The default is applied after the fallback, so "DE" is used only when both repository
            // and section leave the language blank.
            if (string.IsNullOrEmpty(SapLang))
                SapLang = "DE";
            SapRouter = PreferFirst(rep.SapRouter, section.SapRouter);
            SapTrace = PreferFirst(rep.SapTrace, section.SapTrace);
            if (string.IsNullOrEmpty(SapTrace))
                SapTrace = "0";
            DocType = PreferFirst(rep.BarcodeDocType, section.BarcodeDocType);
            if (string.IsNullOrEmpty(DocType))
                DocType = "FAX";

            // These options have no section-wide fallback; a repository that omits them gets the
            // element's own values.
            IdxUpdateFunction = rep.IdxUpdateFunction;
            IdxUpdateBulkSize = rep.IdxUpdateBulkSize;
            IdxUpdateSkipHours = rep.IdxUpdateSkipHours;
            WsUpdateUrl = rep.WsUpdateUrl;
            WsUpdateUser = rep.WsUpdateUser;
            WsUpdatePass = rep.WsUpdatePass;
            WsUpdateType = rep.WsUpdateType;
            WsUpdateBulkSize = rep.WsUpdateBulkSize;
            WsUpdateSkipHours = rep.WsUpdateSkipHours;
            SapFunctionModule = rep.SapFunctionModule;
            SapSelectFields = rep.SapSelectFields;
            SapBulkSize = rep.SapBulkSize;
        }

        /// <summary>
        /// Returns s1 unless it is null or empty. Example: ("", "X") gives "X", ("A", "X") gives
        /// "A", and (null, null) gives null.
        /// </summary>
        private static string PreferFirst(string s1, string s2)
        {
            if (string.IsNullOrEmpty(s1))
                return s2;
            else
                return s1;
        }

        public override string  ToString()
        {
            return base.ToString();
        }
    }
}
