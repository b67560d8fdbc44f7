// The NorneniaWCF administrator checks (IsRoot, IsTenantAdmin) on the generated client of 059, in its form: the call goes
// through base.Channel.
namespace cyroRel.API.Service
{
    public partial class NorneniaWCFClient
    {
        public bool IsRoot()
        {
            return base.Channel.IsRoot();
        }

        public System.Threading.Tasks.Task<bool> IsRootAsync()
        {
            return base.Channel.IsRootAsync();
        }

        public bool IsTenantAdmin()
        {
            return base.Channel.IsTenantAdmin();
        }

        public System.Threading.Tasks.Task<bool> IsTenantAdminAsync()
        {
            return base.Channel.IsTenantAdminAsync();
        }
    }
}
