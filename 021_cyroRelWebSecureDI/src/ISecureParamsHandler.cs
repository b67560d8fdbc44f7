/*
 * Declares the operations for turning encrypted strings back into SecureParams or plain text, and
 * for encrypting SecureParams and item URIs.
 */
namespace cyroRel.Web.Secure.DI
{
    public interface ISecureParamsHandler
    {
        SecureParams Parse(string input);
        string DecryptItemUri(string itemUri);
        string Decrypt(string input);
        string EncryptQuerySecureParams(SecureParams secureParams);
        string EncryptItemUri(string itemUri);
        string EncryptQueryItemUri(string itemUri);
    }
}
