namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of WorkflowAdminApi (missing from the first commit).
    /// </summary>
    public interface IWorkflowAdminApi : IWorkflowAdminApiSync, IWorkflowAdminApiAsync
    {
    }
}
