/*
 * Caches the boolean from an inner long-path alternate-mirror reader for a fixed time span, so
 * repeated Get or GetAsync calls within that window return the stored value without calling the
 * reader. Once the window has passed, the reader is queried again. If that query is cancelled, the
 * previous value is logged and kept. Either way, the expiry moves forward by Timeout. The sync and
 * async paths share one tuple field as their cache.
 */
using System;
using System.Threading.Tasks;

namespace cyroRel.API
{
    public class AlternateMirrorForLongPathNamesReaderCache : IAlternateMirrorForLongPathNamesReader
    {
        private static readonly log4net.ILog _log = log4net.LogManager.GetLogger("cyroRel.API.AlternateMirrorForLongPathNamesReaderCache");

        public static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(5);
        /// <summary>
        /// Holds the last value and its expiry time. The default expiry is DateTime.MinValue, so
        /// the first call always goes to the reader, and if that first read is cancelled the
        /// default false is returned.
        /// </summary>
        private (bool, DateTime) _cache;
        public TimeSpan Timeout { get; }
        public IAlternateMirrorForLongPathNamesReader Reader { get; }
        public IHierarchyProvider Provider => Reader.Provider;

        /// <summary>
        /// Builds the default reader around the provider. A null timeout falls back to
        /// DefaultTimeout, which is five seconds.
        /// </summary>
        public AlternateMirrorForLongPathNamesReaderCache(
            IHierarchyProvider provider, TimeSpan? timeout = default)
            : this(
                new AlternativeMirrorForLongPathNamesReader(provider),
                timeout)
        { }
        public AlternateMirrorForLongPathNamesReaderCache(
             IAlternateMirrorForLongPathNamesReader reader,
            TimeSpan? timeout = default)
        {
            Reader = reader ?? throw new ArgumentNullException(nameof(reader));
            Timeout = timeout ?? DefaultTimeout;
        }

        public bool Get()
        {
            var (value, expireTime) = _cache;
            if (DateTime.Now > expireTime)
            {
                // Only cancellation is caught here. Any other exception from the reader propagates
                // and leaves the cached tuple unchanged.
                try
                {
                    value = Reader.Get();
                }
                catch (OperationCanceledException ex)
                {
                    _log.Error($"AlternateMirrorForLongPathNamesMode took to long to read, use prev. value: {value}!", ex);
                }

                // The expiry is renewed even after a cancelled read, so a slow reader is not asked
                // again until Timeout has passed once more, five seconds with the default.
                expireTime = DateTime.Now + Timeout;
                _cache = (value, expireTime);

                return value;
            }
            else
            {
                return value;
            }
        }

        public async Task<bool> GetAsync()
        {
            var (value, expireTime) = _cache;
            if (DateTime.Now > expireTime)
            {
                try
                {
                    value = await Reader.GetAsync();
                }
                catch (OperationCanceledException ex)
                {
                    _log.Error($"AlternateMirrorForLongPathNamesMode took to long to read, use prev. value: {value}!", ex);
                }

                expireTime = DateTime.Now + Timeout;
                _cache = (value, expireTime);

                return value;
            }
            else
            {
                return value;
            }
        }
    }
}
