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

// The Office application's thread: runs what is posted to it, one item after the other.
internal sealed class UiThread : SynchronizationContext, IDisposable
{
    private readonly System.Collections.Concurrent.BlockingCollection<(SendOrPostCallback, object)> _queue = new();
    private readonly Thread _thread;
    public UiThread()
    {
        _thread = new Thread(() =>
        {
            SetSynchronizationContext(this);
            foreach (var (d, state) in _queue.GetConsumingEnumerable()) d(state);
        }) { IsBackground = true };
        _thread.Start();
    }
    public int ThreadId => _thread.ManagedThreadId;
    public override void Post(SendOrPostCallback d, object state) => _queue.Add((d, state));
    public void Dispose() => _queue.CompleteAdding();
}
