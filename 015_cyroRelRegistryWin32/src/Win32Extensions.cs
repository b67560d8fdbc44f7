namespace cyroRel.Registry.Win32
{
	/// <summary>
	/// Maps the cyroRel.Registry enums onto Microsoft.Win32; both use the same numbers.
	/// </summary>
	internal static class Win32Extensions
	{
		public static Microsoft.Win32.RegistryHive ToWin32(this RegistryHive hive) => (Microsoft.Win32.RegistryHive)(int)hive;

		public static Microsoft.Win32.RegistryView ToWin32(this RegistryView view) => (Microsoft.Win32.RegistryView)(int)view;

		public static Microsoft.Win32.RegistryValueKind ToWin32(this RegistryValueKind kind) => (Microsoft.Win32.RegistryValueKind)(int)kind;

		public static RegistryValueKind FromWin32(this Microsoft.Win32.RegistryValueKind kind) => (RegistryValueKind)(int)kind;
	}
}
