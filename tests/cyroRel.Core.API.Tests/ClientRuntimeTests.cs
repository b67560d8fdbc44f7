using cyroRel.Core.API.Api;
using cyroRel.Core.API.Client;
using cyroRel.Core.API.Extensions;
using cyroRel.Core.API.Model;
using Admin = cyroRel.Core.AdminAPI;

namespace cyroRel.Core.API.Tests;

public class ClientRuntimeTests
{
    [Fact]
    public void GeneratedCall_SendsPathQueryAndBearer_AndReadsJsonIntoModels()
    {
        using var server = new LocalHttpServer(_ => (200, "[{\"rightId\":5,\"groupId\":9,\"allowedRights\":[\"FolderRead\",\"FolderDelete\"]}]"));
        var api = new RightsApi(new Configuration { BasePath = server.BaseUrl, AccessToken = "tok-1" });

        var rights = api.GetSecurityItem("hierarchy=3&item=7");

        var request = Assert.Single(server.Requests);
        Assert.Equal("GET", request.Method);
        Assert.Equal("/api/v1/rights/item?itemUri=hierarchy%3D3%26item%3D7", request.PathAndQuery, ignoreCase: true);
        Assert.Equal("Bearer tok-1", request.Authorization);
        var right = Assert.Single(rights);
        Assert.Equal(9, right.GroupId);
        Assert.Equal(new[] { ItemAllowedRights.FolderRead, ItemAllowedRights.FolderDelete }, right.AllowedRights);
    }

    [Fact]
    public async Task GeneratedCall_On4xx_ThrowsApiExceptionWithStatusAndBody()
    {
        using var server = new LocalHttpServer(_ => (404, "{\"message\":\"no archive 7\"}"));
        var api = new Admin.Api.SettingsApi(new Admin.Client.Configuration { BasePath = server.BaseUrl });

        var ex = await Assert.ThrowsAsync<Admin.Client.ApiException>(() => api.GetDbAsync(7));

        Assert.Equal(404, ex.ErrorCode);
        Assert.Contains("no archive 7", ex.ErrorContent as string);
        Assert.Equal("/admin/v1/settings/db/7", Assert.Single(server.Requests).PathAndQuery);
    }

    [Fact]
    public async Task ApiHelper_RetriesTemporaryServerError_ThenReturnsResult()
    {
        var calls = 0;
        using var server = new LocalHttpServer(_ => Interlocked.Increment(ref calls) == 1
            ? (503, "{\"message\":\"busy\"}")
            : (200, "[{\"rightId\":1,\"groupId\":2,\"allowedRights\":[]}]"));
        var api = new RightsApi(new Configuration { BasePath = server.BaseUrl });

        var rights = await new ApiHelper<RightsApi>(api, null).WithApi(() => api.GetSecurityItemAsync("x"));

        Assert.Equal(2, server.Requests.Count);
        Assert.Equal(2, Assert.Single(rights).GroupId);
    }
}

public class CoreExtensionsTests
{
    [Fact]
    public async Task CreateDoc_UploadsMultipartWithFieldsAndContent()
    {
        using var server = new LocalHttpServer(_ => (200, "{\"$ItemUri\":\"doc-1\"}"));
        var api = new DocsApi(new Configuration { BasePath = server.BaseUrl });

        var result = await DocsExtensions.CreateDocAsync(api, "folder-1",
            fields: new Dictionary<string, object> { ["TITLE"] = "Offer" },
            content: new MemoryStream("hello"u8.ToArray()), contentName: "offer.txt", size: 5);

        Assert.Equal("doc-1", result["$ItemUri"]);
        var request = Assert.Single(server.Requests);
        Assert.Equal("POST /api/v2/docs?itemUri=folder-1", request.Method + " " + request.PathAndQuery);
        Assert.Contains("{\"TITLE\":\"Offer\",\"NAME\":\"offer.txt\"}", request.Body);
        Assert.Contains("name=\"content\"", request.Body);
        Assert.Contains("\r\n\r\nhello\r\n", request.Body);
    }
}
