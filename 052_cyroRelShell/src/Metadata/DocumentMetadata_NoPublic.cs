/*
 * Backs the document metadata properties with a lazily resolved HierarchyDocument. Document is
 * looked up first in the shared cache, then deserialized from held bytes, then fetched from the
 * hierarchy provider when online, and each loaded result is added to the cache. FileName, Author
 * and Version prefer values set locally and otherwise read the document, while FileSize, Created
 * and Modified only read it and ignore writes. Assigning Document clears the serialized bytes, and
 * assigning bytes resolves a document when none is held.
 */
using System;
using Nornenia.Unify.Common;
using cyroRel.API;

namespace cyroRel.Shell.Metadata
{
    public partial class DocumentMetadata
    {
        private string _fileName = string.Empty;
        /// <summary>
        /// -1 marks the version as not yet known; the Version getter replaces it with the
        /// document's version on first read.
        /// </summary>
        private int _version = -1;
        private string _author;
        /// <summary>
        /// Serialized with the object while _document is excluded, so a deserialized instance
        /// rebuilds its document from these bytes in the Document getter.
        /// </summary>
        private byte[] _serializedDocument;

        [NonSerialized]
        private Nornenia.Unify.Common.HierarchyDocument _document;

        /// <summary>
        /// Reading Document here may start a cache lookup, a deserialization or a provider call;
        /// each property gets its default when none resolves.
        /// </summary>
        private T GetOrDefault<T>(Func<Nornenia.Unify.Common.HierarchyDocument, T> getValue, T defaultValue)
        {
            if (this.Document == null)
                return defaultValue;
            return getValue(this.Document);
        }

        #region Implementation of IDocumentMetadata

        public string FileName
        {
            // An empty local name counts as unset, so assigning string.Empty restores the
            // document's WebDavName.
            get { return !string.IsNullOrEmpty(_fileName) ? _fileName : GetOrDefault(d => d.WebDavName, string.Empty); }
            set { _fileName = value; }
        }

        public long FileSize
        {
            get { return GetOrDefault(d => d.FileSize, 0L); }
            // Writes have no effect; the size comes only from the document, or 0 when there is
            // none.
            set {  }
        }

        public DateTime Created
        {
            get { return GetOrDefault(d => d.CreationDate, DateTime.MinValue); }
            set {  }
        }
        public DateTime? Modified
        {
            // The cast gives the document's date and the null default one shared type T.
            get { return GetOrDefault(d => (DateTime?)d.ModifiedDate, null); }
            set {  }
        }

        public string Author
        {
            get { return !string.IsNullOrEmpty(_author) ? _author : GetOrDefault(d => d.CreatorName, string.Empty); }
            set { _author = value; }
        }

        public int Version
        {
            get
            {
                // The version is copied once, so later reads keep it until Version is set back to
                // -1, as refresh does.
                if (_version == -1 && Document != null)
                    _version = Document.Version;
                return _version;
            }
            set { _version = value; }
        }

        #endregion

        public byte[] SerializedDocument
        {
            get
            {
                // Built from _document, which the Document read in this condition has just
                // resolved.
                if (_serializedDocument == null && Document != null)
                    _serializedDocument = SerializeByte(_document);
                return _serializedDocument;
            }
            set
            {
                _serializedDocument = value;
                // Reading Document resolves a document at once when none is held, trying the cache
                // first and then these bytes.
                var doc = this.Document;
            }
        }

        [System.Xml.Serialization.XmlIgnore]
        public Nornenia.Unify.Common.HierarchyDocument Document
        {
            get
            {
                // Without an ItemUri nothing is loaded and null is returned.
                if (_document == null && !string.IsNullOrEmpty(this.ItemUri))
                {
                    // The cache is indexed by ItemUri; a hit skips the lock, the deserialization
                    // and any network call.
                    Nornenia.Unify.Common.HierarchyDocument doc = cache[ItemUri] as Nornenia.Unify.Common.HierarchyDocument;
                    if (doc != null)
                        _document = doc;
                    else
                        lock (locker)
                        {
                            // The lock object is static, so across all instances only one
                            // deserialization or provider fetch runs at a time.
                            if (_serializedDocument != null)
                            {
                                _document = DeserializeByte<HierarchyDocument>(_serializedDocument);
                                addCache(_document);
                            }
                            else if(!Worker.Instance.IsOffline && Worker.Instance.HierarchyProvider != null)
                            {
                                log.Debug(()=>string.Format("DocumentMetadata.Document_GetByItemUriAsync({0})", ItemUri));
                                var txDocumentResult = AsyncHelpers.RunSync<HierarchyProviderResult<HierarchyDocument>>(() => Worker.Instance.HierarchyProvider.Document_GetByItemUriAsync(this.ItemUri, false));
                                // On any other result _document stays null, and the next read
                                // tries again.
                                if (txDocumentResult.OperationResult == HierarchyProviderOperationResult.Success)
                                {
                                    _document = txDocumentResult.Result;
                                    addCache(_document);
                                }
                            }
                        }
                }
                return _document;
            }
            set
            {
                // Setting a document clears _serializedDocument, so the bytes are rebuilt from it.
                _document = value;
                _serializedDocument = null;
                // A null value is not cached, so a later read of Document may load a document
                // again by ItemUri.
                if (value != null)
                    addCache(_document);                
            }
        }
    }
}
