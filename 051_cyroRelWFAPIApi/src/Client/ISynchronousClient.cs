/*
 * The blocking counterparts of the asynchronous verbs: they take the same path, options and
 * optional configuration and return ApiResponse<T> directly, without a cancellation token.
 */
namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// Blocking HTTP calls made by the generated *Api classes.
    /// </summary>
    public interface ISynchronousClient
    {
        /// <summary>
        /// The configuration argument is optional and defaults to null in every method here.
        /// </summary>
        ApiResponse<T> Get<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        ApiResponse<T> Post<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        ApiResponse<T> Put<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        ApiResponse<T> Delete<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        ApiResponse<T> Head<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        ApiResponse<T> Options<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);

        ApiResponse<T> Patch<T>(string path, RequestOptions options, IReadableConfiguration? configuration = null);
    }
}
