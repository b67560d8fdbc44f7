/*
 * Per-type helper contract for T items: identity, property names and selection, a field type map,
 * conversion to a dictionary for a culture, and cache reset.
 */
using System.Collections.Generic;
using System.Globalization;


namespace cyroRel.Utils.VirtualDataPresenter;

public interface IDataProviderUtility<T>
{
	List<T> GetSampleReminderItems();
	object Identity(T item);
	string[] PropertyNames { get; }
	string[] SelectProperties(params string[] newPropertyNames);
	List<MapType> TypeMap { get; }
	MapType GetByFieldName(string fieldName);
	Dictionary<string, object> ToDictionary(T dto, string uri, CultureInfo? culture = null);
	void ResetCache();
}
