using System.Collections.Generic;
using System.Linq;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
  /// <summary>
  /// GlobalSite_CreateAsync/ModifyAsync normalise the users of a site before it is sent, GlobalSite_GetAsync after it is received:
  /// the user/group lists exist, hold no null entries and no user twice, and every user given only as Nornenia.API.UserDetails
  /// (the newer servers fill UserDetails) is also in Users, which the clients read.
  /// </summary>
  internal static class GlobalSiteExtensions
  {
    public static void FixUsers(this GlobalSite site, log4net.ILog log, string memberName)
    {
      if (site == null) return;
      site.Users = (site.Users ?? new List<UnifyUser>()).Where(u => u != null).GroupBy(u => u.ID).Select(g => g.First()).ToList();
      site.Groups = (site.Groups ?? new List<UnifyGroup>()).Where(g => g != null).ToList();
      site.UserDetails = (site.UserDetails ?? new List<Nornenia.API.UserDetails>()).Where(u => u != null).ToList();
      foreach (var details in site.UserDetails)
      {
        if (site.Users.Any(u => u.ID == details.Id)) continue;
        site.Users.Add(details.ToUnifyUser());
        log?.Debug($"{memberName}: user {details.Id} '{details.Name}' of site '{site.Name}' taken from UserDetails");
      }
    }
  }
}
