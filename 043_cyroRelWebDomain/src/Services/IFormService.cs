/*
 * Reads, validates and saves item forms, and resolves lookup values and lookup dependencies.
 * GetForm may return null, and ValidateForm returns a string-to-string dictionary rather than a
 * bool.
 */
using cyroRel.Web.Domain.DTO;
using System.Threading;

namespace cyroRel.Web.Domain.Services;

public interface IFormService
{
    Task<FormResultDTO?> GetForm(string itemUri, bool isOfflineSync, CancellationToken cancellationToken = default);

    Task<LookupValuesResultDTO> GetLookupValues(GetLookupValuesRequestDTO lookupValuesRequestDTO, CancellationToken cancellationToken = default);

    Task<IEnumerable<CurrentLookupValuesDTO>> GetLookupDependencies(GetLookupDependenciesRequestDTO lookupDependenciesRequestDTO, CancellationToken cancellationToken = default);

    Task<bool> SaveForm(SaveFormRequestDTO dto, CancellationToken cancellationToken = default);

    Task<Dictionary<string, string>> ValidateForm(ValidateFormRequestDTO dto, CancellationToken cancellationToken = default);
}
