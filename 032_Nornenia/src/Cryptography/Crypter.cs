namespace Cryptography
{
    /// <summary>
    /// The stored-password encryption under the name the SAP callers use; it hands on to CryptographyCrypter (the same
    /// static encrypt/decrypt). Its key values are placeholders: configuration supplies the secret.
    /// </summary>
    public static class Crypter
    {
        public static string encrypt(string s) => Nornenia.Utils.CryptographyCrypter.encrypt(s);

        public static string decrypt(string s) => Nornenia.Utils.CryptographyCrypter.decrypt(s);
    }
}
