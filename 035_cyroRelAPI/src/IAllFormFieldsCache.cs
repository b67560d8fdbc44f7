/*
 * Contract for asynchronously getting the complete list of form fields through a cache.
 */
using Nornenia.Unify.Common;

namespace cyroRel.API;

public interface IAllFormFieldsCache
{
    Task<List<FormField>> GetAllFormFieldsCached();
}
