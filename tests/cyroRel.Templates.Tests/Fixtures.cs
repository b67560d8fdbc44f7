/*
 * Serves templates to the engine from an in-memory dictionary keyed by template id and culture
 * name. A test stores text under a key, and the engine fetches it through the IStorageProvider
 * calls. Lookup walks the cultures of the requested TemplateCulture in order and returns the first
 * stored match, wrapped in a private IStorageFile. Add, update, delete and list calls throw
 * NotSupportedException.
 */
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Abstractions.Services;

namespace cyroRel.Templates.Tests;

/// <summary>Templates kept in memory by id and culture (a host of the engine, for tests).</summary>
internal class MemoryStorage : IStorageProvider
{
    public Dictionary<(string Id, string Culture), string> Templates { get; } = new();

    public Task<IStorageFile> GetAsync(string id, TemplateCulture culture, GetOptions options = GetOptions.Default, CancellationToken cancellationToken = default)
    {
        // Enumerating the TemplateCulture yields culture names in order, and the first name with
        // an entry decides both the data and the Culture the returned file reports. The engine
        // test stores "de", asks for "de-CH", and gets the "de" file back.
        foreach (var c in culture)
        {
            if (Templates.TryGetValue((id, c), out var data))
                return Task.FromResult<IStorageFile>(new File { Id = id, Culture = c, Data = data });
        }
        // When no culture matches, a null file is returned rather than an exception. The engine
        // test for a missing id expects TemplateNotFoundException from the storage stage.
        return Task.FromResult<IStorageFile>(null!);
    }

    public Task<bool> ExistsAsync(string id, TemplateCulture cultures, CancellationToken cancellationToken = default)
        => Task.FromResult(cultures.Any(c => Templates.ContainsKey((id, c))));

    /// <summary>
    /// The single name is turned into a TemplateCulture by its explicit conversion, and the lookup
    /// is left to the multi-culture overload.
    /// </summary>
    public Task<bool> ExistsAsync(string id, string culture, CancellationToken cancellationToken = default) => ExistsAsync(id, (TemplateCulture)culture, cancellationToken);
    public Task<bool> AddAsync(IStorageFile file, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task<bool> UpdateAsync(IStorageFile file, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task<bool> DeleteAsync(string id, TemplateCulture? culture = null, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task<IEnumerable<string>> ListAsync(CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task<IEnumerable<string>> ListCulturesAsync(string id, CancellationToken cancellationToken = default) => throw new NotSupportedException();
    public Task<object> GetAdditionalResourceAsync(string templateId, string culture, string resourceId, CancellationToken cancellationToken = default) => Task.FromResult<object>(null!);

    private class File : IStorageFile
    {
        public string Id { get; set; } = "";
        public string Culture { get; set; } = "";
        public string? Data { get; set; }
        public IEnumerable<string>? AvailableCultures { get; set; }
        public IDictionary<string, object>? AdditionalResources { get; set; }
    }
}
