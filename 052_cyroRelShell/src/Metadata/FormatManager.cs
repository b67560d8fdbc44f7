/*
 * Supplies element format definitions by id, keeping them in a memory cache and as hidden files
 * under the local mirror root. The indexer first checks the cache. When online it then asks the
 * provider and writes the result to the mirror file; otherwise it reads the mirror file. Any
 * format found is cached for 15 minutes, and the file copy lets formats resolve while offline.
 */
using System;
using System.IO;
using System.Runtime.Caching;
using Nornenia.Unify.Common;
using cyroRel.API;
using cyroRel.Configuration;

namespace cyroRel.Shell.Metadata
{
    public class FormatManager
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(FormatManager));
        /// <summary>
        /// Gives zero-padded six-digit names, e.g. id 42 becomes format_000042.remote.
        /// </summary>
        private const string StoreFileNameTemplate = "format_{0:000000}.remote";
        private static readonly object locker = new object();

        [NonSerialized]
        protected ObjectCache cache = MemoryCache.Default;

        public FormatManager()
        {
        }

        public ElementFormat this[int formatId]
        {
            get
            {
                ElementFormat ef = cache["ef_" + formatId.ToString()] as ElementFormat;
                if (ef == null)
                {
                    // The static lock makes fetches from all FormatManager instances run one at a
                    // time.
                    lock (locker)
                    {
                        // If the call fails while online, the mirror file is not read, and null is
                        // returned without being cached.
                        if (!Worker.Instance.IsOffline && Worker.Instance.HierarchyProvider != null)
                        {
                            HierarchyProviderResult<ElementFormat> txEFResult = AsyncHelpers.RunSync<HierarchyProviderResult<ElementFormat>>(() => Worker.Instance.HierarchyProvider.ElementFormat_GetByIdAsync(formatId));
                            if (txEFResult.OperationResult == HierarchyProviderOperationResult.Success && txEFResult.Result != null)
                            {
                                ef = txEFResult.Result;
                                SaveMirrorFormat(ef);
                            }
                        }
                        else
                        {
                            ef = LoadMirrorFormat(formatId);
                        }

                        if (ef != null)
                        {
                            // Absolute expiry of 15 minutes; Add leaves any existing entry for the
                            // key in place.
                            cache.Add("ef_" + formatId.ToString(), ef, DateTimeOffset.Now.AddMinutes(15));
                        }
                    }
                }
                return ef;
            }
        }

        protected string GetStoreFilename(int formatId)
        {
            return Path.Combine(cyroRel.Shell.Worker.Instance.LocalMirrorRoot, string.Format(StoreFileNameTemplate, formatId));
        }

        protected void SaveMirrorFormat(ElementFormat ef)
        {
            if (ef == null)
            {
                log.MyError("ElementFormat cannot be null.", "SaveMirrorFormat");
                return;
            }

            try
            {
                string targetFile = GetStoreFilename(ef.Id);
                // WriteAllBytes throws on an existing hidden file, so the old copy is deleted
                // first.
                if (File.Exists(targetFile))
                {
                    log.Debug(() => "Overwriting ElementFormat at " + targetFile.ToStringEx());
                    File.Delete(targetFile);
                }
                else
                {
                    log.Debug(() => "Saving ElementFormat to " + targetFile.ToStringEx());
                }

                byte[] data = BaseMetadata.SerializeByte(ef);
                File.WriteAllBytes(targetFile, data);

                // Replaces all of the file's attributes with Hidden alone.
                File.SetAttributes(targetFile, FileAttributes.Hidden);
            }
            catch (Exception ex)
            {
                // Errors are logged and not rethrown; the indexer still caches the fetched format.
                log.Exception(ex, "While SaveMirrorFormat() for ef='" + ef.ToStringEx() + "'");
            }
        }

        protected ElementFormat LoadMirrorFormat(int formatId)
        {
            try
            {
                string sourceFile = GetStoreFilename(formatId);
                if (File.Exists(sourceFile))
                {
                    log.Info(() => "Reading ElementFormat from " + sourceFile.ToStringEx());
                    // A file that can't be deserialized is logged by the catch below, and null is
                    // returned.
                    return BaseMetadata.DeserializeByte<ElementFormat>(File.ReadAllBytes(sourceFile));
                }
                else
                {
                    log.Info(() => "Unfortunately file does not exist for loading ElementFormat from " + sourceFile.ToStringEx());
                }
            }
            catch (Exception ex)
            {
                log.Exception(ex, string.Format("While LoadMirrorFormat() for formatId='{0}'", formatId));
            }
            return null;
        }
    }
}
