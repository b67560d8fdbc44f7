/*
 * Generic storage contract for INamedConfig objects: find by name, get by id, add, update, remove,
 * list names, and fetch all entries or their info. Every method takes an optional additionalValues
 * dictionary and a cancellation token. Add, Remove and Update report success as a bool. Priority
 * and CanWrite describe the provider itself.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IWorkflowConfigProvider
    {
        int Priority { get; }

        /// <summary>
        /// Find and Remove look up by name, while Get looks up by id.
        /// </summary>
        Task<T> Find<T>(string name, IDictionary<string, object> additionalValues = null, CancellationToken cancellationToken = default) where T : class, INamedConfig;

        Task<T> Get<T>(string id, IDictionary<string, object> additionalValues = null, CancellationToken cancellationToken = default) where T : class, INamedConfig;

        Task<bool> Add<T>(T entity, IDictionary<string, object> additionalValues = null, CancellationToken cancellationToken = default) where T : class, INamedConfig;

        Task<bool> Remove<T>(string name, IDictionary<string, object> additionalValues = null, CancellationToken cancellationToken = default) where T : class, INamedConfig;

        Task<bool> Update<T>(T entity, IDictionary<string, object> additionalValues = null, CancellationToken cancellationToken = default) where T : class, INamedConfig;

        Task<IEnumerable<T>> GetAll<T>(IDictionary<string, object> additionalValues = null, CancellationToken cancellationToken = default) where T : class, INamedConfig;

        Task<IEnumerable<string>> List<T>(IDictionary<string, object> additionalValues = null, CancellationToken cancellationToken = default) where T : class, INamedConfig;

        /// <summary>
        /// name is nullable and is null when omitted; results come back as INamedConfig rather than
        /// T.
        /// </summary>
        Task<IEnumerable<INamedConfig>> GetInfo<T>(string? name = null, IDictionary<string, object> additionalValues = null, CancellationToken cancellationToken = default) where T : class, INamedConfig;

        bool CanWrite();
    }
}
