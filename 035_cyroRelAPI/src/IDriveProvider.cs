using cyroRel.Common;
using cyroRel.Common.Drive;
using cyroRel.Common.GRPC;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.API
{
	/// <summary>
	/// Resolves storage ids as well as listing, watching, reading and writing drive items.
	/// </summary>
	public interface IDriveProvider :
		IStorageIdResolver
	{
		/// <summary>
		/// Finds all files and folders that have the specified id as their parent asynchronously.
		/// </summary>
		/// <param name="id">The unique identifier of the parent DriveItem.</param>
		/// <param name="userCancellationToken">A <see cref="CancellationToken"/> that propagates a notification that to cancel a remote operation.</param>
		/// <returns>An <see cref="IAsyncEnumerable{T}"/> containing the metadata of the children.</returns>
		IAsyncEnumerable<Metadata> Drive_FindChildren(DriveItemId id, string[] rootItemUris, CancellationToken userCancellationToken = default);

		/// <summary>
		/// Receives all changes in the repository, including files and folders. The changes are streamed back to the method caller.
		/// </summary>
		/// <param name="filter">Filter to apply to the watcher, null for no filter.</param>
		/// <param name="userCancellationToken">A <see cref="CancellationToken"/> that propagates a notification that to cancel a remote operation.</param>
		/// <returns>An <see cref="IAsyncEnumerable{T}"/> that will respond to file or folder changes in the repository.</returns>
		IAsyncEnumerable<ChangedNotification> Drive_WatchChanges(ItemUriFilter? filter = null, CancellationToken userCancellationToken = default);

		/// <summary>
		/// Gets the metadata for the specified item by its unique identifier.
		/// </summary>
		/// <param name="id">The unique identifier of the item.</param>
		/// <returns>The metadata of the item, or null if the file or folder does not exist.</returns>
		Task<Metadata?> Drive_GetMetadata(DriveItemId id, string[] rootItemUris);

		/// <summary>
		/// Uploads a file to the Drive service.
		/// </summary>
		/// <param name="id">The unique identifier of the file to upload.</param>
		/// <param name="content">The content of the file to upload as a stream. The stream will be closed by this method after upload.</param>
		/// <param name="userCancellationToken">A <see cref="CancellationToken"/> that propagates a notification that to cancel a remote operation.</param>
		/// <returns>Returns the metadata of the uploaded file.</returns>
		Task<FileMetadata> Drive_UploadFile(DriveItemId id, string[] rootItemUris, Stream content, CancellationToken userCancellationToken = default);

		/// <summary>
		/// Downloads a range of bytes from the specified file in the Drive API.
		/// </summary>
		/// <param name="id">The ID of the file to download.</param>
		/// <param name="offset">The starting offset of the byte range to download.</param>
		/// <param name="length">The number of bytes to download.</param>
		/// <param name="metadataETag">The last metadata etag received, defaults to <see langword="null"/>.</param>
		/// <param name="contentETag">The last content etag received, defaults to <see langword="null"/>.</param>
		/// <param name="mode">Determines when the metadata is returned.</param>
		/// <param name="userCancellationToken">A <see cref="CancellationToken"/> that propagates a notification that to cancel a remote operation.</param>
		/// <returns>A tuple containing the downloaded file's metadata and the downloaded bytes.</returns>
		Task<(FileMetadata Metadata, byte[] Bytes)> Drive_DownloadFile(DriveItemId id, long offset, long length, GetMetadataMode mode = GetMetadataMode.ReturnMetadataOnContentMatch, string? metadataETag = null, string? contentETag = null, CancellationToken userCancellationToken = default);
	}
}
