/*
 * Fills a result dictionary with the file name and, when the file exists, its timestamps,
 * attributes and length under "File." keys. Failures are stored as exceptions in a caller-owned
 * list instead of being thrown. ErrorListExtensions.AddError builds each stored exception by
 * running an action that throws, then catching what it throws.
 */
using Nornenia.Unify.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace cyroRel.FileParsers.FileParsers
{
    public class CommonFileParser : ICommonFileParser
    {
        /// <summary>
        /// Returns the file name part of the path, or null when the name could not be taken from
        /// the path. Whatever the outcome, "File.Name" is added, so a result that already holds
        /// that key makes Add throw.
        /// </summary>
        public string ReadCommonFileProperties(string path, IDictionary<string, object> result, IList<Exception> errors)
        {
            
            // Both arguments are checked before anything is written, so a null argument leaves the
            // result untouched.
            if (result == null)
                throw new ArgumentNullException(nameof(result));

            if (errors == null)
                throw new ArgumentNullException(nameof(errors));


            string fileName = safeGetFileName(path, errors);

            // When the name is empty (for example, a path ending in a directory separator) or
            // null, the whole path is stored instead.
            result.Add("File.Name", string.IsNullOrEmpty(fileName) ? path : fileName);

            if (fileName != null)
            {
                try
                {
                    var fileInfo = new FileInfo(path);
                    // A missing file adds no metadata and records no error.
                    if (fileInfo.Exists)
                    {
                        result.Add("File.CreationTime", fileInfo.CreationTime);
                        result.Add("File.CreationTimeUtc", fileInfo.CreationTimeUtc);
                        result.Add("File.LastWriteTime", fileInfo.LastWriteTime);
                        result.Add("File.LastWriteTimeUtc", fileInfo.LastWriteTimeUtc);
                        result.Add("File.LastAccessTime", fileInfo.LastAccessTime);
                        result.Add("File.LastAccessTimeUtc", fileInfo.LastAccessTimeUtc);

                        result.Add("File.Attributes", fileInfo.Attributes);
                        result.Add("File.Length", fileInfo.Length);
                    }
                }
                catch (Exception exc)
                {
                    errors.AddError(() => throw new Exception("Error reading file infos from: " + path.ToStringEx(), exc));
                }
            }

            return fileName;
        }

        private string safeGetFileName(string path, IList<Exception> errors)
        {
            try {
                return Path.GetFileName(path);
            }
            catch (Exception exc) {
                errors.AddError(() => throw new Exception("Invalid file name: " + path.ToStringEx(), exc));
                return null;
            }
        }
    }

    public static class ErrorListExtensions
    {
        /// <summary>
        /// Always adds exactly one exception. If the action throws, its exception is stored. If the
        /// action is null or returns normally, an "Unknown error" exception is stored instead.
        /// Because each exception is actually thrown, it carries a stack trace.
        /// </summary>
        public static void AddError(this IList<Exception> errors, Action throwsError)
        {
            try
            {
                throwsError?.Invoke();
                // Reached only when the action did not throw.
                throw new Exception("Unknown error");
            }
            catch(Exception exc)
            {
                errors.Add(exc);
            }
        }
    }
}
