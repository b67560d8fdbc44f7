/*
 * Synchronous registry access: each getter takes a Serilog logger, a RegistryPath and a view and
 * reads the value itself, while OpenBaseKey gives a key for direct reads and writes.
 */
using System;
using ILogger = Serilog.ILogger;

namespace cyroRel.Registry
{
	/// <summary>
	/// Reads (and, obsolete, writes) registry values by <see cref="RegistryPath"/> and view. Read
	/// failures are logged and give null.
	/// </summary>
	public interface IRegistryUtil
	{
		/// <summary>
		/// The key is disposable and owned by the caller; the Win32 GetOrCreateKeyAsync opens it in
		/// a using block before creating sub keys from it.
		/// </summary>
		IRegistryKey OpenBaseKey(RegistryHive hKey, RegistryView view);

		string[] GetKeyNames(ILogger log, RegistryPath registryPath, RegistryView registryView = RegistryView.Default);

		string[] GetValueNames(ILogger log, RegistryPath registryPath, RegistryView registryView = RegistryView.Default);

		object GetValue(ILogger log, RegistryPath registryPath, RegistryValueKind type = RegistryValueKind.String, string valueName = "", RegistryView registryView = RegistryView.Default);

		string GetStringValue(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);

		string[] GetStringValues(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);

		/// <summary>
		/// Nullable, so a value that could not be read is told apart from a stored zero.
		/// </summary>
		int? GetDwordValue(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);

		long? GetQwordValue(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);

		byte[] GetBinaryValue(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView);

		/// <summary>
		/// Obsolete without the error flag, so existing calls still compile, with a warning.
		/// </summary>
		[Obsolete("WIP - use IRegistryKey from OpenBaseKey to update")]
		object SetValue(ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName, RegistryValueKind valueKind, object value, bool throwOnErrors = false);

		[Obsolete("WIP - use IRegistryKey from OpenBaseKey to update")]
		void DeleteValue(ILogger log, RegistryView registryView, RegistryPath registryPath, string valueName);
	}
}
