// Added for the build: small types that 048's own files use and no part declares
// (FILEDESCRIPTOR, IComponent, IDriveItemId, ITemplatePathInfo, TextPosition, FolderTemplateScope,
// HintsCollection, TempFile/TempFileManager). Each is written from its callers in 048/035.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using ProtoBuf;

namespace Nornenia.Unify.Common.DDE
{
    /// <summary>Unicode FILEDESCRIPTORW of the CFSTR_FILEDESCRIPTORW clipboard format (FILEDESCRIPTORA is the ANSI one).</summary>
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
    public struct FILEDESCRIPTOR
    {
        [MarshalAs(UnmanagedType.U4)]
        public FileDescriptorFlags dwFlags;
        public Guid clsid;
        public System.Drawing.Size sizel;
        public System.Drawing.Point pointl;
        [MarshalAs(UnmanagedType.U4)]
        public System.IO.FileAttributes dwFileAttributes;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftCreationTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastAccessTime;
        public System.Runtime.InteropServices.ComTypes.FILETIME ftLastWriteTime;
        public uint nFileSizeHigh;
        public uint nFileSizeLow;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
        public string cFileName;

        /// <summary>File size from its two 32-bit halves: (high &lt;&lt; 32) | low.</summary>
        public long GetSize() => ((long)nFileSizeHigh << 32) | nFileSizeLow;
    }
}

namespace Nornenia.API.Loader
{
    /// <summary>A loadable component that other components can depend on (see DependentObjectList).</summary>
    public interface IComponent
    {
        int ID { get; set; }
        string ComponentID { get; set; }
        string InternalID { get; set; }
        bool RemoveDependency(IComponent component);
    }
}

namespace cyroRel.Common.Drive
{
    /// <summary>Identifies one drive item by item URI, storage id or breadcrumb.</summary>
    public interface IDriveItemId : IDriveStorageId, IDriveItemUri
    {
    }
}

namespace cyroRel.Common.DocTemplates
{
    /// <summary>Marker of the result kinds of DocTemplate.GetTemplatePathInfo.</summary>
    public interface ITemplatePathInfo
    {
    }

    /// <summary>A 1-based line/column position in a template text (plus the 0-based character offset).</summary>
    [DataContract, ProtoContract]
    public class TextPosition : IEquatable<TextPosition>
    {
        [DataMember, ProtoMember(1)] public int Line { get; set; }
        [DataMember, ProtoMember(2)] public int Column { get; set; }
        [DataMember, ProtoMember(3)] public int Offset { get; set; }

        public TextPosition() { }
        public TextPosition(int line, int column, int offset = 0) { Line = line; Column = column; Offset = offset; }

        public bool Equals(TextPosition other) => other is not null && Line == other.Line && Column == other.Column && Offset == other.Offset;
        public override bool Equals(object obj) => Equals(obj as TextPosition);
        public override int GetHashCode() => HashCode.Combine(Line, Column, Offset);
        public override string ToString() => ToString(false);

        /// <summary>"line 3, column 7" when verbose, else "3,7".</summary>
        public string ToString(bool verbose) => verbose ? $"line {Line}, column {Column}" : $"{Line},{Column}";
    }
}

namespace Nornenia.Unify.Common.FolderTemplates
{
    /// <summary>Where folder templates are stored: for the user, or for everybody.</summary>
    public enum FolderTemplateScope
    {
        User = 0,
        Global = 1,
    }
}

namespace cyroRel.Common.Hints
{
    /// <summary>The hints of one query type; Clone copies every hint.</summary>
    public class HintsCollection : List<HintBase>
    {
        public HintsCollection() { }
        public HintsCollection(IEnumerable<HintBase> hints) : base(hints) { }

        public HintsCollection Clone() => new HintsCollection(this.Select(h => h?.Clone()));

        /// <summary>The hint of this collection equal to the given one, else null.</summary>
        public HintBase this[HintBase hint] => hint == null ? null : this.FirstOrDefault(h => hint.Equals(h));

        /// <summary>
        /// The hint texts of the hints of type T joined with ", " (for table hints only those of the
        /// given table type), e.g. "FORCESEEK, INDEX (IX_1)"; empty when there are none.
        /// </summary>
        public string GenerateString<T>(QueryTableType? tableType = null) where T : HintBase
        {
            var hints = this.OfType<T>();
            if (tableType != null)
                hints = hints.Where(h => h is not MSSQLTableHint table || table.TableType == tableType.Value);
            return string.Join(", ", hints.Select(h => h.Hint()));
        }

        /// <summary>
        /// The Oracle hint texts for one query block, joined with " ": statement hints of that block,
        /// and table hints whose table type has an alias in tableAliases (the alias is set first).
        /// </summary>
        public string GenerateStringOracle(QueryBlockName queryBlockName, Dictionary<QueryTableType, string> tableAliases)
        {
            var texts = new List<string>();
            foreach (var hint in this)
            {
                switch (hint)
                {
                    case Oracle.OracleStatementHint statement when statement.QueryBlockName == queryBlockName:
                        texts.Add(statement.Hint());
                        break;
                    case Oracle.OracleTableHint table when tableAliases != null && tableAliases.TryGetValue(table.TableType, out var alias):
                        table.SetTableAlias(alias);
                        texts.Add(table.Hint());
                        break;
                }
            }
            return string.Join(" ", texts);
        }

        /// <summary>True when every hint accepts the others of this collection.</summary>
        public bool CheckCompatibility() => this.All(h => h == null || h.CheckCompatibility(this));
    }
}

namespace Nornenia.Unify.Common.TempFileManagers
{
    /// <summary>A file handed to the temp file manager.</summary>
    public class TempFile
    {
        public string FilePath { get; set; }
        public string FileName { get; set; }
        public string DisplayName { get; set; }
        public int? Position { get; set; }
    }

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
            TempPath = Path.Combine(RootPath, string.IsNullOrEmpty(name) ? Guid.NewGuid().ToString("N") : name);
            _keepRootAndTempPath = keepRootAndTempPath;
            Directory.CreateDirectory(TempPath);
        }

        public string CreateTempDir(string? prefix = null, bool onlyIfNotExists = false)
        {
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
            var path = Path.Combine(dir, Path.GetFileName(fileName));
            lock (_lock) _files.Add(path);
            lock (_lock) _created.Add(new TempFile { FilePath = path, FileName = Path.GetFileName(fileName), DisplayName = displayName ?? Path.GetFileName(fileName), Position = position });
            return path;
        }

        /// <summary>003 FileInfoVisualBuilder: the files created with CreateFile (by position, then in creation order).</summary>
        public List<TempFile> Get()
        {
            lock (_lock) return _created.OrderBy(f => f.Position ?? 0).ToList();
        }

        private readonly List<TempFile> _created = new List<TempFile>();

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
                _files.RemoveAll(TryDeleteFile);
                if (Directory.Exists(TempPath))
                {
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
                    foreach (var file in Directory.GetFiles(TempPath, "*", SearchOption.AllDirectories)) TryDeleteFile(file);
                    foreach (var dir in Directory.GetDirectories(TempPath)) TryDeleteFolder(dir);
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
            if (_disposed) return;
            _disposed = true;
            DeleteAll();
        }
    }
}
