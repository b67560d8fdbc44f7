/*
 * Task-returning forms of the IRegistryUtil readers, with the same parameters and defaults and
 * each return type wrapped in Task.
 */
using System;
using System.Threading.Tasks;
using ILogger = Serilog.ILogger;

namespace cyroRel.Registry
{
	/// <summary>
	/// The Task-returning readers; only GetQwordValueAsync is released, the rest are WIP.
	/// </summary>
	public interface IRegistryUtilAsync
	{
		/// <summary>
		/// Obsolete with true as its second argument makes any call to this member a compile error,
		/// not a warning; the same holds for every member here except GetQwordValueAsync.
		/// </summary>
		[Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
		Task<string[]> GetKeyNamesAsync(ILogger log, RegistryPath registryPath, RegistryView registryView = RegistryView.Default);

		[Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
		Task<string[]> GetValueNamesAsync(ILogger log, RegistryPath registryPath, RegistryView registryView = RegistryView.Default);

		/// <summary>
		/// Defaults match IRegistryUtil.GetValue: String kind, the same value name default and the
		/// Default view.
		/// </summary>
		[Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
		Task<object> GetValueAsync(ILogger log, RegistryPath registryPath, RegistryValueKind type = RegistryValueKind.String, string valueName = "", RegistryView registryView = RegistryView.Default);

		[Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
		Task<string> GetStringValueAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);

		[Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
		Task<string[]> GetStringValuesAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);

		[Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
		Task<int?> GetDwordValueAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);

		/// <summary>
		/// The one member without Obsolete, hence the only one callers can compile against; its
		/// result is nullable as in IRegistryUtil.GetQwordValue.
		/// </summary>
		Task<long?> GetQwordValueAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);

		[Obsolete("WIP: Maybe the wrong way - don't use this interface!", true)]
		Task<byte[]> GetBinaryValueAsync(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);
	}
}
