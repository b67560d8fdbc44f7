using cyroRel.Shell.Common.Sync;

namespace cyroRel.Sync.Tests;

// The mirror sync rules on a made folder pair: <file> and its hidden companion <file>.remote, whose write time marks the
// last synced state (ChangedSyncHandler uploads by ShouldSyncFileFromMirror*, ServerSyncHandler/IPCHandler download by
// ShouldSyncFileToMirror).
public sealed class SyncRulesTests : IDisposable
{
    private static readonly DateTime T0 = new(2024, 5, 1, 10, 0, 0);
    private readonly string _dir = Directory.CreateTempSubdirectory("cyroRelSyncTests").FullName;
    public void Dispose() => Directory.Delete(_dir, true);

    private string Write(string name, string content, DateTime time)
    {
        var path = Path.Combine(_dir, name);
        File.WriteAllText(path, content);
        File.SetLastWriteTime(path, time);
        return path;
    }

    [Fact]
    public void A_file_edited_after_its_sync_is_uploaded_until_it_is_marked_synced()
    {
        var mirror = Write("a.docx", "edited", T0.AddMinutes(5));
        Write("a.docx.remote", "<metadata/>", T0);
        Assert.True(Syncer.ShouldSyncFileFromMirror(mirror));
        Assert.True(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(mirror));

        Assert.True(Syncer.MarkFileSynced(mirror, null));
        Assert.False(Syncer.ShouldSyncFileFromMirror(mirror));
        Assert.False(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(mirror));
    }

    [Fact]
    public void A_written_placeholder_uploads_only_on_a_full_sync()
    {
        var mirror = Path.Combine(_dir, "sub", "b.txt");
        Syncer.CreateMirrorFile(mirror, 0); // placeholder pair of a server document: two empty files, same time
        Assert.True(File.Exists(mirror) && File.Exists(mirror + ".remote") && !File.Exists(mirror + ".ignore"));
        Assert.False(Syncer.ShouldSyncFileFromMirror(mirror));
        Assert.False(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(mirror));

        File.WriteAllText(mirror, "content");
        File.SetLastWriteTime(mirror + ".remote", DateTime.Now.AddHours(1)); // even with a newer companion
        Assert.True(Syncer.ShouldSyncFileFromMirror(mirror));
        Assert.False(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(mirror));
    }

    [Fact]
    public void A_missing_or_newer_companion_fetches_the_file_from_the_server()
    {
        Assert.True(Syncer.ShouldSyncFileToMirror(Path.Combine(_dir, "missing.txt")));

        var mirror = Write("c.txt", "old", T0);
        Assert.True(Syncer.ShouldSyncFileToMirror(mirror)); // no companion

        Write("c.txt.remote", "<metadata/>", T0.AddDays(1));
        Assert.True(Syncer.ShouldSyncFileToMirror(mirror)); // stamped later than the local content: stale
    }
}
