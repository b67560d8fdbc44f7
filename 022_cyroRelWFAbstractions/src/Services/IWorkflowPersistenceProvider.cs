/*
 * Generic collection store: types are registered with an optional id selector, indexes are ensured
 * by a field expression, and objects are read, added, updated or deleted per named collection
 * through LINQ expression filters. Add, Delete and Update report success as a bool.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IWorkflowPersistenceProvider
    {
        /// <summary>
        /// idField is optional and is null when omitted.
        /// </summary>
        Task RegisterCollectionType<T>(Expression<Func<T, object>> idField = null) where T : class;

        Task EnsureIndex<T>(string collection, string name, Expression<Func<T, object>> field, CancellationToken cancellationToken = default(CancellationToken)) where T : class;

        Task<IEnumerable<T>> Get<T>(string collection, Expression<Func<T, bool>> filter, CancellationToken cancellationToken = default(CancellationToken)) where T : class;

        Task<IEnumerable<T>> GetAll<T>(string collection, CancellationToken cancellationToken = default(CancellationToken)) where T : class;

        Task<bool> Add<T>(string collection, T obj, CancellationToken cancellationToken = default(CancellationToken)) where T : class;

        Task<bool> Delete<T>(string collection, Expression<Func<T, bool>> filter, CancellationToken cancellationToken = default(CancellationToken)) where T : class;

        /// <summary>
        /// Update pairs a filter that selects stored objects with the replacement obj.
        /// </summary>
        Task<bool> Update<T>(string collection, Expression<Func<T, bool>> filter, T obj, CancellationToken cancellationToken = default(CancellationToken)) where T : class;
    }
}
