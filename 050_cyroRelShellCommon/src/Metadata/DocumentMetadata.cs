using cyroRel.API;
using cyroRel.Common;
using cyroRel.Resources;
using cyroRel.Shell.Common.Sync;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.Caching;
using System.Windows.Forms;

namespace cyroRel.Shell.Common.Metadata
{
    /// <summary>
    /// Document Metadata
    /// </summary>
    [Serializable]
    public class DocumentMetadata : BaseMetadata, IDocumentMetadata
    {
        private string _fileName = string.Empty;
        private string _author;
        private int _version = -1;
        private byte[] _serializedDocument;
        [NonSerialized]
        private HierarchyDocument _document;
        internal bool _downloading = false;

        private Worker CommonWorker => Worker.Instance;
        private bool IsOffline => Worker.Instance.IsOffline;

        private IHierarchyProvider HierarchyProvider => CommonWorker.HierarchyProvider;
        
        private static readonly ILogger log = Log.ForContext<DocumentMetadata>();
        private static readonly object locker = new object();

        /// <summary>
        /// Default Constructor
        /// </summary>
        public DocumentMetadata()
        {
            if (HierarchyProvider != null && HierarchyProvider.Configuration != null)
            {
                EnvironmentName = HierarchyProvider.Configuration.EnvironmentName;
            }
        }

        /// <summary>
        /// Initializing constructor
        /// </summary>
        /// <param name="doc">HierarchyDocument reference</param>
        public DocumentMetadata(HierarchyDocument doc) : this()
        {
            ItemUri = doc.ItemUri;
            Document = doc;
        }

        /// <summary>
        /// Initializing constructor
        /// </summary>
        /// <param name="itemUri">Document's ItemUri</param>
        public DocumentMetadata(string itemUri) : this()
        {
            ItemUri = itemUri;
        }

        /// <summary>
        /// Returns a value taken from Document or the default value if there is no Document
        /// </summary>
        private T GetOrDefault<T>(Func<HierarchyDocument, T> getValue, T defaultValue)
        {
            if (Document == null)
                return defaultValue;
            return getValue(Document);
        }

        #region Getter Setter
        /// <summary>
        /// FileName that needs to be displayed, gets value from Document or Document's WebdavName
        /// </summary>
        public string FileName
        {
            get
            {
                // An explicitly set name wins. When the name is empty it falls back to the
                // document's WebDavName, and an empty string is returned when there is no
                // document.
                if (string.IsNullOrEmpty(_fileName))
                {
                    return GetOrDefault(d => d.WebDavName, string.Empty);
                }
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }

        /// <summary>
        /// FileSize that needs to be displayed, gets value from Document
        /// </summary>
        public long FileSize
        {
            get
            {
                return GetOrDefault(d => d.FileSize, 0);
            }
            // Property have to be implemented but there is no need to use the value.
            set
            {

            }
        }

        /// <summary>
        /// Document Creation date, gets value from Document
        /// </summary>
        public DateTime Created
        {
            get
            {
                return GetOrDefault<DateTime>(d => d.CreationDate, DateTime.MinValue);
            }
            // Property have to be implemented but there is no need to use the value.
            set
            {

            }
        }

        /// <summary>
        /// Document modified date, gets value from Document
        /// </summary>
        public DateTime? Modified
        {
            get
            {
                return GetOrDefault(d => (DateTime?)d.ModifiedDate, null);
            }
            // Property have to be implemented but there is no need to use the value.
            set
            {

            }
        }

        /// <summary>
        /// Document Author, gets value from Document
        /// </summary>
        public string Author
        {
            get
            {
                if (string.IsNullOrEmpty(_author))
                {
                    return GetOrDefault(d => d.CreatorName, string.Empty);
                }
                return _author;
            }
            set
            {
                _author = value;
            }
        }

        /// <summary>
        /// Document version, gets value from Document
        /// </summary>
        public int Version
        {
            get
            {
                // -1 means not loaded yet. Once Document is available, the first read copies its
                // version and keeps it.
                if (_version == -1 && Document != null)
                    _version = Document.Version;
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        /// <summary>
        /// Serialized document in byte
        /// </summary>
        public byte[] SerializedDocument
        {
            get
            {
                if (_serializedDocument == null && Document != null)
                {
                    // The bytes are created on first read and kept, so later changes inside
                    // Document are not reflected until refresh or setting Document clears them.
                    _serializedDocument = SerializeByte(Document);
                }
                return _serializedDocument;
            }
            set
            {
                _serializedDocument = value;
                // Reading Document here loads the instance from the new bytes at once, through the
                // cache, the bytes or the server, so it is not loaded lazily later.
                _ = Document;
            }
        }

        /// <summary>
        /// HierarchyDocument
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public HierarchyDocument Document
        {
            get
            {
                if (_document == null)
                {
                    if (!string.IsNullOrEmpty(ItemUri))
                    {
                        // A cache hit comes first and skips the lock. The cache is keyed by
                        // ItemUri and is shared by every metadata instance for the same item.
                        HierarchyDocument document = cache[ItemUri] as HierarchyDocument;
                        if (document != null)
                        {
                            _document = document;
                        }
                        else
                        {
                            // The lock is static, so every DocumentMetadata shares it. Bytes are
                            // deserialized and server fetches run one at a time across all
                            // instances.
                            lock (locker)
                            {
                                // Stored bytes win over a server call. This lets an instance
                                // restored from serialization rebuild its document when offline.
                                if (_serializedDocument != null)
                                {
                                    _document = DeserializeByte<HierarchyDocument>(_serializedDocument);
                                    addCache(_document);
                                }
                                else
                                {
                                    if (!IsOffline && HierarchyProvider != null)
                                    {
                                        log.Debug("DocumentMetadata.Document_GetByItemUriAsync({ItemUri})", ItemUri);
                                        // This blocks the calling thread until the server answers.
                                        // If the call fails, _document stays null and the next
                                        // read tries again.
                                        var result = AsyncHelpers.RunSync(() => HierarchyProvider.Document_GetByItemUriAsync(ItemUri, false));
                                        if (result.IsSuccess)
                                        {
                                            _document = result.Result;
                                            addCache(_document);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                return _document;
            }
            set
            {
                _document = value;
                // The stored bytes are cleared too, so SerializedDocument is rebuilt from the new
                // document.
                _serializedDocument = null;
                // A null value clears the field but leaves the cache alone. The next read can then
                // pick the old document back up from the cache under ItemUri.
                if (value != null)
                    addCache(_document);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Provide document preview from server. When offline or no preview exists the file icon is returned.
        /// </summary>
        /// <returns>Thumbnail image for document or file icon if none exist.</returns>
        public Bitmap GetThumbnailPreview()
        {
            if (!IsOffline)
            {
                try
                {
                    // Any failure here is logged, and the file icon below is returned instead.
                    var result = AsyncHelpers.RunSync(() => HierarchyProvider.Document_GetThumbnailAsync(ItemUri));
                    if (result.IsSuccess && result.Result != null && result.Result.Length > 0)
                    {
                        using (var ms = new MemoryStream(result.Result))
                        using (var img = Image.FromStream(ms))
                        {
                            // GDI+ may keep reading from the stream, so an independent copy is
                            // returned before the stream is disposed.
                            return new Bitmap(img);
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error(ex, "GetThumbnailPreview() failed");
                }
            }
            return cyroRel.API.IconCreator.GetFileIcon(FileName, cyroRel.Common.IconCreator.IconSize.Large, false).ToBitmap();
        }

        /// <summary>
        /// Refresh document metadata from server and update cached metadata
        /// </summary>
        public override void refresh()
        {
            base.refresh();
            // All lazily filled state is cleared, so the next read fetches the document again.
            // Setting the values to -1 and empty brings back the "not loaded" fallbacks.
            _document = null;
            _serializedDocument = null;
            Version = -1;
            FileName = string.Empty;
            Author = string.Empty;
        }

        /// <summary>
        /// Converts MailBoxDocument to HierarchyDocument
        /// </summary>
        /// <param name="mail">MailBoxDocument instance</param>
        /// <returns>HierarchyDocument</returns>
        public static HierarchyDocument ConvertMailBoxDocumentToHierarchyDocument(MailBoxDocument mail)
        {
            // Missing received and modified dates become DateTime.MinValue. Mail header fields are
            // carried over as extra fields.
            return new HierarchyDocument
            {
                ItemUri = mail.ItemURI,
                WebDavName = mail.WebDavName,
                FileSize = mail.FileSize,
                CreationDate = mail.Mail_ReceivedDate ?? DateTime.MinValue,
                Extension = Path.GetExtension(mail.WebDavName),
                ImportName = Path.GetFileNameWithoutExtension(mail.WebDavName),
                Version = mail.Version,
                ModifiedDate = mail.ModifiedDate,
                ExtraFields = new Dictionary<DocumentField, HierarchyItemExtraField> { { DocumentField.FROM, new TextExtraField { Value = mail.Mail_FROM } },
                                        { DocumentField.TO, new TextExtraField { Value = mail.Mail_TO } },
                                        { DocumentField.CC, new TextExtraField { Value = mail.Mail_CC } },
                                        { DocumentField.BCC, new TextExtraField { Value = mail.Mail_BCC } },
                                        { DocumentField.SUBJECT, new TextExtraField { Value = mail.Mail_Subject } },
                                        { DocumentField.ARCHIVEID, new TextExtraField { Value = mail.ArchiveID.ToString() } },
                                        { DocumentField.ATTACH, new NumberExtraField { Value = mail.AttachmentCount } }}
            };
        }

        /// <summary>
        /// Downloads the document into the local mirror and shows a cancellable progress dialog. It
        /// returns the mirror path on success or when no sync is needed, and null on cancel or
        /// failure. When offline it returns the given path unchanged.
        /// </summary>
        public string DownloadItem(string mirrorPath)
        {
            if (mirrorPath == null)
            {
                throw new ArgumentNullException(nameof(mirrorPath));
            }

            try
            {
                if (IsOffline)
                {
                    // return virtual local file, cannot provide mirror file
                    return mirrorPath;
                }

                // Rewrites the given path into the mirror location for this item before any file
                // is touched.
                mirrorPath = CommonWorker.CreateValidMirrorPath(mirrorPath, ItemUri, null);
                log.Information("DownloadItem({MirrorPath})", mirrorPath);

                // The flag stays true while the download runs. It is reset on every normal exit
                // but not when an exception reaches the outer catch.
                _downloading = true;
                if (Syncer.ShouldSyncFileToMirror(mirrorPath, true))
                {
                    ProgressBackgroundWorker pbw = new ProgressBackgroundWorker()
                    {
                        CanShowProgress = true,
                        CanCancel = true,
                        Caption = Localization.Shell_DownloadingCaption,
                        Description = String.Format(Localization.Shell_DownloadingMessage, FileName)
                    };
                    if (pbw.Run(delegate (ProgressBackgroundWorker sender)
                    {
                        try
                        {
                            // Any existing copy may be read-only, so its attributes are cleared
                            // before deleting it.
                            if (File.Exists(mirrorPath))
                            {
                                File.SetAttributes(mirrorPath, FileAttributes.Normal);
                                File.Delete(mirrorPath);
                            }
                            Syncer.CreateMirrorFolder(Path.GetDirectoryName(mirrorPath));
                            // The ".ignore" marker file is created next to the target for the
                            // length of the download and is deleted on every path below.
                            File.Create(mirrorPath + ".ignore").Close();
                        }
                        catch (Exception ex)
                        {
                            log.Error(ex, "DownloadItem({MirrorPath}).FileCreate failed", mirrorPath);
                        }
                        // download
                        CommonWorker.DownloadFile(mirrorPath, ItemUri, new Progress<int>(sender.ReportProgress), true);
                        return null;
                    }) == ProgressBackgroundWorkerStatus.Succeeded)
                    {
                        File.Delete(mirrorPath + ".ignore");

                        // mark file synced
                        Syncer.MarkFileSynced(mirrorPath, this, false);
                        CommonWorker.NotifyUpdated(mirrorPath);

                        _downloading = false;

                        // return mirror file
                        return mirrorPath;
                    }
                    else
                    {
                        File.Delete(mirrorPath + ".ignore");
                        _downloading = false;

                        return null;
                    }
                }
                else
                {
                    File.Delete(mirrorPath + ".ignore");
                    _downloading = false;

                    return mirrorPath;
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "DownloadItem() failed");
                // Every error ends with a warning box on the calling thread and a null return.
                MessageBox.Show(string.Format(cyroRel.Resources.Localization.Failure_OpenDocument, FileName), "cyroRel", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return null;
        }
        #endregion
    }
}
