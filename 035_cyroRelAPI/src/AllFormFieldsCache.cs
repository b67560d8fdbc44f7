/*
 * Holds the search form field list, fetched from the hierarchy provider on the first request or
 * supplied up front, and returns that same list on every later call.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Nornenia.Unify.Common;

namespace cyroRel.API
{
    /// <summary>
    /// Cache for all search form fields.
    /// </summary>
    public class AllFormFieldsCache : IAllFormFieldsCache
    {
        public AllFormFieldsCache(IHierarchyProvider provider)
        {
            _provider = provider;
        }

        /// <summary>
        /// Seeds the cache directly and keeps no provider, so a non-null list is returned without
        /// any fetch.
        /// </summary>
        public AllFormFieldsCache(List<FormField> allFormFields)
        {
            _allFormFields = allFormFields;
        }

        private IHierarchyProvider _provider { get; }
        private List<FormField> _allFormFields { get; set; }

        /// <summary>
        /// Retrieve all form fields.
        /// </summary>
        /// <returns>Null if failed to retrieve anything.</returns>
        public virtual async Task<List<FormField>> GetAllFormFieldsCached()
        {
            // A null list means not yet loaded. A failed or null provider result throws, with the
            // provider's exception as the inner exception, and stores nothing, so the next call
            // tries again.
            if (_allFormFields == null)
            {
                var allFormFields = await _provider.Search_GetFormFieldsAsync();

                if (allFormFields.IsFailure || allFormFields.Result == null)
                {
                    throw new AllFormFieldsCacheException("Failed to retrieve any searchform fields.", allFormFields.Exception);
                }

                _allFormFields = allFormFields.Result;
            }

            return _allFormFields;
        }
    }

    public class AllFormFieldsCacheException : System.Exception
    {
        public AllFormFieldsCacheException(string message, System.Exception inner) : base(message, inner) { }
    }
}
