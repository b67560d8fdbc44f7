// Shared by the Word and Excel add-in tests (the Excel test project links this file).
using System.Diagnostics;

namespace cyroRel.WordAddin.Tests;

// The IPC channels of the session are shared by every process of the user: this test process registers its listeners under its own
// temp folder, and a process named cyroRel.Sync stands for the running sync tool (035 Helper.CheckSyncTool looks for it by name).
internal static class IpcIsolation
{
    private static readonly string Folder = Directory.CreateTempSubdirectory("cyroRelOfficeTests").FullName;

    internal static void Use() => Environment.SetEnvironmentVariable("TMPDIR", Folder);

    internal static Process StartSyncProcess()
    {
        var link = Path.Combine(Folder, "cyroRel.Sync");
        if (!File.Exists(link))
            File.CreateSymbolicLink(link, File.Exists("/bin/sleep") ? "/bin/sleep" : "/usr/bin/sleep");
        return Process.Start(new ProcessStartInfo(link, "120") { UseShellExecute = false });
    }
}
