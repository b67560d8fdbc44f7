// Cryptography.Crypter: the stored-password encryption under the name the SAP callers use; it hands
// on to CryptographyCrypter (same static encrypt/decrypt). The key values are the placeholders of
// IDEncrypter.cs: configuration supplies the secret.
namespace Cryptography
{
    public static class Crypter
    {
        public static string encrypt(string s) => Nornenia.Utils.CryptographyCrypter.encrypt(s);

        public static string decrypt(string s) => Nornenia.Utils.CryptographyCrypter.decrypt(s);
    }
}
