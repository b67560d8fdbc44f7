using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Templates.Abstractions.Models;

namespace cyroRel.Templates.Abstractions.Services
{
    /// <summary>
    /// Stores templates by id and culture.
    /// </summary>
    public interface IStorageProvider
    {
        Task<bool> AddAsync(IStorageFile file, CancellationToken cancellationToken = default);

        Task<bool> UpdateAsync(IStorageFile file, CancellationToken cancellationToken = default);

        Task<bool> DeleteAsync(string id, TemplateCulture? culture = null, CancellationToken cancellationToken = default);

        /// <summary>True if the template exists in any of the cultures.</summary>
        Task<bool> ExistsAsync(string id, TemplateCulture cultures, CancellationToken cancellationToken = default);

        Task<bool> ExistsAsync(string id, string culture, CancellationToken cancellationToken = default);

        /// <summary>The template in the first of the cultures it exists in, or null.</summary>
        Task<IStorageFile> GetAsync(string id, TemplateCulture culture, GetOptions options = GetOptions.Default, CancellationToken cancellationToken = default);

        Task<IEnumerable<string>> ListAsync(CancellationToken cancellationToken = default);

        Task<IEnumerable<string>> ListCulturesAsync(string id, CancellationToken cancellationToken = default);

        /// <summary>An additional resource (e.g. an image) of a template.</summary>
        Task<object> GetAdditionalResourceAsync(string templateId, string culture, string resourceId, CancellationToken cancellationToken = default);
    }
}
