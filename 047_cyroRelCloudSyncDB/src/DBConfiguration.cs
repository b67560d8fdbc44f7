/*
 * Carries a DBConfig inside Entity Framework Core options and builds the final connection string
 * from it. DBConfigContextExtension registers no services; it exists so contexts can recover the
 * config with FindExtension, and its info class decides when contexts may share EF's internal
 * service provider. DBConfig fills the configured password, plain or decrypted, into the
 * connection string template.
 */
using cyroRel.CloudSync.API;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace cyroRel.CloudSync.DB
{
    public class DBConfigContextExtension : IDbContextOptionsExtension
    {
        public DBConfig DbConfig { get; }


        public DBConfigContextExtension(DBConfig config)
        {
            this.DbConfig = config;
        }
        public DbContextOptionsExtensionInfo Info => new DBContextExtensionInfo(this);

        public void ApplyServices(IServiceCollection services)
        {
        }

        public void Validate(IDbContextOptions options)
        {
        }

        private class DBContextExtensionInfo : DbContextOptionsExtensionInfo
        {
            private readonly DBConfigContextExtension parent;

            public DBContextExtensionInfo(DBConfigContextExtension info)
                : base(info)
            {
                parent = info;
            }

            public override bool IsDatabaseProvider
                => false;

            public override string LogFragment
                => "DBConfig";

            /// <summary>
            /// The constant hash puts every such extension in one bucket and leaves the decision to
            /// ShouldUseSameServiceProvider: contexts share an internal service provider only when
            /// they carry the very same extension instance.
            /// </summary>
            public override int GetServiceProviderHashCode()
                => 0;

            public override bool ShouldUseSameServiceProvider(DbContextOptionsExtensionInfo other)
                => other is DBContextExtensionInfo otherInfo
                    && ReferenceEquals(otherInfo.parent, parent);

            public override void PopulateDebugInfo(IDictionary<string, string> debugInfo)
            {
                if (parent?.DbConfig != null)
                {
                    // IDictionary.Add throws if one of these keys is already present.
                    debugInfo.Add("DBConfig:Scheme", parent?.DbConfig.Scheme);
                    debugInfo.Add("DBConfig:Name", parent?.DbConfig.Name);
                }
            }
        }
    }

    public class DBConfig : IDatabaseConfiguration
    {
        public DatabaseType Type { get; set; }

        public string Name { get; set; }

        public string ConnectionString { get; set; }

        public string EncryptedPassWord { get; set; }

        /// <summary>
        /// if defined, will be used instead of encrypted one
        /// </summary>
        public string PassWord { get; set; }

        public string Scheme { get; set; }

        public string CreateConnectionString()
        {
            // ConnectionString is a composite format string with the password at {0}: "User
            // Id=app;Password={0}" with PassWord "pw" gives "User Id=app;Password=pw". A plain
            // password wins over the encrypted one, and with neither set the template is returned
            // as it is.
            if (!string.IsNullOrEmpty(PassWord))
            {
                return string.Format(ConnectionString, PassWord);
            }
            else if (!string.IsNullOrEmpty(EncryptedPassWord))
            {
                return string.Format(ConnectionString, Cryptography.Crypter.decrypt(EncryptedPassWord));
            }

            return ConnectionString;
        }
    }
}
