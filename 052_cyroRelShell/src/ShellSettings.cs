/*
 * Declares the shell's persisted settings by registering each property, under its own name, with
 * the base ApplicationSettings together with a default value.
 */
using System;
using cyroRel.Configuration;

namespace cyroRel.Shell
{
	public class ShellSettings : ApplicationSettings
	{
		public ShellSettings()
			: base(typeof(ShellSettings))
		{
			Settings.Add(new PropertySetting(nameof(LocalMirrorRoot), this, nameof(LocalMirrorRoot), @"%appdata%\cyroRelMirror"));
			Settings.Add(new PropertySetting(nameof(LocalWatchRoot), this, nameof(LocalWatchRoot), @"%userprofile%\Documents"));
			// The literals 300 and 60 are ints, matching their Int32 properties.
			Settings.Add(new PropertySetting(nameof(ShellSyncInterval), this, nameof(ShellSyncInterval), 300));
			// 0L keeps this default a long to match the Int64 property; a bare 0 would box as an
			// int.
			Settings.Add(new PropertySetting(nameof(Offline_DiskUsageLimit), this, nameof(Offline_DiskUsageLimit), 0L));
			Settings.Add(new PropertySetting(nameof(Offline_DiskCleanupFrequency), this, nameof(Offline_DiskCleanupFrequency), 60));
		}

		public string LocalMirrorRoot { get; set; }

		public string LocalWatchRoot { get; set; }

		public Int32 ShellSyncInterval { get; set; }

		public Int64 Offline_DiskUsageLimit { get; set; }

		public Int32 Offline_DiskCleanupFrequency { get; set; }
	}
}
