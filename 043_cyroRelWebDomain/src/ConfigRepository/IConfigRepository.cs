/*
 * Generic async store for configuration items keyed by string id; deleting an item also takes a
 * collection id.
 */
namespace cyroRel.Web.Domain.ConfigRepository;

public interface IConfigRepository<T>
{
    Task<T> GetItemAsync(string id);

    Task CreateOrUpdateItemAsync(T item, string id);

    Task DeleteItemAsync(string id, string collectionId);
}
