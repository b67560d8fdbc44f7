/*
 * Extends IWorkflowConfigProvider with a HasProvider check.
 */
namespace cyroRel.WF.Abstractions.Services
{
    public interface IWorkflowConfigService : IWorkflowConfigProvider
    {
        bool HasProvider();
    }
}
