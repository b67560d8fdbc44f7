/*
 * Holds item-context values keyed by ItemContextKey, with a typed read that returns a fallback
 * when a key is absent.
 */
using System.Diagnostics.CodeAnalysis;


namespace cyroRel.Web.Domain.DTO;

[ExcludeFromCodeCoverage]
public class ItemContextResponseDTO : Dictionary<ItemContextKey, object>
{

	public T GetValueAs<T>(ItemContextKey key, T fallback = default)
	{
		if (ContainsKey(key))
			return (T)this[key];

		return fallback;
	}
}
