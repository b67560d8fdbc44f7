// Stand-in for tusdotnet (not served by any registry): CORS helper and file extensions.
using tusdotnet.Interfaces;

namespace tusdotnet.Helpers
{
    public static class CorsHelper
    {
        /// <summary>The tus response headers a browser client must be allowed to read.</summary>
        public static string[] GetExposedHeaders() => new[]
        {
            "Tus-Resumable", "Tus-Version", "Tus-Extension", "Tus-Max-Size",
            "Upload-Offset", "Upload-Length", "Upload-Metadata", "Upload-Expires", "Location"
        };
    }
}

namespace tusdotnet.Extensions
{
    public static class TusFileExtensions
    {
        /// <summary>True when all declared bytes of the upload have arrived.</summary>
        public static async Task<bool> IsCompleteAsync(this ITusFile file, ITusStore store, CancellationToken cancellationToken)
        {
            ArgumentNullException.ThrowIfNull(file);
            ArgumentNullException.ThrowIfNull(store);
            var length = await store.GetUploadLengthAsync(file.Id, cancellationToken);
            return length != null && await store.GetUploadOffsetAsync(file.Id, cancellationToken) == length;
        }
    }
}
