/*
 * Passes the root and tenant-admin checks straight to the base class's service channel, in
 * blocking and task-returning forms, adding no logic of its own.
 */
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
