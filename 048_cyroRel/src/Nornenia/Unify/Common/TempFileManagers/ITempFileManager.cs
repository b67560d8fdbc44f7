/*
 * Contract for a disposable temporary file manager: it exposes TempPath, creates directories and
 * files, registers existing files (returned as TempFile) and folders, and removes old files and
 * empty directories.
 */
using System;

namespace Nornenia.Unify.Common.TempFileManagers
{
    public interface ITempFileManager : IDisposable
    {
        string TempPath { get; }

        string CreateTempDir(string? prefix = null, bool onlyIfNotExists = false);
        string CreateFile(string fileName, string displayName, int position);

        TempFile AddFile(string filePath, string? fileName = null, string? displayName = null, int? position = null);
        void AddFolder(string folderPath);

        void DeleteAllOldFilesAndEmptyDirectories();
    }
}
