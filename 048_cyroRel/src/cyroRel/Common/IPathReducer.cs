/*
 * Shortens file names and paths to optional length limits and cleans file names for a directory.
 * The extension can be passed joined to the name or separately.
 */
namespace cyroRel.Common
{
    public interface IPathReducer
    {
        FileDetails ReduceFileName(FileDetails file, int? maxLengthWithoutExtension = null, int? maxLength = null);
        string ReducePath(FileDetails file, int? maxPathLength = null);

        FileDetails CleanupFileName(string directory, string fileNameWithExtension);
        FileDetails CleanupFileName(string directory, string fileNameWithoutExtension, string extension);
    }
}
