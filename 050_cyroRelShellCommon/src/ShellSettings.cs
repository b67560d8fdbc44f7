/*
 * Declares the shell's configuration values as typed properties and registers each one with the
 * inherited Settings collection under a key, together with a default value.
 */
namespace cyroRel.Shell.Common
{
    public class ShellSettings : cyroRel.Configuration.ApplicationSettings
    {
        public ShellSettings() : base(typeof(cyroRel.Shell.Common.ShellSettings))
        {
            // Each registration passes the key, this instance and a property name, so that name
            // must match a property declared below; the last argument is the default.
            Settings.Add(new cyroRel.Configuration.PropertySetting("LocalMirrorRoot", this, "LocalMirrorRoot", @"%appdata%\cyroRelMirror"));
            Settings.Add(new cyroRel.Configuration.PropertySetting("LocalWatchRoot", this, "LocalWatchRoot", @"%userprofile%\Documents"));

            Settings.Add(new cyroRel.Configuration.PropertySetting("ShellSyncInterval", this, "ShellSyncInterval", 300));

            // The (long) cast gives the default the same type as the long property; a plain 0
            // would be an int.
            Settings.Add(new cyroRel.Configuration.PropertySetting("Offline_DiskUsageLimit", this, "Offline_DiskUsageLimit", (long)0));
            Settings.Add(new cyroRel.Configuration.PropertySetting("Offline_DiskCleanupFrequency", this, "Offline_DiskCleanupFrequency", 60));
        }

        public string LocalMirrorRoot { get; set; }
        public string LocalWatchRoot { get; set; }
        public int ShellSyncInterval { get; set; }
        public long Offline_DiskUsageLimit { get; set; }
        public int Offline_DiskCleanupFrequency { get; set; }
    }
}
