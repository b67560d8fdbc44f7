// Stand-in for tusdotnet (not served by any registry): the disk store. Each upload is a data file
// named by its id (no extension) in the store folder, with side files "<id>.uploadlength",
// "<id>.metadata" and "<id>.expiration".
using System.Globalization;
using tusdotnet.Interfaces;
using tusdotnet.Models;

namespace tusdotnet.Stores
{
    /// <summary>
    /// Unlike tusdotnet's own disk store, this one implements no checksum, concatenation or
    /// deferred-length store interface, so clients of this endpoint get none of those tus
    /// extensions and must give the upload length when they create a file.
    /// </summary>
    public class TusDiskStore : ITusStore, ITusCreationStore, ITusReadableStore, ITusTerminationStore, ITusExpirationStore
    {
        private readonly string directoryPath;
        private readonly bool deletePartialFilesOnConcat;

        public TusDiskStore(string directoryPath) : this(directoryPath, false)
        {
        }

        /// <param name="deletePartialFilesOnConcat">Kept for the callers; concatenation is not offered by this store.</param>
        public TusDiskStore(string directoryPath, bool deletePartialFilesOnConcat)
        {
            this.directoryPath = directoryPath ?? throw new ArgumentNullException(nameof(directoryPath));
            this.deletePartialFilesOnConcat = deletePartialFilesOnConcat;
        }

        private string DataPath(string fileId)
        {
            // Ids are made by this store (32 hex digits); anything else could leave the folder.
            if (string.IsNullOrEmpty(fileId) || fileId.IndexOfAny(new[] { '/', '\\', '.', ':' }) >= 0)
                throw new TusStoreException($"Invalid file id '{fileId}'");
            return Path.Combine(directoryPath, fileId);
        }

        private string SidePath(string fileId, string kind) => DataPath(fileId) + "." + kind;

        public async Task<long> AppendDataAsync(string fileId, Stream stream, CancellationToken cancellationToken)
        {
            var length = await GetUploadLengthAsync(fileId, cancellationToken) ?? throw new TusStoreException("Upload length is not set");
            await using var file = new FileStream(DataPath(fileId), FileMode.Append, FileAccess.Write, FileShare.Read);
            var offset = file.Length;
            var buffer = new byte[81920];
            long written = 0;
            int read;
            try
            {
                while ((read = await stream.ReadAsync(buffer, cancellationToken)) > 0)
                {
                    if (offset + written + read > length)
                        throw new TusStoreException($"Stream contains more data than the file's upload length. Stream data: {offset + written + read}, upload length: {length}.");
                    await file.WriteAsync(buffer.AsMemory(0, read), cancellationToken);
                    written += read;
                }
            }
            catch (OperationCanceledException)
            {
                // A broken request keeps what has arrived; the client resumes from there.
            }
            catch (IOException)
            {
            }
            return written;
        }

        public Task<bool> FileExistAsync(string fileId, CancellationToken cancellationToken)
        {
            return Task.FromResult(File.Exists(DataPath(fileId)));
        }

        public async Task<long?> GetUploadLengthAsync(string fileId, CancellationToken cancellationToken)
        {
            var path = SidePath(fileId, "uploadlength");
            if (!File.Exists(path))
                return null;
            var text = await File.ReadAllTextAsync(path, cancellationToken);
            return long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var length) ? length : null;
        }

        public Task<long> GetUploadOffsetAsync(string fileId, CancellationToken cancellationToken)
        {
            var info = new FileInfo(DataPath(fileId));
            return Task.FromResult(info.Exists ? info.Length : 0L);
        }

        public async Task<string> CreateFileAsync(long uploadLength, string metadata, CancellationToken cancellationToken)
        {
            Directory.CreateDirectory(directoryPath);
            var fileId = Guid.NewGuid().ToString("N");
            await File.WriteAllBytesAsync(DataPath(fileId), Array.Empty<byte>(), cancellationToken);
            await File.WriteAllTextAsync(SidePath(fileId, "uploadlength"), uploadLength.ToString(CultureInfo.InvariantCulture), cancellationToken);
            await File.WriteAllTextAsync(SidePath(fileId, "metadata"), metadata ?? string.Empty, cancellationToken);
            return fileId;
        }

        public async Task<string> GetUploadMetadataAsync(string fileId, CancellationToken cancellationToken)
        {
            var path = SidePath(fileId, "metadata");
            return File.Exists(path) ? await File.ReadAllTextAsync(path, cancellationToken) : null;
        }

        public Task<ITusFile> GetFileAsync(string fileId, CancellationToken cancellationToken)
        {
            return Task.FromResult<ITusFile>(File.Exists(DataPath(fileId)) ? new TusDiskFile(this, fileId, DataPath(fileId)) : null);
        }

        /// <summary>Removes the upload and its side files; an upload that is already gone is no error.</summary>
        public Task DeleteFileAsync(string fileId, CancellationToken cancellationToken)
        {
            foreach (var path in new[] { DataPath(fileId), SidePath(fileId, "uploadlength"), SidePath(fileId, "metadata"), SidePath(fileId, "expiration") })
            {
                if (File.Exists(path))
                    File.Delete(path);
            }
            return Task.CompletedTask;
        }

        public Task SetExpirationAsync(string fileId, DateTimeOffset expires, CancellationToken cancellationToken)
        {
            return File.WriteAllTextAsync(SidePath(fileId, "expiration"), expires.ToString("O", CultureInfo.InvariantCulture), cancellationToken);
        }

        public async Task<DateTimeOffset?> GetExpirationAsync(string fileId, CancellationToken cancellationToken)
        {
            var path = SidePath(fileId, "expiration");
            if (!File.Exists(path))
                return null;
            var text = await File.ReadAllTextAsync(path, cancellationToken);
            return DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var expires) ? expires : null;
        }

        /// <summary>Incomplete uploads whose expiration has passed.</summary>
        public async Task<IEnumerable<string>> GetExpiredFilesAsync(CancellationToken cancellationToken)
        {
            var result = new List<string>();
            if (!Directory.Exists(directoryPath))
                return result;
            foreach (var expirationFile in Directory.EnumerateFiles(directoryPath, "*.expiration"))
            {
                var fileId = Path.GetFileNameWithoutExtension(expirationFile);
                var expires = await GetExpirationAsync(fileId, cancellationToken);
                if (expires == null || expires > DateTimeOffset.UtcNow)
                    continue;
                var length = await GetUploadLengthAsync(fileId, cancellationToken);
                var offset = await GetUploadOffsetAsync(fileId, cancellationToken);
                if (length == null || offset < length)
                    result.Add(fileId);
            }
            return result;
        }

        public async Task<int> RemoveExpiredFilesAsync(CancellationToken cancellationToken)
        {
            var expired = (await GetExpiredFilesAsync(cancellationToken)).ToList();
            foreach (var fileId in expired)
                await DeleteFileAsync(fileId, cancellationToken);
            return expired.Count;
        }

        private sealed class TusDiskFile : ITusFile
        {
            private readonly TusDiskStore store;
            private readonly string path;

            public TusDiskFile(TusDiskStore store, string id, string path)
            {
                this.store = store;
                Id = id;
                this.path = path;
            }

            public string Id { get; }

            public Task<Stream> GetContentAsync(CancellationToken cancellationToken)
            {
                return Task.FromResult<Stream>(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete));
            }

            public async Task<Dictionary<string, Metadata>> GetMetadataAsync(CancellationToken cancellationToken)
            {
                return Metadata.Parse(await store.GetUploadMetadataAsync(Id, cancellationToken));
            }
        }
    }
}
