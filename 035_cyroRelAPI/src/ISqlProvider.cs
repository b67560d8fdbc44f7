/*
 * Runs predefined SQL statements picked by ID with name-value arguments, as scalar, non-query or
 * reader calls.
 */
using cyroRel.API.Service;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace cyroRel.API
{
    public interface ISqlProvider
    {
        /// <summary>
        /// The scalar result is typed as object, so callers must cast it.
        /// </summary>
        Task<HierarchyProviderResult<object>> Sql_ExecutePredefinedScalarAsync(string statementId, List<NameValue1> arguments);
        Task<HierarchyProviderResult<int>> Sql_ExecutePredefinedNonQueryAsync(string statementId, List<NameValue1> arguments);
        /// <summary>
        /// Returns the rows as a NorneniaResultTable.
        /// </summary>
        Task<HierarchyProviderResult<NorneniaResultTable>> Sql_ExecutePredefinedReaderAsync(string statementId, List<NameValue1> arguments);
    }
}
