// Stand-in for tusdotnet (not served by any registry): configuration, metadata and expiration models.
using System.Text;
using tusdotnet.Interfaces;
using tusdotnet.Models.Configuration;
using tusdotnet.Models.Expiration;

namespace tusdotnet.Models
{
    public class DefaultTusConfiguration
    {
        /// <summary>The path the tus endpoint listens on, e.g. "/files".</summary>
        public virtual string UrlPath { get; set; }
        public virtual ITusStore Store { get; set; }
        public virtual Events Events { get; set; }
        /// <summary>Null: uploads never expire.</summary>
        public virtual ExpirationBase Expiration { get; set; }
        /// <summary>Null: no limit besides the server's own.</summary>
        public virtual long? MaxAllowedUploadSizeInBytes { get; set; }
    }

    /// <summary>A thrown store error; its message is sent to the client with status 400.</summary>
    public class TusStoreException : Exception
    {
        public TusStoreException(string message) : base(message)
        {
        }
    }

    /// <summary>One value of the Upload-Metadata header (base64 encoded on the wire).</summary>
    public class Metadata
    {
        private readonly byte[] value;

        private Metadata(byte[] value)
        {
            this.value = value;
        }

        public byte[] GetBytes() => (byte[])value.Clone();

        public string GetString(Encoding encoding) => (encoding ?? throw new ArgumentNullException(nameof(encoding))).GetString(value);

        /// <summary>
        /// Parses "key base64value,key2 base64value2,key3" (tus 1.0.0). Throws FormatException on
        /// an empty or repeated key or a value that is not base64.
        /// </summary>
        public static Dictionary<string, Metadata> Parse(string uploadMetadata)
        {
            var result = new Dictionary<string, Metadata>();
            if (string.IsNullOrWhiteSpace(uploadMetadata))
                return result;

            foreach (var pair in uploadMetadata.Split(','))
            {
                var parts = pair.Trim().Split(' ');
                if (parts.Length > 2 || parts[0].Length == 0)
                    throw new FormatException("Header Upload-Metadata: the Upload-Metadata request and response header MUST consist of one or more comma-separated key-value pairs");
                var key = parts[0];
                if (result.ContainsKey(key))
                    throw new FormatException($"Header Upload-Metadata: duplicate key '{key}'");
                byte[] bytes;
                try
                {
                    bytes = parts.Length == 2 ? Convert.FromBase64String(parts[1]) : Array.Empty<byte>();
                }
                catch (FormatException)
                {
                    throw new FormatException($"Header Upload-Metadata: the value for key '{key}' is not properly encoded using base64");
                }
                result[key] = new Metadata(bytes);
            }
            return result;
        }
    }
}

namespace tusdotnet.Models.Expiration
{
    public abstract class ExpirationBase
    {
        protected ExpirationBase(TimeSpan timeout)
        {
            Timeout = timeout;
        }

        public TimeSpan Timeout { get; }
    }

    /// <summary>The upload expires Timeout after its last change.</summary>
    public class SlidingExpiration : ExpirationBase
    {
        public SlidingExpiration(TimeSpan timeout) : base(timeout)
        {
        }
    }

    /// <summary>The upload expires Timeout after its creation.</summary>
    public class AbsoluteExpiration : ExpirationBase
    {
        public AbsoluteExpiration(TimeSpan timeout) : base(timeout)
        {
        }
    }
}
