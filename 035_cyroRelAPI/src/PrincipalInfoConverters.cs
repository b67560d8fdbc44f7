using Nornenia.API;
using Nornenia.Unify.Common;
using UserInfo = cyroRel.API.Service.UserInfo;

namespace cyroRel.API
{
  /// <summary>
  /// Maps the Nornenia.API principals that the gRPC/WCF user operations return onto the Nornenia.Unify.Common
  /// UnifyUser/UnifyGroup that the IUserGroupProvider members hand out.
  /// </summary>
  public static class PrincipalInfoConverters
  {
    /// <summary>PrincipalSource and UserType share their numbers (cyroRel/NORNENIA 1, AD 2, External 3).</summary>
    private static UserType ToUserType(PrincipalSource source) => (UserType)(int)source;

    public static UnifyUser ToUnifyUser(this UserDetails user)
      => user == null ? null : new UnifyUser
      {
        ID = user.Id,
        Name = user.Name,
        DisplayName = user.DisplayName,
        Deleted = user.Deleted != UserDeletionState.Active,
        Type = ToUserType(user.PrincipalSource),
        TenantId = user.TenantId ?? 0,
        Guid = user.Guid ?? default,
        LdapPath = user.LdapPath,
      };

    public static UnifyGroup ToUnifyGroup(this GroupDetails group)
      => group == null ? null : new UnifyGroup
      {
        ID = group.Id,
        Name = group.Name ?? group.GroupName,
        DisplayName = group.DisplayName,
        Type = ToUserType(group.PrincipalSource),
        TenantId = group.TenantId ?? 0,
        Guid = group.Guid ?? default,
        LdapPath = group.LdapPath,
      };

    /// <summary>The NorneniaWCF user record (UserGetByName) carries id, names and tenant only.</summary>
    public static UnifyUser ToUnifyUser(this UserInfo user)
      => user == null ? null : new UnifyUser
      {
        ID = user.Id,
        Name = user.Name,
        DisplayName = user.DisplayName ?? user.FullName,
        TenantId = user.TenantId,
      };

  }
}
