using Serilog;

namespace cyroRel.Registry.Win32
{
	/// <summary>
	/// Writes a value straight through Microsoft.Win32, not through IRegistryKey.
	/// </summary>
	internal interface IIRegistryUtilInternal
	{
		object SetValueInRegistry(ILogger log, RegistryPath registryPath, string valueName, RegistryView registryView, RegistryValueKind valueKind, object value);
	}
}
