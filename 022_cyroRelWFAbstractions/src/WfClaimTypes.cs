/*
 * Claim type names for subject and culture, exposed as static read-only properties.
 */
namespace cyroRel.WF.Abstractions
{
  public static class WfClaimTypes
  {
    public static string Subject { get { return "sub"; } }
    public static string Culture { get { return "locale"; } }
  }
}
