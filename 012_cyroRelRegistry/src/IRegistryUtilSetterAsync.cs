using System.Threading.Tasks;
using ILogger = Serilog.ILogger;

namespace cyroRel.Registry
{
	/// <summary>
	/// The storage the RegFileManager writes into: create a key, then set or delete its values.
	/// </summary>
	public interface IRegistryUtilSetterAsync
	{
		/// <summary>
		/// Creates the key (and missing parents) if needed; gives the path when the key exists
		/// afterwards, else null.
		/// </summary>
		Task<RegistryPath> GetOrCreateKeyAsync(ILogger log, RegistryView registryView, RegistryPath registryPath, bool forWrite);

		/// <summary>
		/// Gives the value as stored after the write, or null when the key is missing.
		/// </summary>
		Task<object> SetValueAsync(ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName, RegistryValueKind valueKind, object value);

		Task DeleteValueAsync(ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName);
	}
}
