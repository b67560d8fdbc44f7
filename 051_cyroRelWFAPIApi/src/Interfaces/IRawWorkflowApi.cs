namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of RawWorkflowApi (missing from the first commit).
    /// </summary>
    public interface IRawWorkflowApi : IRawWorkflowApiSync, IRawWorkflowApiAsync
    {
    }
}
