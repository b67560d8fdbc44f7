/*
 * Defines the EF Core context for the cloud-sync tables, one subclass each for Oracle, SQL Server
 * and SQLite, and two services that make migrations and the cached model depend on the database
 * schema. A DBConfig reaches the context either directly through a constructor or as a
 * DBConfigContextExtension on the options. Configure then chooses the provider by DatabaseType and
 * swaps in the schema-aware services. OnModelCreating sets the default schema from that config and
 * declares indexes and cascading relations. It then rewrites every table, column, key, foreign-key
 * and index name into upper case with underscores.
 */
using cyroRel.CloudSync.API;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Internal;
using System.Reflection;

namespace cyroRel.CloudSync.DB
{
    public class OracleCloudSyncDbContext : CloudSyncDbContext
    {
        /// <summary>
        /// The parameterless constructors take the default config for their provider type from
        /// DbContextFactory, and the DBConfig overloads take an explicit one.
        /// </summary>
        public OracleCloudSyncDbContext()
            : base(DbContextFactory.GetDefaultConfig(DatabaseType.Oracle))
        {
        }

        public OracleCloudSyncDbContext(DBConfig dBConfig) : base(dBConfig)
        {
        }

        /// <summary>
        /// Does not call the base OnConfiguring, so each subclass applies its own provider to the
        /// stored config whatever that config's Type says.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            CloudSyncDbContext.UseOracle(this.db, options);
        }
    }

    public class MsSqlCloudSyncDbContext : CloudSyncDbContext
    {
        public MsSqlCloudSyncDbContext()
            : base(DbContextFactory.GetDefaultConfig(DatabaseType.MsSql))
        {
        }
        public MsSqlCloudSyncDbContext(DBConfig dBConfig) : base(dBConfig)
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            CloudSyncDbContext.UseSqlServer(this.db, options);
        }
    }

    public class SqliteCloudSyncDbContext : CloudSyncDbContext
    {
        public SqliteCloudSyncDbContext()
            : base(DbContextFactory.GetDefaultConfig(DatabaseType.Sqlite))
        {
        }


        public SqliteCloudSyncDbContext(DBConfig dBConfig) : base(dBConfig)
        {
        }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            CloudSyncDbContext.UseSqlite(this.db, options);
        }
    }


    /// <summary>
    /// Replaces EF Core's migrations assembly so that a migration class can receive the running
    /// context's schema through its constructor.
    /// </summary>
    public class DbSchemaAwareMigrationAssembly : MigrationsAssembly
    {
        private readonly DbContext _context;

        public DbSchemaAwareMigrationAssembly(
            ICurrentDbContext currentContext,
            IDbContextOptions options,
            IMigrationsIdGenerator idGenerator,
            IDiagnosticsLogger<DbLoggerCategory.Migrations> logger)
            : base(currentContext, options, idGenerator, logger)
        {
            // Kept so CreateMigration can check whether the context supplies a schema.
            _context = currentContext.Context;
        }

        public override Migration CreateMigration(TypeInfo migrationClass, string activeProvider)
        {
            if (activeProvider == null)
            {
                throw new ArgumentNullException(nameof(activeProvider));
            }

            // A migration gets the schema only when it declares a constructor taking just an
            // IDbContextSchema and the current context implements that interface; e.g. a
            // CloudSyncDbContext whose config has Scheme "SYNC" passes itself, so the migration
            // reads Schema "SYNC".
            if (migrationClass.GetConstructor(new[] { typeof(IDbContextSchema) }) != null
                && _context is IDbContextSchema schemaHelper)
            {
                var migration = (Migration)Activator.CreateInstance(migrationClass.AsType(), schemaHelper);
                // Set here because the instance is built by Activator rather than by the base
                // implementation.
                migration.ActiveProvider = activeProvider;
                return migration;
            }

            // Any other migration class is constructed the default way.
            return base.CreateMigration(migrationClass, activeProvider);
        }
    }

    /// <summary>
    /// Keys the cached model on the context's schema too, so contexts of one type that name
    /// different schemas each get their own model.
    /// </summary>
    public class DbSchemaAwareModelCacheKeyFactory : IModelCacheKeyFactory
    {
        /// <summary>
        /// The tuple compares by value: two contexts of one type with schemas "A" and "B" get
        /// different keys and so separate models, while contexts not implementing IDbContextSchema
        /// all carry a null schema in the key.
        /// </summary>
        public object Create(DbContext context, bool designTime)
            => (context.GetType(), (context as IDbContextSchema)?.Schema, designTime);
    }

    public class CloudSyncDbContext : DbContext, IDbContextSchema
    {
        /// <summary>
        /// Name of the migration history table, which each provider setup below places in the
        /// config's schema.
        /// </summary>
        private const string History_Table = "IP_CLOUD_DB_HISTORY";

        protected DBConfig db;

        /// <summary>
        /// Applies the provider that matches db.Type to the builder; a null config does nothing,
        /// and a Type matching none of the three branches leaves the builder without a provider.
        /// </summary>
        public static void Configure(DBConfig db, DbContextOptionsBuilder builder)
        {
            if (db == null)
            {
                return;
            }
            if (builder == null)
            {
                // With no builder given, the configuration goes into a new one created here.
                builder = new DbContextOptionsBuilder<CloudSyncDbContext>();
            }

            if (db.Type == DatabaseType.Sqlite)
            {
                CloudSyncDbContext.UseSqlite(db, builder);
            }

            if (db.Type == DatabaseType.MsSql)
            {
                CloudSyncDbContext.UseSqlServer(db, builder);
            }

            if (db.Type == DatabaseType.Oracle)
            {
                CloudSyncDbContext.UseOracle(db, builder);
            }
        }

        /// <summary>
        /// Each provider also swaps in the schema-aware migrations assembly, so migrations receive
        /// the context's schema, and the schema-aware model cache key.
        /// </summary>
        public static void UseSqlite(DBConfig db, DbContextOptionsBuilder builder)
        {
            // db.Scheme names the schema of the migrations history table, and
            // CreateConnectionString fills in the password.
            builder.UseSqlite(db.CreateConnectionString(), options => options.MigrationsHistoryTable(CloudSyncDbContext.History_Table, db.Scheme));
            builder.ReplaceService<IMigrationsAssembly, DbSchemaAwareMigrationAssembly>();
            builder.ReplaceService<IModelCacheKeyFactory, DbSchemaAwareModelCacheKeyFactory>();
        }

        public static void UseSqlServer(DBConfig db, DbContextOptionsBuilder builder)
        {
            builder.UseSqlServer(db.CreateConnectionString(), options => options.MigrationsHistoryTable(History_Table, db.Scheme));
            builder.ReplaceService<IMigrationsAssembly, DbSchemaAwareMigrationAssembly>();
            builder.ReplaceService<IModelCacheKeyFactory, DbSchemaAwareModelCacheKeyFactory>();
        }

        public static void UseOracle(DBConfig db, DbContextOptionsBuilder builder)
        {
            builder.UseOracle(db.CreateConnectionString(), options => options.MigrationsHistoryTable(History_Table, db.Scheme));
            builder.ReplaceService<IMigrationsAssembly, DbSchemaAwareMigrationAssembly>();
            builder.ReplaceService<IModelCacheKeyFactory, DbSchemaAwareModelCacheKeyFactory>();
        }

        /// <summary>
        /// Re-applies the stored config to a builder seeded with the given options; the internal
        /// constructors call it after db is set.
        /// </summary>
        private void ConfigureOptions(DbContextOptions<CloudSyncDbContext> options)
        {
            if (db == null)
            {
                return;
            }

            var builder = new DbContextOptionsBuilder<CloudSyncDbContext>(options);

            Configure(db, builder);
        }

        /// <summary>
        /// Reads the config from a DBConfigContextExtension on the options; without one, db stays
        /// null and ConfigureOptions does nothing.
        /// </summary>
        internal CloudSyncDbContext(DbContextOptions<CloudSyncDbContext> options)
            : base(options)
        {
            var dbConfig = options.FindExtension<DBConfigContextExtension>();
            this.db = dbConfig?.DbConfig;

            ConfigureOptions(options);
        }

        /// <summary>
        /// Only reads the config; provider setup is left to OnConfiguring or to whoever built the
        /// options.
        /// </summary>
        public CloudSyncDbContext(DbContextOptions options) : base(options)
        {
            var dbConfig = options.FindExtension<DBConfigContextExtension>();
            this.db = dbConfig?.DbConfig;
        }

        /// <summary>
        /// The explicit dBConfig takes the place of any extension on the options.
        /// </summary>
        internal CloudSyncDbContext(DbContextOptions<CloudSyncDbContext> options, DBConfig dBConfig) :
            base(options)
        {
            this.db = dBConfig;

            ConfigureOptions(options);
        }

        protected CloudSyncDbContext(DBConfig dBConfig)
        {
            this.db = dBConfig;

            CloudSyncDbContext.Configure(this.db, null);
        }

        public DbSet<TabCloud> Clouds { get; set; }

        public DbSet<TabCloudO365> O365Subscription { get; set; }

        public DbSet<TabCloudO365Item> O365Items { get; set; }

        /// <summary>
        /// returns current DB schema
        /// </summary>
        /// <returns></returns>
        public string? Schema => db?.Scheme;

        /// <summary>
        /// Acts only when nothing has configured the options yet: a DBConfigContextExtension on
        /// them supplies the config and provider, and otherwise a local SQLite file is used.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            if (!options.IsConfigured)
            {
                var dbConfig = options.Options.FindExtension<DBConfigContextExtension>();
                if (dbConfig != null)
                {
                    // Stored so that OnModelCreating and Schema see the same config that chose the
                    // provider.
                    this.db = dbConfig.DbConfig;
                    CloudSyncDbContext.Configure(this.db, options);
                }
                else
                {
                    options.UseSqlite("Data Source=blogging.db");
                }
            }

            base.OnConfiguring(options);
        }


        /// <summary>
        /// Converts a camel-case name to an uppercase underscore separated name,
        /// e.g. "CompanyName" to "COMPANY_NAME".
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        private static string ConvertCase(string name)
        {
            var builder = new System.Text.StringBuilder();

            // firstChar is true at the start, after an uppercase letter and after an underscore,
            // so an underscore goes only before a capital that follows some other character:
            // "IPCloud" gives "IPCLOUD", "Tab2Cloud" gives "TAB2_CLOUD", and "IX_IP_CLOUD_N" comes
            // back unchanged.
            bool firstChar = true;

            // A null name throws here, so every name passed in must be set.
            foreach (var ch in name)
            {
                if (Char.IsUpper(ch))
                {
                    if (firstChar == false)
                    {
                        builder.Append("_");
                    }

                    firstChar = true;
                }
                else
                {
                    if (ch == '_')
                        firstChar = true;
                    else
                        firstChar = false;
                }

                builder.Append(Char.ToUpper(ch));
            }

            return builder.ToString();
        }
         
        /// <summary>
        ///  Converts table name to uppercase
        /// </summary>
        /// <param name="modelBuilder"></param>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);

            // db must be set by now; a context without a config fails here with a
            // NullReferenceException.
            modelBuilder.HasDefaultSchema(db.Scheme);

            var tabCloudBuilder = modelBuilder.Entity<TabCloud>();

            // Stores the Type enum as its name in a non-Unicode text column instead of as a
            // number.
            tabCloudBuilder.Property(e => e.Type).IsUnicode(false).HasConversion<string>();
            tabCloudBuilder.HasIndex(new[] { nameof(TabCloud.Name) }).IsUnique(true).HasDatabaseName("IX_IP_CLOUD_N");

            // Deleting a cloud cascades to its O365 subscriptions, and deleting a subscription
            // cascades to its items as configured below.
            tabCloudBuilder.HasMany(o => o.O365Clouds).WithOne(i => i.Cloud).HasForeignKey(i => i.CloudId).IsRequired().OnDelete(DeleteBehavior.Cascade).HasConstraintName("FK_IP_CLOUD_O365");

            tabCloudBuilder.Property(e => e.TenantCloud).IsUnicode(false);

            var cloudO365Builder = modelBuilder.Entity<TabCloudO365>();

            cloudO365Builder.HasIndex(new[] { nameof(TabCloudO365.CloudId) }).HasDatabaseName("IX_IP_CLOUD_O365_C");

            cloudO365Builder.Property(e => e.SubscriptionId).IsUnicode(false);

            cloudO365Builder.Property(e => e.ClientState).IsUnicode(false);

            cloudO365Builder.Property(e => e.Delta).IsUnicode(false);

            cloudO365Builder.HasMany(o => o.Items).WithOne(i => i.Cloud).HasForeignKey(i => i.CloudId).IsRequired().OnDelete(DeleteBehavior.Cascade).HasConstraintName("FK_IP_CLOUD_O365_ITEM");

            var cloudO365ItemBuilder = modelBuilder.Entity<TabCloudO365Item>();

            // Lookup indexes on item id, document id and owning subscription, none of them unique.
            cloudO365ItemBuilder.HasIndex(new[] { nameof(TabCloudO365Item.ItemId) }).IsUnique(false).HasDatabaseName("IX_IP_CLOUD_O365_ITEM_I");
            cloudO365ItemBuilder.HasIndex(new[] { nameof(TabCloudO365Item.Docid) }).IsUnique(false).HasDatabaseName("IX_IP_CLOUD_O365_ITEM_D");
            cloudO365ItemBuilder.HasIndex(new[] { nameof(TabCloudO365Item.CloudId) }).IsUnique(false).HasDatabaseName("IX_IP_CLOUD_O365_ITEM_C");

            cloudO365ItemBuilder.Property(e => e.ItemId).IsUnicode(false);
            cloudO365ItemBuilder.Property(e => e.ItemCTag).IsUnicode(false);

            cloudO365ItemBuilder.Property(e => e.Docid).IsUnicode(false);

            // converts all names to uppercase with underscores
            foreach (var entityType in modelBuilder.Model.GetEntityTypes())
            {
                //Tables
                entityType.SetTableName(ConvertCase(entityType.GetTableName()));

                //columns
                foreach (var property in entityType.GetProperties())
                {
                    // Columns are renamed from their base name, e.g. CloudId becomes CLOUD_ID and
                    // SubscriptionId becomes SUBSCRIPTION_ID.
                    property.SetColumnName(ConvertCase(property.GetColumnBaseName()));
                }

                // keys
                foreach (var key in entityType.GetKeys())
                {
                    // The underscore resets the check, so a key name such as PK_Clouds becomes
                    // PK_CLOUDS.
                    key.SetName(ConvertCase(key.GetName()));
                }

                // foreign keys
                foreach (var key in entityType.GetForeignKeys())
                {
                    // Explicit names such as FK_IP_CLOUD_O365 pass through unchanged, and the
                    // relationship setup must come before this loop so that those constraints
                    // exist when it runs.
                    key.SetConstraintName(ConvertCase(key.GetConstraintName()));
                }

                // indexes
                foreach (var index in entityType.GetIndexes())
                {
                    // The loop sees only the types, keys and indexes defined before it, which is
                    // why the renaming comes last in OnModelCreating.
                    index.SetDatabaseName(ConvertCase(index.GetDatabaseName()));
                }
            }
        }
    }

}
