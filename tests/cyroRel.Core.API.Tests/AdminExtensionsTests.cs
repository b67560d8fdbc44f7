using System.ComponentModel;
using cyroRel.Core.AdminAPI.Extensions;
using cyroRel.Core.API.Common;
using cyroRel.Utils.VirtualDataPresenter;
using Microsoft.Extensions.Logging.Abstractions;
using Admin = cyroRel.Core.AdminAPI;

namespace cyroRel.Core.API.Tests;

public class AdminExtensionsTests
{
    private sealed class FakeFetcher : IAccessTokenFetcher
    {
        public List<bool> Forced { get; } = new();
        public bool HasApiAccess => true;
        public bool HasAdminApiAccess => true;
        public string IdentityAuthority => "http://127.0.0.1/identity";
        public bool? IsTokenValid => true;
        public Task<string> GetToken(bool forceNewToken = false) { Forced.Add(forceNewToken); return Task.FromResult("fresh"); }
    }

    private static (Admin.Extensions.Access.SettingsApi Api, FakeFetcher Fetcher) NewSettingsApi(string baseUrl)
    {
        var fetcher = new FakeFetcher();
        var config = new Admin.Client.Configuration { BasePath = baseUrl, AccessToken = "stale" };
        return (new Admin.Extensions.Access.SettingsApi(NullLogger.Instance, config, fetcher), fetcher);
    }

    [Fact]
    public async Task WithApi_On401_FetchesFreshTokenAndRetriesOnce()
    {
        using var server = new LocalHttpServer(r => r.Authorization == "Bearer fresh"
            ? (200, "{\"archiveId\":3,\"dbType\":\"Oracle\",\"dbScheme\":\"ARC\"}")
            : (401, ""));
        var (api, fetcher) = NewSettingsApi(server.BaseUrl);

        var db = await api.GetDbDefaultAsync();

        Assert.Equal(new[] { "Bearer stale", "Bearer fresh" }, server.Requests.Select(r => r.Authorization));
        Assert.Equal(new[] { true }, fetcher.Forced);
        Assert.Equal(Admin.Model.DatabaseType.Oracle, db.DbType);
        Assert.Equal("ARC", db.DbScheme);
    }

    [Fact]
    public async Task WithApi_SecondConsecutive401_IsThrownAfterOneRetry()
    {
        using var server = new LocalHttpServer(_ => (401, "{\"message\":\"denied\"}"));
        var (api, _) = NewSettingsApi(server.BaseUrl);

        var ex = await Assert.ThrowsAsync<Admin.Client.ApiException>(() => api.GetDbDefaultAsync());

        Assert.Equal(401, ex.ErrorCode);
        Assert.Equal(2, server.Requests.Count);
    }

    [Fact]
    public async Task ServiceJobs_Defaults_AreReadAsTheImpersonatedUser()
    {
        using var server = new LocalHttpServer(_ => (200, "{}"));
        var config = new Admin.Client.Configuration { BasePath = server.BaseUrl, AccessToken = "fresh" };
        var api = new Admin.Extensions.Access.ServiceJobsApi(NullLogger.Instance, config, new FakeFetcher(), impersonationUser: "jdoe");

        await api.AdminServiceJobsGetDefaultsAsync("job-1");

        Assert.Equal("jdoe", Assert.Single(server.Requests).Impersonation);
    }

    [Fact]
    public void ServiceJobConverter_MapsFilterSortAndPage()
    {
        var from = new DateTime(2024, 1, 1);
        var to = new DateTime(2024, 2, 1);
        var request = new VirtualPresenterPageRequest
        {
            PageSize = 50,
            RequestedIndex = 100,
            Filter = new List<VirtualPresenterFilter>
            {
                new() { PropertyName = "Time", Operator = VirtualPresenterFilterOperator.GreaterOrEqual, Value = from },
                new() { PropertyName = "time ", Operator = VirtualPresenterFilterOperator.Less, Value = to },
                new() { PropertyName = "LogType", Operator = VirtualPresenterFilterOperator.In, Value = new List<string> { "Error", "Warning" } },
            },
            Sort = new List<VirtualPresenterSort> { new() { PropertyName = "errortext", Direction = ListSortDirection.Descending } },
        };

        var (filterSort, pageSize, requestedIndex) = new ServiceJobConverter(NullLogger.Instance).ToApiRequest(request);

        Assert.Equal((50, 100), (pageSize, requestedIndex));
        Assert.Equal(from, filterSort.Filter.StartDate);
        Assert.Equal(to, filterSort.Filter.EndDate);
        Assert.Equal(new[] { "Error", "Warning" }, filterSort.Filter.LogTypes);
        Assert.Equal("ErrorText", filterSort.Sort.PropertyName);
        Assert.Equal(Admin.Model.ListSortDirection.Descending, filterSort.Sort.Direction);
    }

    [Fact]
    public void ServiceJobConverter_UnknownFilter_Throws()
    {
        var filter = new List<VirtualPresenterFilter> { new() { PropertyName = "Document", Operator = VirtualPresenterFilterOperator.Equal, Value = "x" } };

        Assert.Throws<InvalidOperationException>(() => new ServiceJobConverter(NullLogger.Instance).ToApiRequest(filter, null));
    }
}
