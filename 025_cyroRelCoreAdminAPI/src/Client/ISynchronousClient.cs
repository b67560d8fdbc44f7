using RestSharp;

namespace cyroRel.Core.AdminAPI.Client
{
    /// <summary>
    /// Provides a blocking (synchronous) interface to interact with the API endpoints.
    /// </summary>
    public interface ISynchronousClient
    {
        /// <summary>
        /// Blocking GET; configuration overrides the client's settings when given.
        /// </summary>
        ApiResponse<T> Get<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        /// <summary>
        /// Blocking POST built from options.
        /// </summary>
        ApiResponse<T> Post<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        /// <summary>
        /// Blocking PUT built from options.
        /// </summary>
        ApiResponse<T> Put<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        /// <summary>
        /// Blocking DELETE built from options.
        /// </summary>
        ApiResponse<T> Delete<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        /// <summary>
        /// Blocking HEAD; a body is not expected.
        /// </summary>
        ApiResponse<T> Head<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        /// <summary>
        /// Blocking OPTIONS request.
        /// </summary>
        ApiResponse<T> Options<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        /// <summary>
        /// Blocking PATCH built from options.
        /// </summary>
        ApiResponse<T> Patch<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);
    }
}
