/*
 * Checks a Salesforce Canvas signed request and, if it holds, exposes its decoded context. The
 * constructor splits the request into signature and payload and decodes both from base64url. It
 * then recomputes HMAC-SHA256 over the payload text with the consumer secret, compares the result
 * in constant time, and deserializes the payload JSON into CanvasRequest and its nested context
 * classes. Every failed step returns early, so IsAuthenticatedCanvasUser stays false.
 */
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace cyroRel.Web.Domain.Salesforce
{
    /// <summary>
    /// The Salesforce Canvas signed request (POST form field "signed_request"), checked with the connected app's
    /// consumer secret. Format (Salesforce Canvas): "base64url(HMAC-SHA256(secret, payload)).payload", where payload is
    /// base64url(JSON).
    /// </summary>
    public class SignedAuthentication
    {
        public SignedAuthentication(string consumerSecret, string signedRequest)
        {
            IsAuthenticatedCanvasUser = false;
            if (string.IsNullOrEmpty(consumerSecret) || string.IsNullOrEmpty(signedRequest))
                return;

            // Only the first dot splits, so "a.b.c" gives "a" and "b.c"; the second part then
            // fails base64 decoding and the request is rejected.
            var parts = signedRequest.Split('.', 2);
            if (parts.Length != 2)
                return;

            byte[] signature;
            byte[] payload;
            try
            {
                signature = FromBase64Url(parts[0]);
                payload = FromBase64Url(parts[1]);
            }
            catch (FormatException)
            {
                return;
            }

            // The HMAC key is the UTF-8 bytes of the secret, and the message is the still-encoded
            // payload text in parts[1], not the decoded bytes.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(consumerSecret)))
            {
                var expected = hmac.ComputeHash(Encoding.UTF8.GetBytes(parts[1]));
                // FixedTimeEquals also returns false when the lengths differ, so a truncated
                // signature fails.
                if (!CryptographicOperations.FixedTimeEquals(expected, signature))
                    return;
            }

            try
            {
                CanvasContextObject = JsonConvert.DeserializeObject<CanvasRequest>(Encoding.UTF8.GetString(payload));
            }
            catch (JsonException)
            {
                return;
            }

            // A payload of JSON "null" gives a null object and stays unauthenticated, as does any
            // algorithm claim other than "HMACSHA256" (compared case-insensitively).
            IsAuthenticatedCanvasUser = CanvasContextObject != null
                && string.Equals(CanvasContextObject.algorithm, "HMACSHA256", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>True when the signature matches the secret and the payload is a canvas request.</summary>
        public bool IsAuthenticatedCanvasUser { get; }

        /// <summary>The decoded payload (set once the signature matched).</summary>
        public CanvasRequest CanvasContextObject { get; }

        /// <summary>
        /// The null-conditional chain lets an unverified instance print an empty user instead of
        /// throwing.
        /// </summary>
        public override string ToString() =>
            $"[{nameof(SignedAuthentication)}] valid={IsAuthenticatedCanvasUser}, user={CanvasContextObject?.context?.user?.userName}";

        private static byte[] FromBase64Url(string value)
        {
            // Base64url uses '-' and '_' and drops padding; this restores both. A 6-character
            // input has 6 % 4 = 2, so "==" is appended to make 8; a remainder of 1 is left alone
            // and Convert throws FormatException.
            var s = value.Replace('-', '+').Replace('_', '/');
            switch (s.Length % 4)
            {
                case 2: s += "=="; break;
                case 3: s += "="; break;
            }
            return Convert.FromBase64String(s);
        }
    }

    /// <summary>The canvas request payload (lower-case names as in the JSON).</summary>
    public class CanvasRequest
    {
        public string algorithm { get; set; }
        public long issuedAt { get; set; }
        public string userId { get; set; }
        public CanvasContext context { get; set; }
    }

    public class CanvasContext
    {
        public CanvasUser user { get; set; }
        public CanvasEnvironment environment { get; set; }
    }

    public class CanvasUser
    {
        public string userId { get; set; }
        public string userName { get; set; }
        public string fullName { get; set; }
        public string email { get; set; }
        public string language { get; set; }
        public string locale { get; set; }
    }

    public class CanvasEnvironment
    {
        /// <summary>
        /// Starts as an empty dictionary, so it is not null when the JSON has no parameters field.
        /// </summary>
        public Dictionary<string, string> parameters { get; set; } = new Dictionary<string, string>();
        public string locationUrl { get; set; }
        public string displayLocation { get; set; }
        public Version version { get; set; }
    }
}
