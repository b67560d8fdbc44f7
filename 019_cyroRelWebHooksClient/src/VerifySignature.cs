using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.WebUtilities;

namespace cyroRel.Web.Hooks.Client
{
    // This class is meant for webhook event receiver.
    // Call IsValid to verify the signature in the HTTP request
    public class VerifySignature
    {
        public const string SignatureHeaderName = "X-IP-WEBHOOK-SIGNATURE";
        /// <summary>
        /// The signature has the form "sha256=&lt;hex&gt;", for example "sha256=3FA0..."; the
        /// prefix is case-insensitive and any other algorithm throws.
        /// </summary>
        public static bool IsValid(string signature, string secret, string body)
        {
            string signatureFromBody;
            // With no '=' the array has one element and reading sigparts[1] throws
            // IndexOutOfRangeException.
            var sigparts = signature.Split('=');
            if (sigparts[0]?.ToUpperInvariant() == "SHA256")
            {
                using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
                {
                    var bodyBytes = Encoding.UTF8.GetBytes(body);
                    // BitConverter gives "AB-01-..." for the 32-byte hash; removing dashes leaves
                    // 64 upper-case hex characters, compared case-insensitively below.
                    signatureFromBody = BitConverter.ToString(hmac.ComputeHash(bodyBytes)).Replace("-",string.Empty);
                }
            }
            else
            {
                throw new NotImplementedException("WebHook Signature validation supports only SHA256");
            }

            return signatureFromBody?.Equals(sigparts[1], StringComparison.InvariantCultureIgnoreCase) ?? false;
        }

        public static async Task<bool> IsValid(HttpRequest request, string secret)
        {
            if (HttpMethods.IsPost(request.Method))
            {
                if (!request.IsHttps) throw new ArgumentException("WebHookReceiver accepts only HTTPS.");

                // Exactly one header value is required; duplicates are refused rather than
                // choosing one.
                if (!request.Headers.TryGetValue(SignatureHeaderName, out var signature)
                    || signature.Count != 1) { throw new ArgumentException("WebHookReceiver is missing signature header."); }

                var sigparts = ((string)signature).Split('=');
                string signatureFromBody;
                if (sigparts[0]?.ToUpperInvariant() == "SHA256")
                {
                    byte[] secretBytes = Encoding.UTF8.GetBytes(secret);
                    // Hashes the raw body bytes, not a decoded string, so the result depends on
                    // the exact bytes the sender signed.
                    signatureFromBody = BitConverter.ToString(await ComputeRequestBodySha256HashAsync(request, secretBytes)).Replace("-", string.Empty);
                }
                else
                {
                    throw new NotImplementedException("WebHook Signature validation supports only SHA256");
                }

                return signatureFromBody?.Equals(sigparts[1], StringComparison.InvariantCultureIgnoreCase) ?? false;
            }
            return false;
        }

        /// <summary>
        /// Generates the SHA256 hash of the given HTTP request body using the given secret key.
        /// </summary>
        /// <param name="request">The HTTP request whose body to compute hash on</param>
        /// <param name="secret">The key to compute the hash with</param>
        /// <returns>A byte array containing the hash (32 bytes)</returns>
        internal static async Task<byte[]> ComputeRequestBodySha256HashAsync(HttpRequest request, byte[] secret)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            // An empty secret is refused here as well as a null one.
            if (secret == null || secret.Length == 0)  throw new ArgumentNullException(nameof(secret));

            await PrepareRequestBody(request);

            // Compute the hash.
            using (var hasher = new HMACSHA256(secret))
            {
                try
                {
                    byte[] data = new byte[4096];
                    Stream inputStream = request.Body;
                    int readLength;
                    // Reads in 4096-byte chunks so a large body is never held in a second
                    // full-size array.
                    while ((readLength = await inputStream.ReadAsync(data, 0, data.Length)) > 0)
                    {
                        hasher.TransformBlock(data, 0, readLength, null, 0);
                    }
                    hasher.TransformFinalBlock(Array.Empty<byte>(), 0, 0);
                    return hasher.Hash;
                }
                finally
                {
                    // Rewind the source so that we preserve the state of the stream
                    request.Body.Seek(0, SeekOrigin.Begin);
                }
            }   
        }


        /// <summary>
        /// Prepares and possibly buffers the given HTTP request body a suitable state for generating hash code.
        /// </summary>
        /// <param name="request">The HTTP request whose body shall be prepared</param>
        internal static async Task PrepareRequestBody(HttpRequest request)
        {
            if (request == null) throw new ArgumentNullException(nameof(request));

            // If content stream does not permit seeking, then make buffer the content in memory
            // such that we can reset the stream s.t. the model binder that follows still can work with it
            if (!request.Body.CanSeek)
            {
                // Buffering lets the hash pass and the later model binding read the same body.
                request.EnableBuffering();
                // Drains the whole body into the buffer before rewinding, so Seek below is valid.
                await request.Body.DrainAsync(CancellationToken.None);
            }

            // Rewind the source so that we preserve the state of the stream
            request.Body.Seek(0, SeekOrigin.Begin);
        }
    }
}
