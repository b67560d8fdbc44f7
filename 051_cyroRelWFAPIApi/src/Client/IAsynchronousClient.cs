/*
 * Declares one awaitable method per HTTP verb. Each takes a path, RequestOptions, an optional
 * configuration and a cancellation token, and completes with an ApiResponse<T> whose body is typed
 * as T.
 */
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// Asynchronous HTTP calls made by the generated *Api classes.
    /// </summary>
    public interface IAsynchronousClient
    {
        /// <summary>
        /// The default token is CancellationToken.None, so a call made without a token cannot be
        /// cancelled through it; configuration defaults to null when omitted.
        /// </summary>
        Task<ApiResponse<T>> GetAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<ApiResponse<T>> PostAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<ApiResponse<T>> PutAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<ApiResponse<T>> DeleteAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<ApiResponse<T>> HeadAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<ApiResponse<T>> OptionsAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));

        Task<ApiResponse<T>> PatchAsync<T>(string path, RequestOptions options, IReadableConfiguration configuration = null, CancellationToken cancellationToken = default(CancellationToken));
    }
}
