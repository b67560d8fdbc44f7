/*
 * Looks up ElementFormat objects by id. Each format is kept in the process-wide MemoryCache for 15
 * minutes and in a hidden file under the local mirror root for offline use. On a cache miss the
 * indexer takes a static lock, then fetches the format from the hierarchy provider and writes it
 * to disk when online, or reads the disk copy when offline. Whatever it finds is then cached. Disk
 * reads and writes log their failures and do not throw.
 */
using cyroRel.API;
using cyroRel.Utils;
using Nornenia.Unify.Common;
using Serilog;
using System;
using System.IO;
using System.Runtime.Caching;

namespace cyroRel.Shell.Common.Metadata
{
    /// <summary>
    /// Manages ElementFormat Cache
    /// </summary>
    public class FormatManager
    {
        private Worker CommonWorker => Worker.Instance;
        private bool IsOffline => Worker.Instance.IsOffline;

        [NonSerialized]
        protected ObjectCache cache = MemoryCache.Default;

        private IHierarchyProvider HierarchyProvider => CommonWorker.HierarchyProvider;

        private static readonly ILogger log = Log.ForContext<FormatManager>();
        private static readonly object locker = new object();
        /// <summary>
        /// Zero-padded to six digits: id 42 gives "format_000042.remote"; larger ids are written in
        /// full.
        /// </summary>
        private const string StoreFileNameTemplate = "format_{0:000000}.remote";

        #region Constructors
        public FormatManager() { }
        #endregion

        #region Public Members
        /// <summary>
        /// Get format with id and return from cache or db.
        /// </summary>
        /// <param name="formatId">Format id</param>
        /// <returns>Format</returns>
        public ElementFormat this[int formatId]
        {
            get
            {
                // Cache hits return without taking the lock.
                ElementFormat format = cache["ef_" + formatId.ToString()] as ElementFormat;
                if (format == null)
                {
                    lock (locker)
                    {
                        // Online, a failed or empty server result leaves format null; the disk
                        // copy is read only when offline or when no provider is set.
                        if (!IsOffline && HierarchyProvider != null)
                        {
                            var result = AsyncHelpers.RunSync(() => HierarchyProvider.ElementFormat_GetByIdAsync(formatId));
                            if (result.IsSuccess && result.Result != null)
                            {
                                format = result.Result;
                                // Store actual format to local
                                SaveMirrorFormat(format);
                            }
                        }
                        else
                        {
                            // Try to load from store
                            format = LoadMirrorFormat(formatId);
                        }
                        if (format != null)
                        {
                            // Expires 15 minutes after insertion regardless of use, and
                            // MemoryCache.Add leaves an existing entry under the same key in
                            // place. A null format is not cached, so the next read tries again.
                            cache.Add("ef_" + formatId.ToString(), format, DateTimeOffset.Now.AddMinutes(15), null);
                        }
                    }
                }
                return format;
            }
        }
        #endregion

        #region Protected Members
        protected string GetStoreFilename(int formatId)
        {
            // Files sit directly in the LocalMirrorRoot folder.
            return Path.Combine(CommonWorker.LocalMirrorRoot, string.Format(StoreFileNameTemplate, formatId));
        }

        /// <summary>
        /// Stores ElementFormat into binary file with hidden attribute to be used in offline mode.
        /// </summary>
        /// <param name="ef">ElementFormat to store</param>
        protected void SaveMirrorFormat(ElementFormat ef)
        {
            if (ef == null)
            {
                log.Error("ElementFormat cannot be null.");
                return;
            }
            try
            {
                string targetFile = GetStoreFilename(ef.Id);
                if (File.Exists(targetFile))
                {
                    log.Debug("Overwriting ElementFormat at {TargetFile}", targetFile);
                    // Deleted first because File.WriteAllBytes cannot open an existing hidden file
                    // for writing.
                    File.Delete(targetFile);
                }
                else
                {
                    log.Debug("Saving ElementFormat to {TargetFile}", targetFile);
                }
                var data = BaseMetadata.SerializeByte(ef);
                File.WriteAllBytes(targetFile, data);
                // SetAttributes replaces all attributes, leaving the file marked only Hidden.
                File.SetAttributes(targetFile, FileAttributes.Hidden);
            }
            catch (Exception ex)
            {
                // Failures are logged and otherwise ignored, so the caller still receives the
                // fetched format.
                log.Error(ex, "While SaveMirrorFormat() for ef={ElementFormat}", ef);
            }
        }

        /// <summary>
        /// Loads ElementFormat from binary file to be used in offline mode.
        /// </summary>
        /// <returns>Stored ElementFormat or null</returns>
        protected ElementFormat LoadMirrorFormat(int formatId)
        {
            try
            {
                string sourceFile = GetStoreFilename(formatId);
                if (File.Exists(sourceFile))
                {
                    log.Information("Reading ElementFormat from {SourceFile}", sourceFile);
                    // Any read or deserialization error is caught below and turns into a null
                    // result.
                    return BaseMetadata.DeserializeByte<ElementFormat>(File.ReadAllBytes(sourceFile));
                }
                else
                {
                    log.Information("Unfortunately file does not exist for loading ElementFormat from {SourceFile}", sourceFile);
                }
            }
            catch (Exception ex)
            {
                log.Error(ex, "While LoadMirrorFormat() for formatId={FormatId}", formatId);
            }
            return null;
        }
        #endregion
    }
}
