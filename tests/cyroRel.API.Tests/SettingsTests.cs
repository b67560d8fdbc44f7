using System.Text.RegularExpressions;
using Nornenia.Unify.Common;
using static cyroRel.API.Tests.SoapEndpoint;

namespace cyroRel.API.Tests;

/// <summary>Settings / user-group members of HierarchyProvider against an in-test SOAP endpoint on 127.0.0.1 (WCF path).</summary>
public class SettingsTests
{
    private const string ApiNs = "http://schemas.datacontract.org/2004/07/Nornenia.API";

    [Fact]
    public async Task Offline_status_is_kept_in_the_user_data_of_the_item_and_read_back()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var itemId = Guid.NewGuid();
        string stored = null;
        var serve = Serve(listener, 3, (action, request) =>
        {
            if (action.Contains("UserSetPublicData"))
            {
                stored = Regex.Match(request, "<userData>([^<]*)</userData>").Groups[1].Value;
                return $"<UserSetPublicDataResponse xmlns=\"{Ns}\"/>";
            }
            // the first read finds the stored status, the second (other item) nothing
            var data = request.Contains(itemId.ToString("D")) ? stored : "";
            return $"<UserGetPublicDataResponse xmlns=\"{Ns}\"><UserGetPublicDataResult>{data}</UserGetPublicDataResult></UserGetPublicDataResponse>";
        });

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var lastSync = new DateTime(2026, 12, 1, 8, 30, 0);
        var set = await provider.Settings_SetOfflineStatus(itemId, new OfflineItemStatus { ID = itemId, LastSync = lastSync, SyncStatus = SyncStatus.Syncing });
        var get = await provider.Settings_GetOfflineStatus(itemId);
        var none = await provider.Settings_GetOfflineStatus(Guid.NewGuid());
        var seen = await serve;

        Assert.True(set.IsSuccess, set.Exception?.ToString());
        Assert.Equal($"\"{Ns}INorneniaWCF/UserSetPublicData\"", seen[0].action);
        Assert.Equal($"\"{Ns}INorneniaWCF/UserGetPublicData\"", seen[1].action);
        Assert.True(get.IsSuccess, get.Exception?.ToString());
        Assert.Equal(itemId, get.Result.ID);
        Assert.Equal(lastSync, get.Result.LastSync);
        Assert.Equal(SyncStatus.Syncing, get.Result.SyncStatus);
        Assert.True(none.IsSuccess, none.Exception?.ToString());
        Assert.Null(none.Result);
    }

    [Fact]
    public async Task UserGroup_GetGroupsAndUsersByGroupIdAsync_gives_the_group_with_its_member_users()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var serve = Serve(listener, 2, (action, request) =>
        {
            var result = request.Contains("IncludeGroups>true")
                ? $"<a:Groups><a:GroupDetails><a:Id>7</a:Id><a:Name>Team</a:Name></a:GroupDetails></a:Groups>" +
                  $"<a:UserReferences><a:UserGroupRef><a:ParentGroupId>7</a:ParentGroupId><a:UserId>11</a:UserId></a:UserGroupRef></a:UserReferences>"
                : $"<a:Users><a:UserDetails><a:Id>11</a:Id><a:Name>jdoe</a:Name></a:UserDetails></a:Users>";
            return $"<UserListPrincipalsResponse xmlns=\"{Ns}\"><UserListPrincipalsResult xmlns:a=\"{ApiNs}\">{result}</UserListPrincipalsResult></UserListPrincipalsResponse>";
        });

        using var provider = new HierarchyProvider(Config(port), allowFactoryCache: false);
        var result = await provider.UserGroup_GetGroupsAndUsersByGroupIdAsync(7);
        var seen = await serve;

        Assert.True(result.IsSuccess, result.Exception?.ToString());
        Assert.Equal("Team", result.Result.Name);
        Assert.Equal(7, result.Result.ID);
        var user = Assert.Single(result.Result.Users);
        Assert.Equal((11, "jdoe"), (user.ID, user.Name));
        Assert.All(seen, s => Assert.Equal($"\"{Ns}INorneniaWCF/UserListPrincipals\"", s.action));
        Assert.Matches("<[^>]*IDs[^>]*>\\s*<[^>]*int[^>]*>11<", seen[1].request);
    }

    [Fact]
    public async Task GlobalSite_FindArchiveOptionsAsync_fails_when_the_server_settings_cannot_be_read()
    {
        // nothing listens on the port: the settings call fails
        using var provider = new HierarchyProvider(Config(FreePort()), allowFactoryCache: false);

        var result = await provider.GlobalSite_FindArchiveOptionsAsync("nornenia-item://hierarchy=1@path=", refresh: true);

        Assert.False(result.IsSuccess);
        Assert.NotNull(result.Exception);
    }

    [Fact]
    public void Convert_gives_the_default_for_a_stored_value_that_is_not_a_number()
    {
        var settings = new SettingsProvider(null, SettingsLevel.User, new[] { SettingsName.SearchResultPageSize }, initialize: false);
        settings.CascadingSettings[SettingsName.SearchResultPageSize] = new CascadingSetting { Settings = new List<Setting> { new Setting(0) { Level = SettingsLevel.User, Value = "many" } } };
        settings.Initialized = true;

        Assert.Equal(25, settings.Convert(SettingsName.SearchResultPageSize, 25));
    }
}
