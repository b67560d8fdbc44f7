/*
 * Holds a custom HTTP header name as a compile-time constant.
 */
namespace cyroRel.Web.Server.Helpers;

public static class CustomHttpHeader
{
    public const string OfflineSync = "x-wb-sync";
}
