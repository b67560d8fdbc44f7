using System.Drawing;
using System.IO;

namespace cyroRel.Sync
{
  /// <summary>
  /// The tray icons App sets on the notify icon. The .ico files are blank 16x16 placeholders (the
  /// artwork is not in the repo), embedded as cyroRel.Sync.Icons.&lt;name&gt;.ico.
  /// </summary>
  internal static class Icons
  {
    internal static Icon cyroRel_sync_neutral_16 => Load(nameof(cyroRel_sync_neutral_16));
    internal static Icon cyroRel_sync_offline_16 => Load(nameof(cyroRel_sync_offline_16));
    internal static Icon cyroRel_sync_synced_16 => Load(nameof(cyroRel_sync_synced_16));
    internal static Icon cyroRel_sync_syncing_16 => Load(nameof(cyroRel_sync_syncing_16));
    internal static Icon cyroRel_sync_error_16 => Load(nameof(cyroRel_sync_error_16));

    private static Icon Load(string name)
    {
      using Stream stream = typeof(Icons).Assembly.GetManifestResourceStream($"cyroRel.Sync.Icons.{name}.ico")
        ?? throw new FileNotFoundException("Embedded icon not found", name);
      return new Icon(stream);
    }
  }
}
