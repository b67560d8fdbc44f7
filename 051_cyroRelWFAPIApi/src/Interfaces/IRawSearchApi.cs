namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of RawSearchApi (missing from the first commit).
    /// </summary>
    public interface IRawSearchApi : IRawSearchApiSync, IRawSearchApiAsync
    {
    }
}
