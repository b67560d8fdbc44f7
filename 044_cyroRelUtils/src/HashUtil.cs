/*
 * Creates hash algorithms by enum or by name, and hashes strings, byte arrays and streams.
 * Overloads that take a HashName create and dispose their own algorithm; those that take an
 * instance leave its lifetime to the caller. A null input yields null instead of throwing.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace cyroRel.Utils
{
    public class HashUtil : IHashUtil
    {
        public HashAlgorithm Create(string hashName){
            // Parsing ignores case, so "sha256" selects SHA256, and names outside HashName go to
            // the framework's lookup by name. Enum.TryParse also accepts numeric strings, and one
            // that matches no member reaches the default case below and throws.
            if (Enum.TryParse<HashName>(hashName, true, out var hash)){
                return Create(hash);
            }
            return HashAlgorithm.Create(hashName);
        }

        /// <summary>
        /// SHA1 is used when no algorithm is named.
        /// </summary>
        public HashAlgorithm Create(HashName hashName = HashName.SHA1){
            switch(hashName){
                case HashName.MD5:
                    return MD5.Create();
                case HashName.SHA1:
                    return SHA1.Create();
                case HashName.SHA256:
                    return SHA256.Create();
                case HashName.SHA384:
                    return SHA384.Create();
                case HashName.SHA512:
                    return SHA512.Create();
                default:
                    throw new ArgumentException($"Unknown hash name {hashName}", nameof(hashName));
            }
        }

        public byte[] ComputeHash(
                HashAlgorithm hashProvider,
                string input,
                Encoding encoding = null)
        {
            if (hashProvider == null){
                throw new ArgumentNullException(nameof(hashProvider));
            }
            if (input == null){
                return null;
            }
            // Without an encoding the string is hashed as UTF-8, so "é" contributes two bytes.
            return hashProvider.ComputeHash((encoding ?? Encoding.UTF8).GetBytes(input));
        }

        public byte[] ComputeHash(
                HashAlgorithm hashProvider,
                Stream inputStream)
        {
            if (hashProvider == null){
                throw new ArgumentNullException(nameof(hashProvider));
            }
            if (inputStream == null){
                return null;
            }
            // Hashes from the stream's current position to its end.
            return hashProvider.ComputeHash(inputStream);
        }

        public byte[] ComputeHash(
                HashName hashName,
                byte[] input)
        {
            if (input == null){
                return null;
            }
            using(var provider = this.Create(hashName)){
                return provider.ComputeHash(input);
            }
        }

        public byte[] ComputeHash(
                HashName hashName,
                Stream input)
        {
            if (input == null){
                return null;
            }
            using(var provider = this.Create(hashName)){
                return provider.ComputeHash(input);
            }
        }

        public string ComputeHashHex(
                HashName hashName,
                string input,
                Encoding encoding = null)
        {
            // The provider is disposed after hashing. A null input gives null bytes, which are
            // passed on to ToHexString.
            using(var provider = this.Create(hashName)){
                var bytes = this.ComputeHash(provider, input, encoding);
                return bytes.ToHexString();
            }
        }
    }
}
