/*
 * Serves one HTTP request on a free loopback port with a JSON db setting whose dbType is Oracle.
 * It then builds a HierarchyProvider with WCF off and a bearer token, and reads its DatabaseType.
 * The listener task returns the path and Authorization header it saw, so the test can check which
 * setting was requested and how the token was sent.
 */
using System.Text;
using Nornenia.Unify.Common;
using static cyroRel.API.Tests.SoapEndpoint;

namespace cyroRel.API.Tests;

// 003 QueryHintsControl offers the MSSQL or the Oracle hints by IHierarchyProvider.DatabaseType: the default DB setting of the core
// admin API (as 057/006 read it), asked with the session's bearer token.
public class DatabaseTypeTests
{
    [Fact]
    public async Task DatabaseType_is_read_from_the_admin_db_setting_of_the_core_url()
    {
        var port = FreePort();
        using var listener = Listen(port);
        var served = Task.Run(async () =>
        {
            var ctx = await listener.GetContextAsync();
            var seen = (ctx.Request.Url!.AbsolutePath, ctx.Request.Headers["Authorization"]);
            var body = Encoding.UTF8.GetBytes("{\"archiveId\":1,\"name\":\"default\",\"isDefault\":true,\"dbType\":\"Oracle\"}");
            ctx.Response.ContentType = "application/json";
            await ctx.Response.OutputStream.WriteAsync(body);
            ctx.Response.Close();
            return seen;
        });

        // A fresh GUID-named temp path ensures that no existing configuration file is read.
        var config = UnifyConfiguration.LoadFromFile(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".config"));
        config.SetCurrentEnvironmentForTest(new EnvironmentAddress("test", "test") { CoreUrl = $"http://127.0.0.1:{port}/" });
        using var provider = new HierarchyProvider(config, initializeWcf: false, bearerToken: TokenInfo.Create("tok"), allowFactoryCache: false);

        Assert.Equal(DatabaseTypeServer.ORACLE, ((IHierarchyProvider)provider).DatabaseType);
        Assert.Equal(("/admin/v1/settings/db/default", "Bearer tok"), await served);
    }
}
