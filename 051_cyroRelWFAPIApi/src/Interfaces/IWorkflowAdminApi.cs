namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of WorkflowAdminApi.
    /// </summary>
    public interface IWorkflowAdminApi : IWorkflowAdminApiSync, IWorkflowAdminApiAsync
    {
    }
}
