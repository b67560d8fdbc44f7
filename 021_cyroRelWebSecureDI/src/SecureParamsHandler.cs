/*
 * Implements the handler by passing each call to members of the Crypto type, adding only JSON
 * deserialization in Parse. The options are read once in the constructor, so the Secret check runs
 * only when the instance is created.
 */
using cyroRel.Web.Secure;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;

namespace cyroRel.Web.Secure.DI
{
    public class SecureParamsHandler : ISecureParamsHandler
    {
        private readonly ILogger _logger;
        private readonly SecureParamsHandlerOptions _options;
        
        public SecureParamsHandler( ILogger<SecureParamsHandler> logger, IOptions<SecureParamsHandlerOptions> options)
        {
            _logger = logger;
            _options = options.Value;
            // With a null or empty Secret no Crypto instance is built and the field stays null.
            if (!string.IsNullOrEmpty(_options.Secret) )
            {
                crypto = new Crypto(_options.Secret);
            } 
        }
        private Crypto crypto;

        public SecureParams Parse(string input)
        {
            // Decrypts first and then deserializes the resulting text as JSON, so a decrypted
            // value that is not valid JSON for SecureParams makes JsonConvert throw.
            return JsonConvert.DeserializeObject<SecureParams>(Crypto.Decrypt(input));
        }
        
        public string Decrypt(string input)
        {
            return Crypto.Decrypt(input);
        }
        public string DecryptItemUri(string itemUri)
        {
           return Crypto.DecryptItemUri(itemUri);
        }
        

        public string EncryptItemUri(string itemUri)
        {
            return Crypto.EncryptItemUri(itemUri);
        }

        public string EncryptQuerySecureParams(SecureParams secureParams)
        {
            return Crypto.EncryptQuerySecureParams(secureParams);
        }
    

        public string EncryptQueryItemUri(string itemUri)
        {
            return Crypto.EncryptQueryItemUri(itemUri);
        }
      
    }
}
