  using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

using Serilog;
namespace Nornenia.Utils
{
  class CryptographyCrypter
  {
    static byte[] key = Encoding.UTF8.GetBytes("<ENCRYPTION_KEY>");

    static public string decrypt(string s)
    {
      return RijndaelSimple.Decrypt(s);
    }
    static public string encrypt(string s)
    {
      return RijndaelSimple.Encrypt(s);
    }
    public string encrypt2(string s)
    {
      return RijndaelSimple.Encrypt(s);
    }
  }


  /// <summary>
  /// Provides Simple Rijndael encryption and decryption based on pass phrase.
  /// </summary>
  class RijndaelSimple
  {
    /// <summary>
    /// Encrypts specified plaintext using Rijndael symmetric key algorithm
    /// and returns a base64-encoded result.
    /// </summary>
    /// <param name="s">
    /// Plaintext value to be encrypted.
    /// </param>
    /// <returns>
    /// Ciphertext.
    /// </returns>
    static public string Encrypt(string s)
    {
      string passPhrase = "<PASS_PHRASE>";        // can be any string
      string saltValue = "<SALT_VALUE>";  // can be any string
      string hashAlgorithm = "SHA1";       // can be "MD5"
      int passwordIterations = 2;      // can be any number
      string initVector = "<INIT_VECTOR_16>";  // must be 16 bytes
      int keySize = 256;


      return Encrypt(s, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);

    }

    /// <summary>
    /// Decrypts
    /// </summary>
    /// <param name="s">Base64-encoded ciphertext</param>
    /// <returns>Plaintext</returns>
    static public string Decrypt(string s)
    {
      string passPhrase = "<PASS_PHRASE>";        // can be any string
      string saltValue = "<SALT_VALUE>";  // can be any string
      string hashAlgorithm = "SHA1";       // can be "MD5"
      int passwordIterations = 2;      // can be any number
      string initVector = "<INIT_VECTOR_16>";  // must be 16 bytes
      int keySize = 256;
      return Decrypt(s, passPhrase, saltValue, hashAlgorithm, passwordIterations, initVector, keySize);
    }

    /// <summary>
    /// Encrypts specified plaintext using Rijndael symmetric key algorithm
    /// and returns a base64-encoded result. Source:
    /// http://stackoverflow.com/questions/2752923/an-implementation-of-rijndaelmanaged-with-a-passphrase-and-salt
    /// </summary>
    /// <param name="plainText">
    /// Plaintext value to be encrypted.
    /// </param>
    /// <param name="passPhrase">
    /// First string for PasswordDeriveBytes used for generating a pseudo-random password
    /// </param>
    /// <param name="saltValue">
    /// Second parameter for PasswordDeriveBytes used for generating a pseudo-random password
    /// </param>
    /// <param name="hashAlgorithm">
    /// Third parameter for PasswordDeriveBytes used for generating a pseudo-random password
    /// </param>
    /// <param name="passwordIterations">
    /// Fourth parameter for PasswordDeriveBytes used for generating a pseudo-random password
    /// </param>
    /// 
    /// <param name="initVector">
    /// Initialization vector (16 ASCII characters)
    /// </param>
    /// <param name="keySize">
    /// The required key size of the length of the derived password. Can be these values: 128, 192, 256 
    /// </param>
    /// <returns>
    /// Ciphertext.
    /// </returns>
    public static string Encrypt(string plainText,
                                 string passPhrase,
                                 string saltValue,
                                 string hashAlgorithm,
                                 int passwordIterations,
                                 string initVector,
                                 int keySize)
    {
      // SOURCE: http://stackoverflow.com/questions/2752923/an-implementation-of-rijndaelmanaged-with-a-passphrase-and-salt
      byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
      byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

      // Convert our plaintext into a byte array.
      // Let us assume that plaintext contains UTF8-encoded characters.
      byte[] plainTextBytes = Encoding.UTF8.GetBytes(plainText);

      // whhich allows generation of pseudorandom key bits that appear to be crytographically strong
      // https://msdn.microsoft.com/en-us/library/consy42f%28v=vs.110%29.aspx
      PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);
      // First, we must create a password, from which the key will be derived.
      // This password will be generated from the specified passphrase and 
      // salt value. The password will be created using the specified hash 
      // algorithm. Password creation can be done in several iterations.
      byte[] keyBytes = password.GetBytes(keySize / 8);
      // Create uninitialized Rijndael encryption object.
      using (RijndaelManaged symmetricKey = new RijndaelManaged())
      {
        symmetricKey.Mode = CipherMode.CBC;

        // Generate encryptor from the existing key bytes and initialization 
        // vector. Key size will be defined based on the number of the key 
        // bytes.
        ICryptoTransform encryptor = symmetricKey.CreateEncryptor(keyBytes, initVectorBytes);

        // Define memory stream which will be used to hold encrypted data.
        MemoryStream memoryStream = new MemoryStream();

        // Define cryptographic stream (always use Write mode for encryption).
        CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);

        // Start encrypting.
        cryptoStream.Write(plainTextBytes, 0, plainTextBytes.Length);

        // Finish encrypting.

        cryptoStream.FlushFinalBlock();

        // Convert our encrypted data from a memory stream into a byte array.
        byte[] cipherTextBytes = memoryStream.ToArray();

        // Close both streams.
        memoryStream.Close();
        cryptoStream.Close();

        // Convert encrypted data into a base64-encoded string.
        string cipherText = Convert.ToBase64String(cipherTextBytes);

        // Return encrypted string.
        return cipherText;
      }
    }

    /// <summary>
    /// Decrypts specified ciphertext using Rijndael symmetric key algorithm.
    /// </summary>
    /// <param name="cipherText">
    /// Base64-encoded ciphertext to be decrypted.
    /// </param>
    /// <param name="passPhrase">
    /// First string for PasswordDeriveBytes used for generating a pseudo-random password
    /// </param>
    /// <param name="saltValue">
    /// Second parameter for PasswordDeriveBytes used for generating a pseudo-random password
    /// </param>
    /// <param name="hashAlgorithm">
    /// Third parameter for PasswordDeriveBytes used for generating a pseudo-random password
    /// </param>
    /// <param name="passwordIterations">
    /// Fourth parameter for PasswordDeriveBytes used for generating a pseudo-random password
    /// </param>
    /// 
    /// <param name="initVector">
    /// Initialization vector (16 ASCII characters)
    /// </param>
    /// <param name="keySize">
    /// The required key size of the length of the derived password. Can be these values: 128, 192, 256 
    /// </param>
    /// <returns>
    /// Plaintext.
    /// </returns>
    public static string Decrypt(string cipherText,
                                 string passPhrase,
                                 string saltValue,
                                 string hashAlgorithm,
                                 int passwordIterations,
                                 string initVector,
                                 int keySize)
    {

      // Convert strings defining encryption key characteristics into byte
      // arrays. Let us assume that strings only contain ASCII codes.
      // If strings include Unicode characters, use Unicode, UTF7, or UTF8
      // encoding.
      byte[] initVectorBytes = Encoding.ASCII.GetBytes(initVector);
      byte[] saltValueBytes = Encoding.ASCII.GetBytes(saltValue);

      // Convert our ciphertext into a byte array.
      byte[] cipherTextBytes = Convert.FromBase64String(cipherText);

      // First, we must create a password, from which the key will be 
      // derived. This password will be generated from the specified 
      // passphrase and salt value. The password will be created using
      // the specified hash algorithm. Password creation can be done in
      // several iterations.
      PasswordDeriveBytes password = new PasswordDeriveBytes(passPhrase, saltValueBytes, hashAlgorithm, passwordIterations);

      // Use the password to generate pseudo-random bytes for the encryption
      // key. Specify the size of the key in bytes (instead of bits).
      byte[] keyBytes = password.GetBytes(keySize / 8);

      // Create uninitialized Rijndael encryption object.
      using (RijndaelManaged symmetricKey = new RijndaelManaged())
      {
        // It is reasonable to set encryption mode to Cipher Block Chaining
        // (CBC). Use default options for other symmetric key parameters.
        symmetricKey.Mode = CipherMode.CBC;

        // Generate decryptor from the existing key bytes and initialization 
        // vector. Key size will be defined based on the number of the key 
        // bytes.
        using (ICryptoTransform decryptor = symmetricKey.CreateDecryptor(keyBytes, initVectorBytes))
        {
          // Define memory stream which holds the encrypted data.
          using (MemoryStream memoryStream = new MemoryStream(cipherTextBytes))
          {
            // Define cryptographic stream (always use Read mode for decryption).
            using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read))
            {
              // Since at this point we don't know what the size of decrypted data
              // will be, allocate the buffer long enough to hold ciphertext;
              // plaintext is never longer than ciphertext.
              byte[] plainTextBytes = new byte[cipherTextBytes.Length];

              // Read until the stream is exhausted or the buffer is full.
              int decryptedByteCount = 0;
              while (decryptedByteCount < plainTextBytes.Length)
              {
                int bytesRead = cryptoStream.Read(plainTextBytes,
                                                  decryptedByteCount,
                                                  plainTextBytes.Length - decryptedByteCount);
                if (bytesRead == 0)
                  break;
                decryptedByteCount += bytesRead;
              }

              // Convert decrypted data into a string. 
              // Let us assume that the original plaintext string was UTF8-encoded.
              return Encoding.UTF8.GetString(plainTextBytes,
                                             0,
                                             decryptedByteCount);
            }
          }
        }
      }
    }
  }

  // Demo application for RijndaelSimple class.
  class RijndaelSimpleTest
  {

    private static readonly ILogger log = Log.ForContext("SourceContext", "Nornenia.Utils.RijndaelSimpleTest", false);

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      string plainText = "Hello World!";    // original plaintext
      string passPhrase = "<PASS_PHRASE>";      // can be any string
      string saltValue = "<SALT_VALUE>";
      string hashAlgorithm = "SHA1";       // Recommended values: SHA1, MD5
      int passwordIterations = 2;      // can be any number
      string initVector = "<INIT_VECTOR_16>";  // must be 16 bytes
      int keySize = 256;


      log.Debug($"Plain text: {plainText}");

      string encryptedText = RijndaelSimple.Encrypt(plainText,
                                                     passPhrase,
                                                    saltValue,
                                                    hashAlgorithm,
                                                    passwordIterations,
                                                    initVector,
                                                    keySize);
      log.Debug($"Encrypted: {encryptedText}");

      string decryptedText = RijndaelSimple.Decrypt(encryptedText,
                                                     passPhrase,
                                                    saltValue,
                                                    hashAlgorithm,
                                                    passwordIterations,
                                                    initVector,
                                                    keySize);
      log.Debug($"Decrypted: {decryptedText}");

    }
  }
}
