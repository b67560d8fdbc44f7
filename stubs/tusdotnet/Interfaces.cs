// Stand-in for tusdotnet (not served by any registry): the store and file interfaces.
using tusdotnet.Models;

namespace tusdotnet.Interfaces
{
    /// <summary>Core store: offsets, lengths and appending data.</summary>
    public interface ITusStore
    {
        Task<long> AppendDataAsync(string fileId, Stream stream, CancellationToken cancellationToken);
        Task<bool> FileExistAsync(string fileId, CancellationToken cancellationToken);
        Task<long?> GetUploadLengthAsync(string fileId, CancellationToken cancellationToken);
        Task<long> GetUploadOffsetAsync(string fileId, CancellationToken cancellationToken);
    }

    public interface ITusCreationStore
    {
        Task<string> CreateFileAsync(long uploadLength, string metadata, CancellationToken cancellationToken);
        Task<string> GetUploadMetadataAsync(string fileId, CancellationToken cancellationToken);
    }

    public interface ITusReadableStore
    {
        /// <summary>The file, or null when there is none of that id.</summary>
        Task<ITusFile> GetFileAsync(string fileId, CancellationToken cancellationToken);
    }

    public interface ITusTerminationStore
    {
        Task DeleteFileAsync(string fileId, CancellationToken cancellationToken);
    }

    public interface ITusExpirationStore
    {
        Task SetExpirationAsync(string fileId, DateTimeOffset expires, CancellationToken cancellationToken);
        Task<DateTimeOffset?> GetExpirationAsync(string fileId, CancellationToken cancellationToken);
        Task<IEnumerable<string>> GetExpiredFilesAsync(CancellationToken cancellationToken);
        Task<int> RemoveExpiredFilesAsync(CancellationToken cancellationToken);
    }

    /// <summary>An uploaded (or partly uploaded) file.</summary>
    public interface ITusFile
    {
        string Id { get; }
        Task<Stream> GetContentAsync(CancellationToken cancellationToken);
        Task<Dictionary<string, Metadata>> GetMetadataAsync(CancellationToken cancellationToken);
    }
}
