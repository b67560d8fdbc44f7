/*
 * Selects a database configuration from a named list and attaches it to Entity Framework Core
 * options, optionally applying the matching provider through CloudSyncDbContext.Configure.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.Configuration;
using System.ComponentModel.DataAnnotations.Schema;

namespace cyroRel.CloudSync.DB
{
    public class DB
    {
        public List<DBConfig> Configs { get; set; }

        public string Default { get; set; }


        /// <summary>
        /// With Default set, First throws if no config has exactly that name; without it the first
        /// config is used, and a null Configs list yields null.
        /// </summary>
        public DBConfig DefaultConfig
        {
            get
            {
                if (!string.IsNullOrEmpty(this.Default))
                {
                    return this.Configs?.First(a => string.Equals(a.Name, this.Default, StringComparison.InvariantCulture));
                }

                return this.Configs?.First();
            }
        }
    }

    public static class DBConfigExtension
    {
        public static DbContextOptionsBuilder UseDbConfig(this DbContextOptionsBuilder optionsBuilder, DBConfig dBConfig, bool init = true)
        {
            // A new extension even when one is already present, so other options instances holding
            // the old one keep their config.
            var extension = new DBConfigContextExtension(dBConfig);
            ((IDbContextOptionsBuilderInfrastructure)optionsBuilder).AddOrUpdateExtension(extension);

            // When init is false, only the extension is attached and no provider is chosen here.
            if (init)
            {
                CloudSyncDbContext.Configure(dBConfig, optionsBuilder);
            }
            return optionsBuilder;
        }
    }
}
