/*
 * Loads the archive-link configuration section and turns it into a settings object for the content
 * server. The private constructor reads each value from the section and fills in defaults for the
 * certificate and temp folders. It creates the trace and temp directories on disk, builds one
 * repository object per configured repository and logs the resulting values. Callers get an
 * instance only through ReadConfig, which can pass cyroRel settings on to each repository. Apart
 * from trace and archiveList, the instance fields are readonly and set only during construction,
 * so a changed configuration needs a new instance.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Web;
using System.IO;
using cyroRel.Web.Secure;
using Nornenia.Archive;
using Nornenia.Config;
using Cryptography;

namespace BriveVan.ContentServer
{
    public class ArchiveLinkSettings
    {
        /// <summary>
        /// Logger named after the declaring type, so its entries can be filtered by class.
        /// </summary>
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public readonly string certificatePath;
        public readonly bool checkSignature;
        public readonly bool checkSignatureEncode;
        public readonly bool extendedEidCheck;
        public readonly string webViewUrl;
        public readonly string webViewName;
        public readonly bool webViewIP;
        public readonly string webViewImpersonation;
        public readonly string webViewSecret;
        public readonly string FallbackNTDomain;
        /// <summary>
        /// Stays null when the section has no URL encryption key, so callers must check for null
        /// before encrypting or decrypting retrieval URLs.
        /// </summary>
        public readonly UrlCrypter urlCrypt;
        public readonly bool singleContentDocuments;

        /// <summary>
        /// Keys are upper-cased repository names, so lookups must upper-case the name as well or
        /// they will miss.
        /// </summary>
        public readonly Dictionary<string, ArchiveLink.Repository> repositories;

        public readonly int maxCacheSize;
        /// <summary>
        /// Read from MaxCacheMinutes, so the value is in minutes.
        /// </summary>
        public readonly int maxCacheTime;
        public readonly string defaultDocProtection;
        public readonly string tempDir;
        public readonly string tracePath;
        public readonly int keepTraceDays;
        public readonly string configFile;

        public Trace trace;

        public IList<ArchiveInfo> archiveList;

        private ArchiveLinkSettings(CyroRelSettings ipSettings)
        {
            repositories = new Dictionary<string, ArchiveLink.Repository>();

            NorneniaConfigLoader<ArchiveLinkSection> loader = new NorneniaConfigLoader<ArchiveLinkSection>();
            ArchiveLinkSection section = loader.Load();
            this.certificatePath = section.CertificatePath;
            this.checkSignature = section.CheckSignature;
            this.checkSignatureEncode = section.CheckSignatureEncode;
            this.extendedEidCheck = section.ExtendedEidCheck;

            // With no configured path the default becomes the user's application-data folder plus
            // BriveVan.ContentServer\Certificates.
            if (string.IsNullOrEmpty(this.certificatePath))
            {
                string certPath = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                certPath = Path.Combine(certPath, "BriveVan.ContentServer");
                certPath = Path.Combine(certPath, "Certificates");
                this.certificatePath = certPath;
            }

            configFile = section.CurrentConfiguration.FilePath;
            tracePath = section.TracePath;
            keepTraceDays = section.KeepTraceDays;
            // The folder is created before the trace config is loaded so the configured trace
            // folder exists when trace.config is read from it.
            if (!string.IsNullOrEmpty(tracePath) && !Directory.Exists(tracePath)) { Directory.CreateDirectory(tracePath); }
            // Loaded before "\files" is appended below, so trace.config sits in the configured
            // folder while the trace output goes into its files subfolder.
            trace = Trace.LoadTraceConfig(tracePath + "\\trace.config");
            if (!string.IsNullOrEmpty(tracePath))
            {
                tracePath += "\\files";
                if (!Directory.Exists(tracePath)) { Directory.CreateDirectory(tracePath); }
            }

            // A "BriveVan" subfolder is always appended, so the configured folder itself is never
            // used directly for temporary files.
            if (string.IsNullOrEmpty(section.TempDirectory))
                tempDir = Path.Combine(Path.GetTempPath(), "BriveVan");
            else
                tempDir = Path.Combine(section.TempDirectory, "BriveVan");

            if (!Directory.Exists(tempDir)) { Directory.CreateDirectory(tempDir); }

            defaultDocProtection = section.DefaultDocProtection;

            webViewUrl = section.WebViewUrl;
            webViewName = section.WebViewName;
            webViewIP = section.WebViewIP;
            webViewImpersonation = section.WebViewImpersonation;
            webViewSecret = section.WebViewSecret;

            new Crypto(webViewSecret);

            if (!string.IsNullOrEmpty(section.SingleContentDocuments))
            {
                // bool.Parse accepts only "true" or "false" (any case) and throws FormatException
                // otherwise. When the attribute is absent the field keeps its default of false.
                singleContentDocuments = bool.Parse(section.SingleContentDocuments);
            }

            if (!string.IsNullOrEmpty(section.UrlEncryptionKey))
            {
                urlCrypt = new UrlCrypter(section.UrlEncryptionKey);
            }
            else
            {
                urlCrypt = null;
            }

            log.Info("Trace Path:          : " + (string.IsNullOrEmpty(tracePath) ? "<switched off>" : tracePath));
            log.Info("Trace enabled:       : " + trace.Enabled.ToString());
            log.Info("Temp Path:           : " + tempDir);
            log.Info("def. Doc-Prot        : " + defaultDocProtection);
            log.Info("Web Url              : " + webViewUrl);
            log.Info("Web Name             : " + webViewName);
            log.Info("Web IP               : " + webViewIP);
            log.Info("Web Impersonation    : " + webViewImpersonation);
            // Only whether a secret is set is logged, never its value.
            log.Info("Web Secret           : " + (string.IsNullOrEmpty(webViewSecret) ? "secret not used" : "secret used"));
            log.Info("Retr. Url Encrypted  : " + (urlCrypt == null ? "no" : "yes"));

            foreach (var r in section.Repositories)
            {
                var repo = new ArchiveLink.Repository(r, section, ipSettings, r.CyroRelIlm);
                // Dictionary.Add throws ArgumentException on a duplicate key. Two repositories
                // whose names differ only in case therefore stop the load.
                repositories.Add(repo.Name.ToUpper(), repo);
                log.InfoFormat("Adding Repository: {0} for Archive: {1} and Unit {2}", repo.Name, repo.ArchId, repo.UnitId);
            }

            this.maxCacheSize = section.MaxCacheSize;
            this.maxCacheTime = section.MaxCacheMinutes;
            this.FallbackNTDomain = section.FallbackNTDomain;
        }

        public static ArchiveLinkSettings ReadConfig(CyroRelSettings ipSettings)
        {
            return new ArchiveLinkSettings(ipSettings);
        }

        /// <summary>
        /// Builds the settings without cyroRel settings; each repository then receives null for
        /// them.
        /// </summary>
        public static ArchiveLinkSettings ReadConfig()
        {
            return ReadConfig(null);
        }

    }
}
