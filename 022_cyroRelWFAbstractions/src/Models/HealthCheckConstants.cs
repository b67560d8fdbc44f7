/*
 * Constant strings for the health endpoint path, the health-check UI path, a health query
 * parameter with its unhealthy value, and an identity tag.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public static class HealthCheckConstants
    {
        public const string HealthCheckUri = "/health";
        public const string HealthCheckUiUri = "/healthchecks-ui";
        public const string HealthStatusQueryParam = "health";
        public const string HealthStatusQueryValueUnhealthy = "unhealthy";

        public const string HealthTagIdentity = "Identity";
    }
}
