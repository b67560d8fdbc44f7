// Session 4 (helper F): IHierarchyProvider.DatabaseType, the kind of the server's database (003 QueryHintsControl offers the
// MSSQL or the Oracle query hints by it). No WCF/gRPC operation of the client carries it. Twins that read the server's database
// kind: 057 CyroRelDbConfig and 006 RepositoryDatabaseFactory, through the core admin API GET /admin/v1/settings/db/default
// (025 SettingsApi.GetDbDefault, DBSettingDTO field "dbType", 025 DatabaseType "MSSQL" = 1, "Oracle" = 2, …).
// Read once per provider from the environment's CoreUrl with the session's bearer token. MSSQL -> MSSQL, Oracle -> ORACLE;
// another kind or no CoreUrl -> NotSet; a refused/failed read (e.g. a token without the admin API scope) gives NotSet this
// time and is tried again on the next access. With NotSet the control offers neither database's hints.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
  public partial class HierarchyProvider
  {
    private DatabaseTypeServer? _databaseType;

    public DatabaseTypeServer DatabaseType => (_databaseType ??= DatabaseType_Read()) ?? DatabaseTypeServer.NotSet;

    /// <summary>The server's database kind; null when the read failed, so the next access tries again.</summary>
    private DatabaseTypeServer? DatabaseType_Read()
    {
      string coreUrl = Configuration?.CurrentEnvironment?.CoreUrl;
      if (string.IsNullOrEmpty(coreUrl))
        return DatabaseTypeServer.NotSet;
      try
      {
        using var http = new HttpClient();
        using var request = new HttpRequestMessage(HttpMethod.Get, coreUrl.TrimEnd('/') + "/admin/v1/settings/db/default");
        request.Headers.Accept.ParseAdd("application/json");
        string token = _state?.BearerToken?.Token;
        if (!string.IsNullOrEmpty(token))
          request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        using var response = http.Send(request);
        response.EnsureSuccessStatusCode();
        using var reader = new StreamReader(response.Content.ReadAsStream());
        return DatabaseType_FromAdminApi(JObject.Parse(reader.ReadToEnd())["dbType"]?.ToString());
      }
      catch (Exception ex)
      {
        _log.Exception(ex);
        return null;
      }
    }

    /// <summary>025 DatabaseType by name (StringEnumConverter) or number.</summary>
    internal static DatabaseTypeServer DatabaseType_FromAdminApi(string dbType) => dbType?.Trim().ToUpperInvariant() switch
    {
      "MSSQL" or "1" => DatabaseTypeServer.MSSQL,
      "ORACLE" or "2" => DatabaseTypeServer.ORACLE,
      _ => DatabaseTypeServer.NotSet,
    };
  }
}
