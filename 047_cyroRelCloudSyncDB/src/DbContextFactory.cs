/*
 * Builds CloudSyncDbContext instances from explicit settings or from the DB section of the
 * appsettings files, and serves as the design-time factory that EF Core tools call. Settings are
 * read from appsettings.json, then from a file named after ASPNETCORE_ENVIRONMENT (Production when
 * unset), then from a file named after the machine. Later files override keys from earlier ones.
 * GetDefaultConfig also feeds the parameterless constructors of the provider subclasses.
 */
using cyroRel.CloudSync.API;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.Extensions.Configuration;

namespace cyroRel.CloudSync.DB
{
    public class DbContextFactory : IDesignTimeDbContextFactory<CloudSyncDbContext>
    {
        /// <summary>
        /// Configures the provider through the same Use* helpers as CloudSyncDbContext; for any
        /// other type the options stay without a provider.
        /// </summary>
        public CloudSyncDbContext CreateDbContext(DBConfig config)
        {
            var builder = new DbContextOptionsBuilder<CloudSyncDbContext>();

            switch (config.Type)
            {
                case DatabaseType.Sqlite:
                    CloudSyncDbContext.UseSqlite(config, builder);
                    break;
                case DatabaseType.MsSql:
                    CloudSyncDbContext.UseSqlServer(config, builder);
                    break;
                case DatabaseType.Oracle:
                    CloudSyncDbContext.UseOracle(config, builder);
                    break;
            }

            return new CloudSyncDbContext(builder.Options, config);
        }

        /// <summary>
        /// Returns a provider subclass that configures itself in OnConfiguring, or null when the
        /// type matches none of the three cases.
        /// </summary>
        public CloudSyncDbContext CreateDbContext(DatabaseType database, string scheme = "_TABLEOWNER_", string connectionString = null)
        {
            var config = new DBConfig
            {
                Type = database,
                Scheme = scheme,
                ConnectionString = connectionString,
            };
            CloudSyncDbContext dbContext = null;

            switch (database)
            {
                case DatabaseType.MsSql:
                    dbContext = new MsSqlCloudSyncDbContext(config);
                    break;
                case DatabaseType.Oracle:
                    dbContext = new OracleCloudSyncDbContext(config);
                    break;
                case DatabaseType.Sqlite:
                    dbContext = new SqliteCloudSyncDbContext(config);
                    break;
            }

            return dbContext;
        }


        /// <summary>
        /// Called by EF Core design-time tools. args is ignored, and the DefaultConfig of the DB
        /// section decides provider and schema, so that section must be present.
        /// </summary>
        public CloudSyncDbContext CreateDbContext(string[] args)
        {
            // Build config   
            var config = new ConfigurationBuilder()
            .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
            .AddJsonFile($"appsettings.{Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production"}.json", optional: true, reloadOnChange: true)
            .AddJsonFile($"appsettings.{Environment.MachineName}.json", optional: true, reloadOnChange: true)
                .Build();

            var db = config.GetSection("DB").Get<DB>();
            return this.CreateDbContext(db.DefaultConfig);
        }

        public static CloudSyncDbContext CreateDefaultDbContext(DatabaseType databaseType)
        {
            var db = GetDefaultConfig(databaseType);

            var dbContextFactory = new DbContextFactory();
            return dbContextFactory.CreateDbContext(db);
        }

        /// <summary>
        /// The configuration files are read again on every call, so edits to them show up in the
        /// next context created.
        /// </summary>
        public static DBConfig GetDefaultConfig(DatabaseType databaseType)
        {
            var config = new ConfigurationBuilder()
            .AddJsonFile("appsettings.json", optional: false, reloadOnChange: true)
            .AddJsonFile($"appsettings.{Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT") ?? "Production"}.json", optional: true, reloadOnChange: true)
            .AddJsonFile($"appsettings.{Environment.MachineName}.json", optional: true, reloadOnChange: true)
                .Build();

            var builder = new DbContextOptionsBuilder<CloudSyncDbContext>();

            var db = config.GetSection("DB").Get<DB>();

            // no db list is defined, use old way
            if ((db?.Configs?.Count ?? 0) == 0)
            {
                return config.GetSection("DB").Get<DBConfig>();
            }

            // The entry whose Name equals the enum name wins, for example Oracle for
            // DatabaseType.Oracle. Failing that, the first entry of the same Type is used, and
            // null is returned when neither exists.
            var selection = db.Configs.FirstOrDefault(c => c.Name == databaseType.ToString());
            if (selection == null)
            {
                selection = db.Configs.FirstOrDefault(c => c.Type == databaseType);
            }

            return selection;
        }
    }
}
