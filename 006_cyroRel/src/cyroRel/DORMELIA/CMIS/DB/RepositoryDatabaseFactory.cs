/*
 * Creates and caches one repository database object per repository name in a concurrent
 * dictionary, so later calls with the same name return the cached instance. On a cache miss it
 * reads the default database settings from the admin API clients and pulls the numeric hierarchy
 * id out of the repository's ItemUri. If no id is found, it throws a CmisException. Otherwise it
 * builds the instance from the scheme, connection string, database type and hierarchy id.
 */
using Microsoft.Extensions.Logging;
using System.Collections.Concurrent;
using System.Text.RegularExpressions;
using cyroRel.DORMELIA.CMIS.Common;
using cyroRel.Core.AdminAPI.Extensions.ClientProvider;

namespace cyroRel.DORMELIA.CMIS.DB
{
    /// <summary>
    /// Factory for RepositoryDatabase instances.
    /// Responsibilities:
    ///  - cache repository database instances per tenant/server
    ///  - configure repository database instances based on application and repository configuration
    ///  - ensure thread-safe instance creation while serving multiple concurrent requests from different tenants/servers
    /// Singleton instance.
    /// </summary>
    public class RepositoryDatabaseFactory : IRepositoryDatabaseFactory
    {
        private readonly ILogger<RepositoryDatabaseFactory> _logger;
        private readonly ILoggerFactory _loggerFactory;
        private readonly IAdminApiClients _adminApiClients;

        private readonly object _lockDbProtection = new();
        private ConcurrentDictionary<string, IRepositoryDatabase> repositoryDatabases = new();

        /// <summary>
        /// Example ItemUri tenant/server provider:
        ///  - .../cyroRel/CMIS/SERVERS/11/TmpCmisTypeperf/hierarchy=201
        /// </summary>
        public RepositoryDatabaseFactory(
            ILogger<RepositoryDatabaseFactory> logger,
            ILoggerFactory loggerFactory,
            IAdminApiClients adminApiClients)
        {
            _logger = logger;
            _adminApiClients = adminApiClients;
            _loggerFactory = loggerFactory;
        }

        /// <summary>
        /// Returns cached RepositoryDatabase instance or creates and configures a new one.
        /// </summary>
        /// <exception cref="CmisException"></exception>
        public IRepositoryDatabase GetRepositoryDatabase(
            string repositoryName,
            CyroRelSettings settings)
        {
            // The cache key is only the repository name, so settings passed on later calls are
            // ignored once an entry exists. Under concurrent misses for the same name, GetOrAdd
            // may run the delegate more than once but stores a single result. An exception thrown
            // inside the delegate caches nothing, so a later call tries again.
            return repositoryDatabases.GetOrAdd(
                repositoryName,
                name =>
                {
                    var dbSetting =
                        _adminApiClients.Settings.GetDbDefault(null);

                    var hierarchyId = 0;

                    // "hierarchy=201"
                    if (settings.Repositories.TryGetValue(name, out var repo) &&
                        repo != null)
                    {
                        // For an ItemUri ending in .../TmpCmisTypeperf/hierarchy=201 the match
                        // captures 201.
                        Regex regex = new Regex(@"hierarchy=(?<hierarchyId>\d+)");

                        Match match = regex.Match(repo?.ItemUri ?? "");

                        if (match.Success && match.Groups.TryGetValue("hierarchyId", out var hId))
                        {
                            // If parsing fails, for example because the digit run is too large for
                            // an int, hierarchyId is set to 0 and the check below rejects the
                            // repository.
                            int.TryParse(hId.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out hierarchyId);
                        }
                    }

                    // Zero covers a missing repository entry, a missing ItemUri, a URI without the
                    // hierarchy pattern, or an explicit hierarchy=0.
                    if (hierarchyId == 0)
                        {
                        throw new cyroRel.DORMELIA.CMIS.Common.CmisException(
                            CmisErrorType.serviceUnavailable,
                            $"The repository '{name}' is not configured correctly. Unable to find the hierarchy in the ItemUri ({repo?.ItemUri}).");
                    }

                    var loggerRepositoryDatabase =
                        _loggerFactory.CreateLogger<RepositoryDatabase>();

                    // One shared lock serializes construction across all repository names.
                    lock (_lockDbProtection)
                    {
                        return new RepositoryDatabase(
                            name,
                            dbSetting.DbScheme,
                            dbSetting.DbConnectionString,
                            dbSetting.DbType.ToDatabaseType(),
                            hierarchyId,
                            loggerRepositoryDatabase
                            );
                    }
                });
        }
    }
}
