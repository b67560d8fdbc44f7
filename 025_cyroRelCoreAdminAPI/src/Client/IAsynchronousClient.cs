using System.Threading;
using System.Threading.Tasks;

using RestSharp;

namespace cyroRel.Core.AdminAPI.Client
{
    /// <summary>
    /// Provides a non-blocking (asynchronous) interface to interact with the API endpoints.
    /// </summary>
    public interface IAsynchronousClient
    {
        /// <summary>
        /// Sends a GET to the path relative to the base path; when configuration is null, the
        /// client's own settings apply.
        /// </summary>
        Task<ApiResponse<T>> GetAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends a POST; the body, headers and query come from options.
        /// </summary>
        Task<ApiResponse<T>> PostAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends a PUT built from options.
        /// </summary>
        Task<ApiResponse<T>> PutAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends a DELETE built from options.
        /// </summary>
        Task<ApiResponse<T>> DeleteAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends a HEAD; no body is expected, so the result's data is usually default.
        /// </summary>
        Task<ApiResponse<T>> HeadAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends an OPTIONS request built from options.
        /// </summary>
        Task<ApiResponse<T>> OptionsAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        /// <summary>
        /// Sends a PATCH built from options; the cancellation token aborts the wait.
        /// </summary>
        Task<ApiResponse<T>> PatchAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
