using System;

namespace cyroRel.Registry.Win32
{
	/// <summary>
	/// Raises <see cref="Changed"/> when the watched key changes, between Start and Stop.
	/// </summary>
	public interface IRegistryChangeWatcher : IDisposable
	{
		RegistryPath RegistryPath { get; }

		event EventHandler Changed;

		void Start();

		void Stop();
	}
}
