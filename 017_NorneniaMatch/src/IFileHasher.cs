using System.IO;

namespace Nornenia.Match;

/// <summary>
/// Interface for file hashing services used for duplicate detection.
/// </summary>
public interface IFileHasher
{
    /// <summary>
    /// Computes file match information for a file in memory.
    /// </summary>
    /// <param name="data">File content bytes.</param>
    /// <param name="fileName">File name including extension.</param>
    /// <returns>File match information including hashes and signatures.</returns>
    FileMatchInfo HashData(byte[] data, string fileName);

    /// <summary>
    /// Computes file match information from a stream.
    /// </summary>
    /// <param name="stream">Stream to read from.</param>
    /// <param name="fileName">File name including extension.</param>
    /// <returns>File match information including hashes and signatures.</returns>
    FileMatchInfo HashStream(Stream stream, string fileName);
}
