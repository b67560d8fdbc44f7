/*
 * Keeps one working folder per instance below a root, hands out fresh subfolders and file paths
 * inside it, records files and folders added from elsewhere, and deletes them later. One lock
 * guards all lists, so callers may add while a cleanup runs. Paths made by CreateFile are also
 * kept as TempFile entries for Get. DeleteAllOldFilesAndEmptyDirectories removes what can go now,
 * while DeleteAll and Dispose remove everything; deletes that fail with IO or access errors are
 * skipped, not thrown.
 */
namespace Nornenia.Unify.Common.TempFileManagers
{
    /// <summary>
    /// Owns a temp folder (RootPath\name) and the files and folders added to it, and deletes them on
    /// DeleteAll / Dispose. RootPath defaults to %TEMP%\cyroRel.
    /// </summary>
    public class TempFileManager : ITempFileManager
    {
        private readonly object _lock = new object();
        private readonly List<string> _files = new List<string>();
        private readonly List<string> _folders = new List<string>();
        private readonly bool _keepRootAndTempPath;
        private bool _disposed;

        public string RootPath { get; }
        public string TempPath { get; }

        public TempFileManager(string rootPath, bool keepRootAndTempPath = false)
            : this(rootPath, null, keepRootAndTempPath)
        {
        }

        public TempFileManager(string rootPath, string name, bool keepRootAndTempPath)
        {
            RootPath = string.IsNullOrEmpty(rootPath) ? Path.Combine(Path.GetTempPath(), "cyroRel") : rootPath;
            // Without a name each instance gets its own GUID folder, so managers under one root
            // never share TempPath; a given name makes them share it.
            TempPath = Path.Combine(RootPath, string.IsNullOrEmpty(name) ? Guid.NewGuid().ToString("N") : name);
            _keepRootAndTempPath = keepRootAndTempPath;
            // Created at construction, so TempPath exists before any call; an existing folder is
            // left as it is.
            Directory.CreateDirectory(TempPath);
        }

        public string CreateTempDir(string? prefix = null, bool onlyIfNotExists = false)
        {
            // With onlyIfNotExists and a prefix the folder is TempPath\prefix, the same path on
            // every call. Otherwise the prefix, or nothing, gets 32 hex digits appended, giving a
            // new folder each time. These folders are not recorded, but DeleteAll still clears
            // them as content of TempPath.
            string dir = onlyIfNotExists && !string.IsNullOrEmpty(prefix)
                ? Path.Combine(TempPath, prefix)
                : Path.Combine(TempPath, (prefix ?? string.Empty) + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A path for a new file of that name in a fresh sub folder (so names never collide).</summary>
        public string CreateFile(string fileName, string displayName = null, int position = 0)
        {
            var dir = CreateTempDir();
            // Path.GetFileName drops any folder part of fileName, so the file always lands in the
            // new subfolder. Only the path is made here, not the file.
            var path = Path.Combine(dir, Path.GetFileName(fileName));
            lock (_lock) _files.Add(path);
            lock (_lock) _created.Add(new TempFile { FilePath = path, FileName = Path.GetFileName(fileName), DisplayName = displayName ?? Path.GetFileName(fileName), Position = position });
            return path;
        }

        /// <summary>003 FileInfoVisualBuilder: the files created with CreateFile (by position, then in creation order).</summary>
        public List<TempFile> Get()
        {
            // OrderBy is a stable sort, so entries with equal positions keep their creation order.
            lock (_lock) return _created.OrderBy(f => f.Position ?? 0).ToList();
        }

        private readonly List<TempFile> _created = new List<TempFile>();

        /// <summary>
        /// The path may lie outside TempPath and is deleted with the others, but unlike CreateFile
        /// it does not enter the list Get returns.
        /// </summary>
        public TempFile AddFile(string filePath, string? fileName = null, string? displayName = null, int? position = null)
        {
            lock (_lock) _files.Add(filePath);
            var name = fileName ?? Path.GetFileName(filePath);
            return new TempFile { FilePath = filePath, FileName = name, DisplayName = displayName ?? name, Position = position };
        }

        public void AddFolder(string folderPath)
        {
            lock (_lock) _folders.Add(folderPath);
        }

        /// <summary>Deletes the added files that are gone from use (not locked) and empty folders below TempPath.</summary>
        public void DeleteAllOldFilesAndEmptyDirectories()
        {
            lock (_lock)
            {
                // RemoveAll drops entries whose delete succeeded or whose file was already gone; a
                // file still in use throws IOException and stays listed for a later call.
                _files.RemoveAll(TryDeleteFile);
                if (Directory.Exists(TempPath))
                {
                    // Longest paths first, so a child folder goes before its parent is checked,
                    // and a chain of empty folders is removed in one pass.
                    foreach (var dir in Directory.GetDirectories(TempPath, "*", SearchOption.AllDirectories).OrderByDescending(d => d.Length))
                    {
                        try { if (!Directory.EnumerateFileSystemEntries(dir).Any()) Directory.Delete(dir); } catch (IOException) { } catch (UnauthorizedAccessException) { }
                    }
                }
            }
        }

        /// <summary>Deletes every added file and folder and the content of TempPath (TempPath itself unless kept).</summary>
        public void DeleteAll()
        {
            lock (_lock)
            {
                _files.RemoveAll(TryDeleteFile);
                _folders.RemoveAll(TryDeleteFolder);
                if (Directory.Exists(TempPath))
                {
                    // Also removes files callers wrote into TempPath without recording them, such
                    // as those in CreateTempDir folders.
                    foreach (var file in Directory.GetFiles(TempPath, "*", SearchOption.AllDirectories)) TryDeleteFile(file);
                    foreach (var dir in Directory.GetDirectories(TempPath)) TryDeleteFolder(dir);
                    // RootPath itself is never deleted, and TempPath only when not kept.
                    if (!_keepRootAndTempPath) TryDeleteFolder(TempPath);
                }
            }
        }

        private static bool TryDeleteFile(string path)
        {
            try { if (File.Exists(path)) File.Delete(path); return true; }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }

        private static bool TryDeleteFolder(string path)
        {
            try { if (Directory.Exists(path)) Directory.Delete(path, true); return true; }
            catch (IOException) { return false; }
            catch (UnauthorizedAccessException) { return false; }
        }

        public virtual void Dispose()
        {
            // A second Dispose returns at once; DeleteAll itself can still be called any number of
            // times.
            if (_disposed) return;
            _disposed = true;
            DeleteAll();
        }
    }
}
