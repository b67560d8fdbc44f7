// Added for the build (issue 12): Cryptography.Crypter, which 023 and 053 call for their stored
// passwords, is declared nowhere in the repo; it is this assembly's CryptographyCrypter (same static
// encrypt/decrypt) under the name those callers use. The key values stay the placeholders of
// IDEncrypter.cs: configuration supplies the secret.
namespace Cryptography
{
    public static class Crypter
    {
        public static string encrypt(string s) => Nornenia.Utils.CryptographyCrypter.encrypt(s);

        public static string decrypt(string s) => Nornenia.Utils.CryptographyCrypter.decrypt(s);
    }
}
