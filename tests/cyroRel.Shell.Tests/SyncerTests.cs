using cyroRel.Shell.Common.Sync;

namespace cyroRel.Shell.Tests;

// 050's mirror sync rules: a mirror file "x" and its companion "x.remote" (server metadata); their write times decide
// whether the server copy is fetched (ToMirror) or the local copy uploaded (FromMirror).
public class SyncerTests : IDisposable
{
    private readonly string _dir = Path.Combine(Path.GetTempPath(), "cyroRelShellTests_" + Guid.NewGuid().ToString("N"));
    private string Mirror => Path.Combine(_dir, "site", "doc.docx");

    public void Dispose()
    {
        if (Directory.Exists(_dir))
        {
            foreach (var f in Directory.GetFiles(_dir, "*", SearchOption.AllDirectories)) File.SetAttributes(f, FileAttributes.Normal);
            Directory.Delete(_dir, true);
        }
    }

    [Fact]
    public void Placeholder_created_by_the_shell_is_fetched_and_not_uploaded()
    {
        Syncer.CreateMirrorFile(Mirror, 1);

        Assert.True(File.Exists(Mirror));
        Assert.True(File.Exists(Mirror + ".remote"));
        Assert.False(File.Exists(Mirror + ".ignore"));
        Assert.True(Syncer.ShouldSyncFileToMirror(Mirror));
        Assert.False(Syncer.ShouldSyncFileFromMirror(Mirror));
        Assert.False(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(Mirror));
    }

    [Fact]
    public void Local_edit_is_uploaded_until_marked_synced()
    {
        Syncer.CreateMirrorFile(Mirror, 0);
        File.SetAttributes(Mirror + ".remote", FileAttributes.Normal);
        File.WriteAllText(Mirror + ".remote", "<metadata/>"); // a downloaded file's companion holds its metadata
        File.WriteAllText(Mirror, "edited");
        File.SetLastWriteTime(Mirror, File.GetLastWriteTime(Mirror + ".remote").AddMinutes(5));
        Assert.True(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(Mirror));

        Assert.True(Syncer.MarkFileSynced(Mirror, null));

        Assert.False(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(Mirror));
        Assert.False(Syncer.ShouldSyncFileFromMirror(Mirror));
    }

    [Fact]
    public void Missing_or_empty_companion_uploads_only_in_the_plain_rule()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Mirror));
        File.WriteAllText(Mirror, "content");
        Assert.True(Syncer.ShouldSyncFileFromMirror(Mirror));
        Assert.False(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(Mirror));

        File.Create(Mirror + ".remote").Close();
        File.SetLastWriteTime(Mirror, File.GetLastWriteTime(Mirror + ".remote").AddMinutes(5));
        Assert.True(Syncer.ShouldSyncFileFromMirror(Mirror));
        Assert.False(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(Mirror));
    }
}
