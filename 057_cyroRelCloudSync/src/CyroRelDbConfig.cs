/*
 * Supplies database settings either from bound options or, when those are missing or typed NotSet,
 * from the admin API's default database settings fetched on first access. The constructor keeps
 * the options value only when it is usable, and otherwise requires the URL settings. The Config
 * getter fetches the settings once, maps the admin API's database type onto the local enum and
 * caches the result for later calls. Name, ConnectionString, Scheme and Type all read through
 * Config, so the first read of any of them can start the fetch.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using cyroRel.Core.AdminAPI;
using cyroRel.Core.AdminAPI.Extensions.ClientProvider;
using cyroRel.Web.Common.Config;
using cyroRel.CloudSync.DB;
using System;
using System.ComponentModel.DataAnnotations;
using cyroRel.CloudSync.API;

namespace cyroRel.CloudSync
{
   public class UrlsConfigExtended : UrlsConfig
   {
      /// <summary>
      /// Marks the core server address as mandatory for data-annotation validation; it is also the
      /// server named in the fetch log messages.
      /// </summary>
      [Required]
      public Uri cyroRelCore { get; set; }

      public Uri cyroRelIdentity { get; set; }

      /// <summary>
      /// Null when the Uri is null; otherwise the exact text the Uri was built from.
      /// </summary>
      public string cyroRelCoreStr => cyroRelCore?.OriginalString;

      public string cyroRelIdentityStr => cyroRelIdentity?.OriginalString;

      /// <summary>
      /// cyroRel identity server client_id.
      /// </summary>
      /// <remarks>default = "cyroRel.Core.AdminAPI.Client"</remarks>
      public string IdentityClientId { get; set; } = "cyroRel.Core.AdminAPI.Client";

      /// <summary>
      /// cyroRel identity server client_secret.
      /// </summary>
      public string IdentityClientSecret { get; set; } = "<identity-client-secret>";
   }

   public class DatabaseConfiguration : IDatabaseConfiguration
   {
      /// <summary>
      /// Not readonly because the Config getter fills it in after fetching.
      /// </summary>
      private DBConfig config;

      private readonly UrlsConfigExtended cyroRelSettings;
      private readonly ILogger<DatabaseConfiguration> logger;
      private readonly IAdminApiClients adminApiClients;

      public DatabaseConfiguration(ILogger<DatabaseConfiguration> log, IOptions<DBConfig> optionsConfig, IAdminApiClients adminApiClients = null, UrlsConfigExtended urlsConfig = null)
      {
         logger = log;

         var dbConfig = optionsConfig?.Value;
         // A DBConfig whose Type is NotSet is ignored. That leaves config null, so the first
         // Config access fetches the settings from the admin server.
         if (dbConfig != null && dbConfig.Type != DatabaseType.NotSet)
            this.config = dbConfig;

         // The fetch path logs the server from these settings, so without usable options
         // construction fails here rather than later inside Config.
         if (this.config == null && urlsConfig == null)
            throw new ArgumentNullException(nameof(urlsConfig), $"The argument '{nameof(UrlsConfigExtended)}? {nameof(urlsConfig)}' must be set if '{nameof(IDatabaseConfiguration)} config' is null!");

         cyroRelSettings = urlsConfig;
         this.adminApiClients = adminApiClients;
      }

      public DBConfig Config
      {
         get
         {
            if (this.config == null)
            {
               try
               {
                  // Blocks on the async call; a failure surfaces here wrapped in an
                  // AggregateException and reaches the catch below.
                  var dbConf = this.adminApiClients.Settings.GetDbDefaultAsync().Result;

                  var fetchedConfig = new DBConfig
                  {
                     ConnectionString = dbConf.DbConnectionString,
                     Scheme = dbConf.DbScheme,
                  };

                  // MSSQL, PostgreSQL and Firebird all map to MsSql; any value other than Oracle
                  // leaves Type as the new DBConfig set it.
                  switch (dbConf.DbType)
                  {
                     case Core.AdminAPI.Model.DatabaseType.MSSQL:
                     case Core.AdminAPI.Model.DatabaseType.PostgreSQL:
                     case Core.AdminAPI.Model.DatabaseType.Firebird:
                        fetchedConfig.Type = DatabaseType.MsSql;
                        break;                   
                     case Core.AdminAPI.Model.DatabaseType.Oracle:
                        fetchedConfig.Type = DatabaseType.Oracle;
                        break;
                     default:            
                        break;
                  }             

                  // Cached only after mapping, so a failed fetch leaves config null and the next
                  // access tries again.
                  this.config = fetchedConfig;
             
                  logger.LogDebug("Database configuration from {Server} fetched!", cyroRelSettings.cyroRelCore);
               }
               catch (Exception x)
               {
                  // The exception is logged and then rethrown unchanged to the caller.
                  logger.LogError(x, "Unable to fetch the database configuration from {Server}!", cyroRelSettings.cyroRelCore);
                  throw;
               }
            }

            // Either the options given to the constructor or the settings fetched and cached
            // above.
            return config;
         }
      }

      /// <inheritdoc/>
      public string Name => 
         Config.Name;

      /// <inheritdoc/>
      public string ConnectionString => 
         Config.ConnectionString;

      /// <inheritdoc/>
      public string Scheme => 
         Config.Scheme;

      /// <inheritdoc/>
      public DatabaseType Type => 
         Config.Type;
   }
}
