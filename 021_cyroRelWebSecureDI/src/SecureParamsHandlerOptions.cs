/*
 * Holds the Secret that the handler checks to decide whether to create a Crypto instance.
 */
namespace cyroRel.Web.Secure.DI
{
    public class SecureParamsHandlerOptions
    {
        public  string Secret { get; set; }
        public SecureParamsHandlerOptions()
        {
        }
    }
}
