/*
 * Returns a sequence of IWorkflowProvider instances, synchronously.
 */
namespace cyroRel.Web.Domain.Services
{
    public interface IWorkflowProviderFactory
    {
        IEnumerable<IWorkflowProvider> GetAvailableProviders();
    }
}
