/*
 * Holds when, for whom and from where a request was issued, serialized to JSON so Crypto can
 * encrypt it into a query parameter. Once decoded, it is checked with the extension methods.
 * IsValid combines three checks, and the user and IP checks each pass when either the stored or
 * the current value is empty.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace cyroRel.Web.Secure
{
    [ExcludeFromCodeCoverage]
    public class SecureParams
    {
        /// <summary>
        /// Defaults to the creation moment in UTC ticks. When the property is present in the JSON,
        /// deserialization replaces it, which is what lets the age be measured after a round trip.
        /// </summary>
        public long SinceTicks { get; set; } = DateTime.UtcNow.Ticks;

        public string ItemUri { get; set; }
        public string User { get; set; }
        public string IP { get; set; }
        public string Impersonate { get; set; }

        public string ToJson()
        {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }

        public override string ToString()
        {
            return string.Format("SecureParams: SinceTicks: {0}, ItemUri: {1}, User: {2}, Impersonate: {3}, IP: {4}",
                SinceTicks, ItemUri, User, Impersonate, IP);
        }
    }

    public static class SecureParamsExtensions
    {
        public static long SinceSeconds(this SecureParams secureParams)
        {
            // The new DateTime has Kind Unspecified, but its ticks came from UtcNow, so
            // subtracting it from UtcNow is consistent. For example, ticks taken 90.6 seconds ago
            // round to 91.
            var creationTime = new DateTime(secureParams.SinceTicks);
            return (long) Math.Round(DateTime.UtcNow.Subtract(creationTime).TotalSeconds);
        }

        public static bool IsExpired(this SecureParams secureParams, long secureParamsTimeoutSeconds)
        {
            // With a timeout of 60, an age of 61 is expired and an age of exactly 60 is not. A
            // timeout of zero or less never expires.
            return secureParamsTimeoutSeconds > 0 && secureParams.SinceSeconds() > secureParamsTimeoutSeconds;
        }

        public static bool IsValidUser(this SecureParams secureParams, string currentUserName)
        {
            // User names compare case-insensitively, whereas IP addresses below must match
            // exactly.
            return string.IsNullOrEmpty(secureParams.User) || string.IsNullOrEmpty(currentUserName) || secureParams.User.Equals(currentUserName, StringComparison.OrdinalIgnoreCase);
        }

        public static bool IsValidIP(this SecureParams secureParams, string currentIP)
        {
            return string.IsNullOrEmpty(secureParams.IP) || string.IsNullOrEmpty(currentIP) || secureParams.IP.Equals(currentIP);
        }

        public static bool IsValid(this SecureParams secureParams, long secureParamsTimeoutSeconds,
            string currentUserName, string currentIP)
        {
            // Evaluates expiry first, then user, then IP, stopping at the first failure.
            return !secureParams.IsExpired(secureParamsTimeoutSeconds) &&
                   secureParams.IsValidUser(currentUserName) &&
                   secureParams.IsValidIP(currentIP);
        }
    }
}
