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

    // The placeholder, edit/mark-synced and stale-companion rules are tested in cyroRel.Sync.Tests (SyncRulesTests).
    [Fact]
    public void Missing_companion_uploads_only_in_the_plain_rule()
    {
        Directory.CreateDirectory(Path.GetDirectoryName(Mirror));
        File.WriteAllText(Mirror, "content");
        Assert.True(Syncer.ShouldSyncFileFromMirror(Mirror));
        Assert.False(Syncer.ShouldSyncFileFromMirrorOnlyIfChanged(Mirror));
    }
}
