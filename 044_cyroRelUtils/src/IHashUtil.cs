/*
 * Names the supported hash algorithms and declares a helper that creates a HashAlgorithm by string
 * or enum (SHA1 by default). The helper hashes strings with an optional encoding, streams or
 * bytes, and can return a hex string.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace cyroRel.Utils
{
    /// <summary>
    /// The hash algorithms HashUtil can create.
    /// </summary>
    public enum HashName
    {
        MD5,
        SHA1,
        SHA256,
        SHA384,
        SHA512,
    }

    public interface IHashUtil
    {
        HashAlgorithm Create(string hashName);

        HashAlgorithm Create(HashName hashName = HashName.SHA1);

        byte[] ComputeHash(HashAlgorithm hashProvider, string input, Encoding encoding = null);

        byte[] ComputeHash(HashAlgorithm hashProvider, Stream inputStream);

        byte[] ComputeHash(HashName hashName, byte[] input);

        byte[] ComputeHash(HashName hashName, Stream input);

        string ComputeHashHex(HashName hashName, string input, Encoding encoding = null);
    }
}
