/*
 * Implements ISynchronousClient with every HTTP verb method throwing NotImplementedException,
 * whatever path, options or configuration is passed. The Obsolete attribute's true flag makes any
 * reference to the type a compile error, not a warning.
 */
using System;
using cyroRel.Core.API.Client;

namespace cyroRel.Core.API.Extensions.ClientProvider
{
    [Obsolete("Not used any more! Will be removed 2022.1", true)]
    public class NotImplementedSynchronousClient : ISynchronousClient
    {
        /// <summary>
        /// Throws for any input, null included. Every other method in the class behaves the same
        /// way.
        /// </summary>
        public ApiResponse<T> Delete<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            throw new NotImplementedException();
        }

        public ApiResponse<T> Get<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            throw new NotImplementedException();
        }

        public ApiResponse<T> Head<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            throw new NotImplementedException();
        }

        public ApiResponse<T> Options<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            throw new NotImplementedException();
        }

        public ApiResponse<T> Patch<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            throw new NotImplementedException();
        }

        public ApiResponse<T> Post<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            throw new NotImplementedException();
        }

        public ApiResponse<T> Put<T>(string path, RequestOptions options, IReadableConfiguration configuration = null)
        {
            throw new NotImplementedException();
        }
    }
}
