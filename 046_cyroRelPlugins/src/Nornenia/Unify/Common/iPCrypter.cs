using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace Nornenia.Unify.Common
{
    /// <summary>
    /// Keeps the external-source SQL connection string out of the stored plug-in XML. Its own scheme: it reads values
    /// it encrypted itself; values written with another key or algorithm make Decrypt throw, and the callers report
    /// "Cannot decrypt connection string". Key: 32 bytes, base64, from the environment variable CYROREL_IPCRYPTER_KEY
    /// (configuration); without it a random key is generated once per machine and stored in
    /// &lt;LocalApplicationData&gt;/cyroRel/iPCrypter.key (only the current user may read it on Unix).
    /// </summary>
    public class iPCrypter
    {
        public const string KeyEnvironmentVariable = "CYROREL_IPCRYPTER_KEY";
        private const int NonceSize = 12;
        private const int TagSize = 16;
        private static readonly object KeyLock = new object();
        private static byte[] _machineKey;

        private readonly byte[] _key;

        public iPCrypter() : this(null)
        {
        }

        /// <summary>Uses the given 256-bit key; null takes the configured or per-machine key.</summary>
        public iPCrypter(byte[] key)
        {
            if (key != null && key.Length != 32) throw new ArgumentException("The key must be 32 bytes.", nameof(key));
            _key = key ?? GetMachineKey();
        }

        /// <summary>Encrypts a text; null or empty gives an empty string.</summary>
        public string Encrypt(string plainText)
        {
            if (string.IsNullOrEmpty(plainText)) return string.Empty;
            byte[] plain = Encoding.UTF8.GetBytes(plainText);
            byte[] buffer = new byte[NonceSize + TagSize + plain.Length];
            Span<byte> nonce = buffer.AsSpan(0, NonceSize);
            RandomNumberGenerator.Fill(nonce);
            using (var aes = new AesGcm(_key, TagSize))
            {
                aes.Encrypt(nonce, plain, buffer.AsSpan(NonceSize + TagSize), buffer.AsSpan(NonceSize, TagSize));
            }
            return Convert.ToBase64String(buffer);
        }

        /// <summary>Decrypts a text made by Encrypt with the same key; null or empty gives an empty string.
        /// Throws (FormatException / CryptographicException) for anything else.</summary>
        public string Decrypt(string cipherText)
        {
            if (string.IsNullOrEmpty(cipherText)) return string.Empty;
            byte[] buffer = Convert.FromBase64String(cipherText);
            if (buffer.Length < NonceSize + TagSize) throw new CryptographicException("The value was not encrypted by iPCrypter.");
            byte[] plain = new byte[buffer.Length - NonceSize - TagSize];
            using (var aes = new AesGcm(_key, TagSize))
            {
                aes.Decrypt(buffer.AsSpan(0, NonceSize), buffer.AsSpan(NonceSize + TagSize), buffer.AsSpan(NonceSize, TagSize), plain);
            }
            return Encoding.UTF8.GetString(plain);
        }

        private static byte[] GetMachineKey()
        {
            lock (KeyLock)
            {
                if (_machineKey != null) return _machineKey;
                string configured = Environment.GetEnvironmentVariable(KeyEnvironmentVariable);
                if (!string.IsNullOrWhiteSpace(configured))
                {
                    byte[] key = Convert.FromBase64String(configured.Trim());
                    if (key.Length != 32) throw new CryptographicException(KeyEnvironmentVariable + " must hold 32 bytes (base64).");
                    return _machineKey = key;
                }
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "cyroRel");
                string file = Path.Combine(folder, "iPCrypter.key");
                if (File.Exists(file))
                {
                    byte[] stored = Convert.FromBase64String(File.ReadAllText(file).Trim());
                    if (stored.Length == 32) return _machineKey = stored;
                }
                Directory.CreateDirectory(folder);
                byte[] created = RandomNumberGenerator.GetBytes(32);
                File.WriteAllText(file, Convert.ToBase64String(created));
                if (!OperatingSystem.IsWindows())
                {
                    File.SetUnixFileMode(file, UnixFileMode.UserRead | UnixFileMode.UserWrite);
                }
                return _machineKey = created;
            }
        }
    }
}
