/*
 * Holds the identity server authority address bound from configuration.
 */
namespace cyroRel.Web.EnterpriseServices.Identity
{
    public class IdentityOptions
    {
        public string Authority { get; set; }
    }
}
