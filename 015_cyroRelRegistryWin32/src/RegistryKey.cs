/*
 * Adapts a Microsoft.Win32 registry key to IRegistryKey: each member forwards to the wrapped key,
 * value kinds are mapped by number through ToWin32, and each sub key returned is wrapped again, so
 * callers only see IRegistryKey.
 */
namespace cyroRel.Registry.Win32
{
	/// <summary>
	/// <see cref="IRegistryKey"/> over an open Microsoft.Win32.RegistryKey; disposing closes it.
	/// </summary>
	internal sealed class RegistryKey : IRegistryKey
	{
		private readonly Microsoft.Win32.RegistryKey _key;

		public RegistryKey(Microsoft.Win32.RegistryKey key)
		{
			// Never holds null; Wrap turns a null from Win32 into a null result instead of calling
			// this.
			_key = key ?? throw new System.ArgumentNullException(nameof(key));
		}

		public string Name => _key.Name;

		public IRegistryKey OpenSubKey(string name) => Wrap(_key.OpenSubKey(name));

		public IRegistryKey OpenSubKey(string name, bool writable) => Wrap(_key.OpenSubKey(name, writable));

		public IRegistryKey CreateSubKey(string subkey) => Wrap(_key.CreateSubKey(subkey));

		public IRegistryKey CreateSubKey(string subkey, bool writable) => Wrap(_key.CreateSubKey(subkey, writable));

		public string[] GetSubKeyNames() => _key.GetSubKeyNames();

		public object GetValue(string name) => _key.GetValue(name);

		public object GetValue(string name, object defaultValue) => _key.GetValue(name, defaultValue);

		public void SetValue(string name, object value) => _key.SetValue(name, value);

		public void SetValue(string name, object value, RegistryValueKind valueKind) => _key.SetValue(name, value, valueKind.ToWin32());

		public void DeleteValue(string name) => _key.DeleteValue(name);

		public void DeleteValue(string name, bool throwOnMissingValue) => _key.DeleteValue(name, throwOnMissingValue);

		/// <summary>
		/// Closes only this key; keys from OpenSubKey or CreateSubKey are separate objects, each
		/// disposed by its caller.
		/// </summary>
		public void Dispose() => _key.Dispose();

		public override string ToString() => _key.ToString();

		private static IRegistryKey Wrap(Microsoft.Win32.RegistryKey key) => key == null ? null : new RegistryKey(key);
	}
}
