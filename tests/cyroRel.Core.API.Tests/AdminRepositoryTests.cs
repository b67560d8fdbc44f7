using cyroRel.Core.AdminAPI.ClientSDK;
using cyroRel.Core.AdminAPI.Extensions.ClientProvider;
using Microsoft.Extensions.Logging.Abstractions;
using Admin = cyroRel.Core.AdminAPI;

namespace cyroRel.Core.API.Tests;

public class AdminRepositoryTests
{
    private static LocalHttpServer UserStoreServer(string activeUsersJson) => new(r => r.PathAndQuery switch
    {
        "/admin/v1/users/find?fqdn=bob" => (200, "{\"id\":5,\"name\":\"bob\",\"tenantId\":2}"),
        "/admin/v1/users/principals?tenantId=2" => (200, "{\"users\":" + activeUsersJson + "}"),
        "/admin/v1/users/5/clientsettings" => (200, "{\"language\":\"de\"}"),
        _ => (404, ""),
    });

    private static AdminRepository NewRepository(LocalHttpServer server) =>
        new(new AdminApiClients(new Admin.Client.Configuration { BasePath = server.BaseUrl }), NullLogger<AdminRepository>.Instance);

    [Fact]
    public async Task FindUserByName_ChecksActiveAndAddsLanguage()
    {
        using var server = UserStoreServer("[{\"id\":5}]");

        var user = await NewRepository(server).FindUserByNameAsync("bob");

        Assert.Equal((5, "de"), (user.Id, user.Language));
        Assert.Contains("\"iDs\":[5]", server.Requests.Single(r => r.Method == "POST").Body);
    }

    [Fact]
    public async Task FindUserByName_InactiveUser_Throws()
    {
        using var server = UserStoreServer("[]");

        var ex = await Assert.ThrowsAsync<Exception>(() => NewRepository(server).FindUserByNameAsync("bob"));

        Assert.Equal("Current User is disabled or deleted", ex.Message);
    }
}
