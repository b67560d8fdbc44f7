/*
 * Shared string constants for the API-key header name, its authorization policy name, and the API
 * user's name and identifier strings.
 */
namespace cyroRel.WF.Abstractions.Models
{
    public static class ApiKeyConstants
    {
        public const string ApiUserName = "WFAPI";
        public const string ApiUserSid = "-1";
        public const string ControllerPolicyName = "ApiKeyPolicy";
        public const string ApiKeyName = "X-APIKEY";
    }
}
