using System;

namespace cyroRel.Registry
{
	/// <summary>
	/// An open registry key; dispose it to close the key. Sub keys are returned as null when they
	/// do not exist.
	/// </summary>
	public interface IRegistryKey : IDisposable
	{
		string Name { get; }

		IRegistryKey OpenSubKey(string name);

		IRegistryKey OpenSubKey(string name, bool writable);

		IRegistryKey CreateSubKey(string subkey);

		IRegistryKey CreateSubKey(string subkey, bool writable);

		string[] GetSubKeyNames();

		object GetValue(string name);

		object GetValue(string name, object defaultValue);

		void SetValue(string name, object value);

		void SetValue(string name, object value, RegistryValueKind valueKind);

		void DeleteValue(string name);

		void DeleteValue(string name, bool throwOnMissingValue);
	}
}
