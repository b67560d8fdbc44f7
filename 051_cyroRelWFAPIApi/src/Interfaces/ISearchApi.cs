namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of SearchApi (missing from the first commit).
    /// </summary>
    public interface ISearchApi : ISearchApiSync, ISearchApiAsync
    {
    }
}
