/*
 * Implements the template storage abstraction on top of the hierarchy provider. Each call checks
 * its required arguments, forwards to the matching Template_ provider method, and turns an
 * unsuccessful result into a HierarchyStorageProviderException that carries that result. GetAsync
 * copies the returned template into a HierarchyTemplateStorageFile. The culture-set overload of
 * ExistsAsync differs from the others, as it skips failures instead of throwing.
 */
using cyroRel.API.Templates.Extensions;
using cyroRel.Common.Templates;
using cyroRel.Templates.Abstractions.Models;
using cyroRel.Templates.Abstractions.Services;

namespace cyroRel.API.Templates
{
    internal class TemplateHierarchyStorageProvider : IStorageProvider
    {
        private readonly IHierarchyProvider provider;

        public TemplateHierarchyStorageProvider(IHierarchyProvider provider)
        {
            this.provider = provider;
        }

        public async Task<bool> AddAsync(IStorageFile file, CancellationToken cancellationToken = default)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            // Null file data is sent as an empty string, so the provider never receives null
            // content.
            var result = await provider.Template_AddAsync(file.Id, file.Culture, file.Data ?? string.Empty);
            if (!result.IsSuccess)
            {
                throw new HierarchyStorageProviderException<bool>(result, "Error while calling AddAsync");
            }

            return result.Result;
        }

        public async Task<bool> DeleteAsync(string id, TemplateCulture? culture = null, CancellationToken cancellationToken = default)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            // A null culture is passed on as null; otherwise the TemplateCulture is converted to a
            // string through its explicit cast.
            var result = await provider.Template_DeleteAsync(id, culture is null ? null : (string)culture);
            if (!result.IsSuccess)
            {
                throw new HierarchyStorageProviderException<bool>(result, "Error while calling DeleteAsync");
            }

            return result.Result;
        }

        public async Task<bool> ExistsAsync(string id, TemplateCulture cultures, CancellationToken cancellationToken = default)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            if (cultures == null)
            {
                throw new ArgumentNullException(nameof(cultures));
            }

            // Provider failures are not thrown here: a failing or false result moves on to the
            // next culture, and the first hit returns. For example, with cultures en and de, where
            // en fails and de exists, the result is true; if none exists, it is false.
            foreach (var culture in cultures)
            {
                var result = await provider.Template_ExistsAsync(id, culture);
                if (result.IsSuccess && result.Result)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// This single-culture overload throws on failure instead of treating it as false.
        /// </summary>
        public async Task<bool> ExistsAsync(string id, string culture, CancellationToken cancellationToken = default)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            var result = await provider.Template_ExistsAsync(id, culture);
            if (!result.IsSuccess)
            {
                throw new HierarchyStorageProviderException<bool>(result, "Error while calling ExistsAsync");
            }

            return result.Result;
        }

        public async Task<IStorageFile> GetAsync(string id, TemplateCulture culture, GetOptions options = GetOptions.Default, CancellationToken cancellationToken = default)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            if (culture == null)
            {
                throw new ArgumentNullException(nameof(culture));
            }

            // GetOptions is translated with ToTemplateGetOptions before it reaches the provider.
            var result = await provider.Template_GetAsync(id, culture, options.ToTemplateGetOptions());
            if (!result.IsSuccess)
            {
                throw new HierarchyStorageProviderException<Template>(result, "Error while calling GetAsync");
            }

            // A successful call with a null Result yields a file with an empty Id and empty
            // Culture rather than null.
            return new HierarchyTemplateStorageFile()
            {
                Id = result.Result?.Id ?? string.Empty,
                Culture = result.Result?.Culture ?? string.Empty,
                Data = result.Result?.Data,
                AvailableCultures = result.Result?.AvailableCultures 
            };
        }

        public async Task<IEnumerable<string>> ListAsync(CancellationToken cancellationToken = default)
        {
            var result = await provider.Template_ListAsync();
            if (!result.IsSuccess)
            {
                throw new HierarchyStorageProviderException<List<string>>(result, "Error while calling ListAsync");
            }

            return result.Result;
        }

        public async Task<IEnumerable<string>> ListCulturesAsync(string id, CancellationToken cancellationToken = default)
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            var result = await provider.Template_ListCulturesAsync(id);
            if (!result.IsSuccess)
            {
                throw new HierarchyStorageProviderException<List<string>>(result, "Error while calling ListCulturesAsync");
            }

            return result.Result;
        }

        public async Task<bool> UpdateAsync(IStorageFile file, CancellationToken cancellationToken = default)
        {
            if (file == null)
            {
                throw new ArgumentNullException(nameof(file));
            }

            // Same null-to-empty data rule as AddAsync.
            var result = await provider.Template_UpdateAsync(file.Id, file.Culture, file.Data ?? string.Empty);
            if (!result.IsSuccess)
            {
                throw new HierarchyStorageProviderException<bool>(result, "Error while calling UpdateAsync");
            }

            return result.Result;
        }

        public Task<object> GetAdditionalResourceAsync(string templateId, string culture, string resourceId, CancellationToken cancellationToken = default)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Mutable container that GetAsync fills; AdditionalResources is never set by this class.
        /// </summary>
        internal class HierarchyTemplateStorageFile : IStorageFile
        {
            public string Id { get; set; } = string.Empty;
            public string Culture { get; set; } = string.Empty;
            public string? Data { get; set; }
            public IEnumerable<string>? AvailableCultures { get; set; }
            public IDictionary<string, object>? AdditionalResources { get; set; }

            public HierarchyTemplateStorageFile()
            {
            }
        }

        /// <summary>
        /// Keeps the failing provider result so a catcher can inspect it. The generic argument
        /// follows the provider call's result type, for example bool for AddAsync and
        /// List&lt;string&gt; for ListAsync.
        /// </summary>
        internal class HierarchyStorageProviderException<T> : Exception
        {
            public HierarchyProviderResult<T> Result { get; set; }

            public HierarchyStorageProviderException(HierarchyProviderResult<T> result, string? message = null) : base(message)
            {
                this.Result = result;
            }
        }
    }
}
