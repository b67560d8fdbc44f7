/*
 * Symmetric string encryption in which the pass phrase and salt go through PasswordDeriveBytes to
 * give a key of keySize/8 bytes for Rijndael in CBC mode with the supplied ASCII IV. Encrypt turns
 * UTF-8 text into Base64 ciphertext, and Decrypt reverses it. Key and IV are rebuilt from the
 * arguments on each call and nothing is kept between calls, so Decrypt must receive exactly the
 * parameters Encrypt used.
 */
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace cyroRel.Web.Secure
{
    public class RijndaelSimple
    {
        public static string Encrypt(string plainText,
                                     string passPhrase,
                                     string saltValue,
                                     string hashAlgorithm,
                                     int passwordIterations,
                                     string initVector,
                                     int keySize)
        {
            // ASCII gives one byte per character, so the IV string must be 16 characters to match
            // Rijndael's default 128-bit block, or CreateEncryptor throws.
            var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            var saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
            var plainTextBytes = Encoding.UTF8.GetBytes(plainText);
            var password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
            // A keySize of 256 requests 32 bytes. The bytes depend only on phrase, salt, hash name
            // and iteration count, which is why Decrypt arrives at the same key.
            var keyBytes = password.GetBytes(keySize / 8);
            var symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            var encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream();
            var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
            cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);
            // FlushFinalBlock pads with RijndaelManaged's default PKCS7 and writes the last block,
            // without which the output would lack it. The ciphertext is the plaintext rounded up
            // to the next multiple of 16 bytes, so 20 bytes give 32, and 16 bytes also give 32.
            cryptoStream.FlushFinalBlock();
            var cipherTextBytes = memoryStream.ToArray();
            memoryStream.Close();
            cryptoStream.Close();
            return System.Convert.ToBase64String(cipherTextBytes);
        }

        public static string Decrypt(string cipherText,
                                     string passPhrase,
                                     string saltValue,
                                     string hashAlgorithm,
                                     int passwordIterations,
                                     string initVector,
                                     int keySize)
        {
            var initVectorBytes = Encoding.ASCII.GetBytes(initVector);
            var saltValueBytes = Encoding.ASCII.GetBytes(saltValue);
            var cipherTextBytes = System.Convert.FromBase64String(cipherText);
            var password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
            var keyBytes = password.GetBytes(keySize / 8);
            var symmetricKey = new RijndaelManaged();
            symmetricKey.Mode = CipherMode.CBC;
            var decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes);
            var memoryStream = new MemoryStream(cipherTextBytes);
            var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
            // The plaintext is never longer than the ciphertext, so a buffer of that length is
            // enough. Padding is stripped while reading, which makes the total bytes read the true
            // plaintext length.
            var plainTextBytes = new byte[cipherTextBytes.Length];
            var decryptedByteCount = cryptoStream.Read(plainTextBytes, 0, plainTextBytes.Length);
            // .NET 6+ CryptoStream.Read may return fewer bytes than are left: read on to the end.
            for (int n; (n = cryptoStream.Read(plainTextBytes, decryptedByteCount, plainTextBytes.Length - decryptedByteCount)) > 0;) decryptedByteCount += n;
            memoryStream.Close();
            cryptoStream.Close();
            // Only the bytes actually read are decoded, so the unused tail of the buffer does not
            // become trailing NUL characters.
            return Encoding.UTF8.GetString(plainTextBytes, 0, decryptedByteCount);
        }
    }
}
