/*
 * Database settings: which provider to use, the connection string, the database name, the
 * transaction isolation level and flags for retries, large-data optimization and query logging,
 * each with its own default.
 */
using System.ComponentModel.DataAnnotations;

namespace cyroRel.WF.Abstractions.Config
{
  public class DbConfig
  {
    public enum ProviderEnum
    {
      MongoDB,
      WfSqlServer,
      SqlServer,
    }

    [Required]
    public DbConfig.ProviderEnum Provider { get; set; } = DbConfig.ProviderEnum.SqlServer;
    public string ConnectionString { get; set; }
    public string DbName { get; set; } = "cyroRel_WF";
    /// <summary>
    /// The default ReadUncommitted lets reads see changes that other transactions have not
    /// committed yet.
    /// </summary>
    public System.Data.IsolationLevel IsolationLevel { get; set; } = System.Data.IsolationLevel.ReadUncommitted;
    public bool RetryOnFailure { get; set; } = false;
    public bool LargeDataOptimized { get; set; } = true;
    public bool LogQueries { get; set; } = false;
  }
}
