using System;

namespace cyroRel.API
{
  public static class HierarchyProviderLoggingExtensions
  {
    /// <summary>The signed-in user's name for a log line, its id when it has no name (or cannot be read), "0" (anonymous) when nobody is signed in.</summary>
    public static string GetCurrentUserNameOrIdForLogging(this IHierarchyProvider hp)
    {
      try
      {
        var user = hp?.GetCurrentUserSync();
        if (user == null)
          return "0";
        return string.IsNullOrEmpty(user.Name) ? user.ID.ToString() : user.Name;
      }
      catch (Exception)
      {
        return (hp as HierarchyProvider)?.CurrentUserId?.ToString() ?? "0";
      }
    }
  }
}
