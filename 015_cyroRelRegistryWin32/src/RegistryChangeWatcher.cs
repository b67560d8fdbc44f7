using System;
using System.Management;
using cyroRel.Utils;
using Serilog;

namespace cyroRel.Registry.Win32
{
	/// <summary>
	/// Watches one key through the WMI event RegistryKeyChangeEvent (hives HKLM and HKU only;
	/// changes of sub keys are not reported).
	/// </summary>
	public sealed class RegistryChangeWatcher : IRegistryChangeWatcher
	{
		private readonly ILogger _log;
		private readonly ManagementEventWatcher _watcher;

		public RegistryChangeWatcher(ILogger log, RegistryPath registryPath)
		{
			_log = log;
			RegistryPath = registryPath ?? throw new ArgumentNullException(nameof(registryPath));

			// WQL string literals escape the backslash.
			var query = new WqlEventQuery(
				$"SELECT * FROM RegistryKeyChangeEvent WHERE Hive='{registryPath.Hive.ToRegEditName()}' AND KeyPath='{registryPath.Path.Replace(@"\", @"\\").Replace("'", @"\'")}'");
			_watcher = new ManagementEventWatcher(query);
			_watcher.EventArrived += OnEventArrived;
		}

		public RegistryPath RegistryPath { get; }

		public event EventHandler Changed;

		public void Start() => _watcher.Start();

		public void Stop() => _watcher.Stop();

		private void OnEventArrived(object sender, EventArrivedEventArgs e)
		{
			_log.WithDebug("Registry key [{Path:l}] changed").Args(RegistryPath.GetRegEditPath(true)).Log();
			Changed?.Invoke(this, EventArgs.Empty);
		}

		public void Dispose()
		{
			_watcher.EventArrived -= OnEventArrived;
			_watcher.Dispose();
		}
	}
}
