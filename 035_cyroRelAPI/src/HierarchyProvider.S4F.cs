// Session 4 (helper F): IHierarchyProvider.DatabaseType, the kind of the server's database (003 QueryHintsControl offers the
// MSSQL or the Oracle query hints by it). No WCF/gRPC operation of the client carries it. Twins that read the server's database
// kind: 057 CyroRelDbConfig and 006 RepositoryDatabaseFactory, through the core admin API GET /admin/v1/settings/db/default
// (025 SettingsApi.GetDbDefault, called here the same way).
// Read once per provider from the environment's CoreUrl with the session's bearer token. MSSQL -> MSSQL, Oracle -> ORACLE;
// another kind or no CoreUrl -> NotSet; a refused/failed read (e.g. a token without the admin API scope) gives NotSet this
// time and is tried again on the next access. With NotSet the control offers neither database's hints.
using System;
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
        var settings = new cyroRel.Core.AdminAPI.Api.SettingsApi(new cyroRel.Core.AdminAPI.Client.Configuration { BasePath = coreUrl, AccessToken = _state?.BearerToken?.Token });
        return settings.GetDbDefault()?.DbType switch
        {
          cyroRel.Core.AdminAPI.Model.DatabaseType.MSSQL => DatabaseTypeServer.MSSQL,
          cyroRel.Core.AdminAPI.Model.DatabaseType.Oracle => DatabaseTypeServer.ORACLE,
          _ => DatabaseTypeServer.NotSet,
        };
      }
      catch (Exception ex)
      {
        _log.Exception(ex);
        return null;
      }
    }
  }
}
