namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of RawSearchApi.
    /// </summary>
    public interface IRawSearchApi : IRawSearchApiSync, IRawSearchApiAsync
    {
    }
}
