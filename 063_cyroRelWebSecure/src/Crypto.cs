/*
 * Encrypts and decrypts strings through RijndaelSimple with one set of key-derivation settings
 * held in static fields, and builds encrypted item URIs and query-string pieces from them. Every
 * public method ends in Encrypt or Decrypt, so all of them share one pass phrase. Constructing an
 * instance with a non-empty secret replaces that phrase for every later call in the process. Item
 * URIs keep their scheme prefix in clear text and only the part after it is encrypted, while query
 * values are Base64 ciphertext escaped with Uri.EscapeDataString.
 */
using System;

namespace cyroRel.Web.Secure
{
    public class Crypto
    {
        private static string passPhrase = "PASSPHRASE_PLACEHOLDER";	    // can be any string
        private static string saltValue = "SALT_PLACEHOLDER";		    // can be any string
        private static string hashAlgorithm = "SHA1";			    // can be "MD5", "SHA1", "SHA256", "SHA384" or "SHA512"
        private static int passwordIterations = 2;				    // can be any number
        private static string initVector = "IV_PLACEHOLDER16";	    // must be 16 bytes
        private static int keySize = 256;						    // can be 128, 192, 256

        /// <summary>
        /// Because the field is static, the last non-empty secret passed to any instance wins for
        /// all callers. A null or empty secret leaves the current phrase in place.
        /// </summary>
        public Crypto(string secret)
        {
            if (!String.IsNullOrEmpty(secret))
            {
                passPhrase = secret;
            }
        }
        public static string Encrypt(string input)
        {
            return RijndaelSimple.Encrypt(input,
                                               passPhrase,
                                               saltValue,
                                               hashAlgorithm,
                                               passwordIterations,
                                               initVector,
                                               keySize);
        }
        public static string Decrypt(string encrypted)
        {
            return RijndaelSimple.Decrypt(encrypted,
                                               passPhrase,
                                               saltValue,
                                               hashAlgorithm,
                                               passwordIterations,
                                               initVector,
                                               keySize);
        }

        /// <summary>
        /// A URI that already starts with the hierarchy form is returned as is. Anything else is
        /// taken to be the prefix followed by ciphertext, and the decrypted result must again begin
        /// with the hierarchy form, or an ArgumentException is thrown. Decrypt can throw before
        /// that check on input that is not Base64 or whose padding does not match.
        /// </summary>
        public static string DecryptItemUri(string itemUri)
        {
            if (!itemUri.StartsWith("nornenia-item://hierarchy"))
            {
                var decryptedUri = "nornenia-item://" + Decrypt(itemUri.Substring("nornenia-item://".Length));

                if (!decryptedUri.StartsWith("nornenia-item://hierarchy")) throw new ArgumentException("Something went wrong with decryption of itemUri");
                return decryptedUri;
            }
            return itemUri;
        }

        /// <summary>
        /// Unlike EncryptQueryItemUri, this does not check the prefix. Substring drops as many
        /// leading characters as the prefix has and throws if the string is shorter.
        /// </summary>
        public static string EncryptItemUri(string itemUri)
        {
            return "nornenia-item://" + Encrypt(itemUri.Substring("nornenia-item://".Length));
        }

        /// <summary>
        /// For example, base "/app" gives "/app/mini/flat?sp=…&amp;uri=…", with both values
        /// encrypted and escaped.
        /// </summary>
        public static string EncryptMiniFlatUri(string baseUri, SecureParams sp, string itemUri)
        {
            return baseUri + "/mini/flat?" + EncryptQuerySecureParams(sp) + "&" + EncryptQueryItemUri(itemUri);
        }

        public static string EncryptQueryItemUri(string itemUri)
        {
            if (!itemUri.StartsWith("nornenia-item://")) throw new ArgumentException("Invalid itemUri");
            // Escaping is needed because Base64 output can contain '+', '/' and '=', which have
            // meaning in a query string.
            return "uri=" + Uri.EscapeDataString(Encrypt(itemUri.Substring("nornenia-item://".Length)));
        }
        public static string EncryptQuerySecureParams(SecureParams sp)
        {
            return "sp=" + Uri.EscapeDataString(Encrypt(sp.ToJson()));
        }

        /// <summary>
        /// Only the value is encrypted and the key stays readable, so commonName "Title" through
        /// the Doc variant gives "Doc.Title=" followed by the escaped ciphertext.
        /// </summary>
        private static string EncryptQuerySearchParam(string itemType, string commonName, string value)
        {
            return itemType + "." + commonName + "=" + Uri.EscapeDataString(Encrypt(value));
        }
        public static string EncryptQueryDocSearchParam(string commonName, string value)
        {
            return EncryptQuerySearchParam("Doc", commonName, value);
        }
        public static string EncryptQueryFolderSearchParam(string commonName, string value)
        {
            return EncryptQuerySearchParam("Folder", commonName, value);
        }
    }
}
