// Stand-in for the cyroRel.Core server's document services: the operations of a session's start (version check,
// Bundle_InitProvider and the lists it loads: areas, favourites, administrable sites, search forms; the caller's
// administrator roles).
using System.Reflection;
using cyroRel.API.UnifyWcfService;
using Nornenia.Unify.Common;

namespace cyroRel.Core.Soap;

public partial class UnifyWcfOperations
{
    /// <summary>The version of the contracts this server speaks (the cyroRel.API it is built with).</summary>
    public static ServiceVersion ServerVersion { get; } = new(typeof(IUnifyWcf).Assembly.GetName().Version ?? new Version(0, 0));

    /// <summary>A client is compatible when it speaks the same major.minor version of the contracts.</summary>
    public (bool, ServiceVersion, string) ServiceVersionCheckEx(ServiceVersion clientVersion)
    {
        var compatible = clientVersion != null && clientVersion.Major == ServerVersion.Major && clientVersion.Minor == ServerVersion.Minor;
        var text = typeof(UnifyWcfOperations).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? ServerVersion.ToString();
        return (compatible, ServerVersion, text);
    }

    /// <summary>The signed-in user, the user's server and client settings (as the user's clients stored them), the mail fields and the server version.</summary>
    public InitProviderResult Bundle_InitProvider(bool slim)
    {
        var user = Store.FindUser(UserId);
        if (user == null || user.DeletionState != "Active" || !user.IsActive)
            throw new SoapFault(cyroRelStatus.NotFoundUser, $"User {UserId} is not known to the document services.");
        lock (Store.Sync)
        {
            return new InitProviderResult
            {
                User = Items.ToUnifyUser(user),
                UserData = Store.FindUserData(UserId) ?? new UnifyUserData
                {
                    ServerSettings = new ServerSettings(),
                    ClientSettings = Store.ClientSettingsOf(user),
                },
                MailFields = slim ? null : new List<MailFieldViewSettings>(),
                ServiceVersion = ServerVersion,
            };
        }
    }

    /// <summary>The areas of a site type (NotSet: of every type).</summary>
    public List<SiteItem> ListHierarchyAreas(HierarchySiteType siteType)
    {
        lock (Store.Sync)
            return Store.Areas.Where(a => siteType == HierarchySiteType.NotSet || a.SiteType == siteType)
                .Select(a => new SiteItem(a.Name, Items.AreaUri(a), a.SiteType, a.Id)).ToList();
    }

    /// <summary>Item URIs of the caller's favourites.</summary>
    public List<string> GetFavoriteItemUris()
    {
        lock (Store.Sync)
            return Store.ElementLinks.Where(l => l.UserId == UserId && l.Kind == "Favorite").Select(l => l.ItemUri).ToList();
    }

    /// <summary>Item URIs of the areas the caller administers.</summary>
    public List<string> ListAdministrableSites()
    {
        lock (Store.Sync)
            return Store.Areas.Where(a => a.Administrators.Contains(UserId)).Select(Items.AreaUri).ToList();
    }

    public List<SearchFormInfo> ListSearchFormInfos()
    {
        lock (Store.Sync)
            return Store.SearchForms.Select(f => new SearchFormInfo { FormID = f.Id, Header = f.Header }).ToList();
    }
}

public partial class NorneniaWcfOperations
{
    /// <summary>The caller administers the whole server.</summary>
    public bool IsRoot()
    {
        lock (Store.Sync)
            return Store.RootAdministrators.Contains(UserId);
    }

    /// <summary>The caller administers the tenant (a root administrator does too).</summary>
    public bool IsTenantAdmin()
    {
        lock (Store.Sync)
            return Store.TenantAdministrators.Contains(UserId) || Store.RootAdministrators.Contains(UserId);
    }
}
