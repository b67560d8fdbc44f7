using Nornenia.Unify.Common;
using System.Text;

namespace Nornenia.Unify.Common
{
    public class PathHelper
    {
        /// <summary>
        /// The characters that are not allowed in file names, sorted for binary search.
        /// </summary>
        private static char[] invalidFileNameCharsSorted = GetSortedInvalidFileNameChars();
 
        #region Helper Methods
 
        /// <summary>
        /// Returns the invalid file name characters from .NET, sorted for binary search.
        /// </summary>
        /// <returns>Sorted array of invalid file name characters</returns>
        private static char[] GetSortedInvalidFileNameChars()
        {
            // Path.GetInvalidFileNameChars returns a fresh array in no guaranteed order, so it is
            // sorted once here because Array.BinarySearch in RemoveInvalidCharacters needs sorted
            // input.
            char[] chars = Path.GetInvalidFileNameChars();
            Array.Sort(chars);
            return chars;
        }
 
        #endregion
 
        #region Public Methods
 
        /// <summary>
        /// Creates a valid file path within a folder path, limiting the file name to the length
        /// left by the folder path within the maximum length (default 250 characters).
        /// </summary>
        /// <param name="folderPath">The folder path where the file will be created</param>
        /// <param name="fileName">The desired file name</param>
        /// <param name="maxLength">Maximum total path length (default 250)</param>
        /// <returns>A valid full file path</returns>
        /// <exception cref="ArgumentNullException">Thrown when folderPath or fileName is null</exception>
        public static string BuildPath(string folderPath, string fileName, int maxLength = 250)
        {
            //check parameters
            if (folderPath == null)
            {
                throw new ArgumentNullException("folderPath", "folderPath cannot be null!");
            }
            if (fileName == null)
            {
                throw new ArgumentNullException("fileName", "fileName cannot be null!");
            }

            // Calculate available filename length
            int filenameMaxLength = maxLength - folderPath.Length;

            // Get valid filename
            string validFilename = CreateValidFileName(fileName, filenameMaxLength);

            // Combine to create full path
            return System.IO.Path.Combine(folderPath, validFilename);
        }

        /// <summary>
        /// Creates a valid folder name by replacing invalid characters and truncating if necessary.
        /// </summary>
        /// <param name="name">The desired folder name</param>
        /// <param name="maxLength">Maximum length for the folder name (default 250)</param>
        /// <returns>A valid folder name</returns>
        public static string CreateValidFolderName(string name, int maxLength = 250)
        {
            //strip invalid characters
            string stripped = RemoveInvalidCharacters(name);

            // Truncate if longer than limit, then remove surrounding whitespace
            return TruncateFileName(stripped, maxLength).Trim();
        }

        /// <summary>
        /// Creates a valid file name by replacing invalid characters and truncating to fit within the maximum length.
        /// </summary>
        /// <param name="name">The desired file name</param>
        /// <param name="maxLength">Maximum length for the filename (default 250)</param>
        /// <param name="extension">Optional file extension to append</param>
        /// <returns>A valid file name</returns>
        /// <exception cref="ArgumentNullException">Thrown when extension is too long for the passed maxLength</exception>
        public static string CreateValidFileName(string name, int maxLength = 250, string? extension = null)
        {
            //the extension plus one character must be less than maxLength in size.
            if (extension != null)
            {
                // The extension is appended before stripping, so invalid characters in it are
                // replaced too and GetExtension below sees it.
                name += extension;
            }

            //strip invalid characters
            string stripped = RemoveInvalidCharacters(name);

            //check for extension and save
            extension = Path.GetExtension(stripped);

            //check extension length
            if (extension.Length + 1 >= maxLength)
            {
                // The name needs room for at least one character besides the extension, e.g.
                // ".txt" (4) needs maxLength above 5.
                throw new System.ArgumentNullException("The extension with 1 filename character will be too long for the passed maxLength!");
            }

            //truncate if needed and trim
            return TruncateFileName(stripped, maxLength).Trim();
        }

        /// <summary>
        /// Validates whether a folder name contains only valid characters.
        /// </summary>
        /// <param name="folderName">The folder name to validate</param>
        /// <returns>True if the folder name is valid, false otherwise</returns>
        public static bool IsValidFolderName(string folderName)
        {
            if (string.IsNullOrWhiteSpace(folderName))
            {
                // The check only looks for forbidden characters, so a null or blank name passes as
                // valid.
                return true; // Empty/whitespace folder names are valid
            }

            // Check for invalid characters
            if (folderName.IndexOfAny(invalidFileNameCharsSorted) != -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates whether a file name contains only valid characters.
        /// </summary>
        /// <param name="fileName">The file name to validate</param>
        /// <returns>True if the file name is valid, false otherwise</returns>
        public static bool IsValidFileName(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                // As with folder names, the result covers characters only, not emptiness.
                return true; // Empty/whitespace file names are valid (edge case)
            }

            // Check for invalid characters
            if (fileName.IndexOfAny(invalidFileNameCharsSorted) != -1)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Validates whether a file extension starts with '.' and contains only valid characters.
        /// </summary>
        /// <param name="extension">The extension to validate</param>
        /// <returns>True if the extension is valid, false otherwise</returns>
        public static bool IsValidExtension(string extension)
        {
            if(string.IsNullOrWhiteSpace(extension))
            {
                // Blank extensions are rejected here before the character check, which would
                // otherwise accept them.
                return false;//empty is not valid
            }

            // start with .
            if (!extension.StartsWith("."))
            {
                return false;
            }

            // After the leading '.' is confirmed, the remaining rule is the same character set as
            // file names.
            return IsValidFileName(extension);
        }

        /// <summary>
        /// Gets the exact case-sensitive path name for a given file or directory path.
        /// </summary>
        /// <param name="pathName">The path to get the exact name for</param>
        /// <returns>The path with exact case preserved as it appears on the file system</returns>
        public static string GetExactPathName(string pathName)
        {
            // Paths that do not exist come back unchanged, so the result is only case-corrected
            // for existing entries.
            if (!File.Exists(pathName) && !Directory.Exists(pathName))
            {
                return pathName;
            }

            DirectoryInfo directoryInfo = new DirectoryInfo(pathName);

            if (directoryInfo.Parent != null)
            {
                // Each level asks the parent for entries matching the name and takes the first
                // result's Name, which carries the on-disk case; recursing on the parent fixes the
                // case of every ancestor in turn.
                return System.IO.Path.Combine(GetExactPathName(directoryInfo.Parent.FullName), directoryInfo.Parent.GetFileSystemInfos(directoryInfo.Name)[0].Name);
            }
            else
            {
                // Only the root gets here, so a drive root like "c:\" comes back as "C:\"; on a
                // case-sensitive system the upper-casing can alter the root name.
                return directoryInfo.Name.ToUpper();
            }
        }

        #endregion Public Methods

        #region Private methods

        /// <summary>
        /// Truncates a string to a maximum length without additional validation.
        /// </summary>
        /// <param name="text">The text to truncate</param>
        /// <param name="maxLength">Maximum length</param>
        /// <returns>Truncated string</returns>
        private static string TruncateString(string text, int maxLength)
        {
            // only do it if we need to
            if (text.Length > maxLength)
            {
                //truncate
                text = text.Substring(0, maxLength);
            }
            // Shorter text is returned as the same string.
            return text;
        }

        /// <summary>
        /// Truncates a filename while preserving the extension.
        /// </summary>
        /// <param name="fileName">The filename to truncate</param>
        /// <param name="maxLength">Maximum length</param>
        /// <returns>Truncated filename with extension preserved</returns>
        private static string TruncateFileName(string fileName, int maxLength)
        {
            // Only truncate if we need to
            if (fileName.Length > maxLength)
            {
                // Extract name and extension
                string name = Path.GetFileNameWithoutExtension(fileName);
                string extension = Path.GetExtension(fileName);

                // Handle case where extension is missing or too long for maxLength
                if (string.IsNullOrEmpty(extension) || extension.Length > maxLength)
                {
                    // With no extension or one longer than the limit, the whole string is cut, so
                    // any extension is lost.
                    return fileName.Substring(0, maxLength);
                }

                // Truncate name to fit within maxLength with extension
                int targetNameLength = maxLength - extension.Length;
                // Reached only when fileName is longer than maxLength and extension.Length is at
                // most maxLength, so targetNameLength is never negative; e.g. a 300-char
                // "report.pdf" with maxLength 250 keeps 246 name characters plus ".pdf".
                string truncatedName = name.Substring(0, targetNameLength);
                return truncatedName + extension;
            }
            return fileName;
        }

        /// <summary>
        /// Replaces invalid file name characters in the given string with '_'.
        /// </summary>
        /// <param name="fileName">The file name to strip invalid characters from</param>
        /// <returns>A file name with invalid characters replaced</returns>
        private static string RemoveInvalidCharacters(string fileName)
        {
            if (string.IsNullOrWhiteSpace(fileName))
            {
                // Null and whitespace-only input both become empty, so the Create methods return
                // "" rather than throwing for them.
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder(fileName.Length);
            foreach (char c in fileName)
            {
                // Each forbidden character becomes '_' one for one, so the length is unchanged and
                // truncation can be worked out on the stripped text.
                if (Array.BinarySearch(invalidFileNameCharsSorted, c) >= 0)
                {
                    sb.Append('_');
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        #endregion
    }
}
