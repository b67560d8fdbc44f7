namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of RawWorkflowApi.
    /// </summary>
    public interface IRawWorkflowApi : IRawWorkflowApiSync, IRawWorkflowApiAsync
    {
    }
}
