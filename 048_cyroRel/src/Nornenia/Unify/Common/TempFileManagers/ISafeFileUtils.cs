/*
 * Contract for file system helpers that return nullable bools, which leave room for a third
 * outcome besides true and false. The enumeration methods may likewise return null instead of an
 * array.
 */
using System.IO;

namespace Nornenia.Unify.Common.TempFileManagers
{
    public interface ISafeFileUtils
    {
        DirectoryInfo[]? EnumerateDirectories(DirectoryInfo folder);
        FileInfo[]? EnumerateFiles(DirectoryInfo folder);

        bool? DeleteRecursive(DirectoryInfo folder, bool deleteFiles = true, bool keepFolder = false);

        bool? Delete(FileSystemInfo path);
        bool? Delete(DirectoryInfo folder);
        bool? Delete(FileInfo file);

        bool? UpdateAttribute(FileSystemInfo path, bool? set, FileAttributes attribute);
    }
}
