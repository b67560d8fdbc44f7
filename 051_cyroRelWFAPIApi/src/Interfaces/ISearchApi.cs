namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of SearchApi.
    /// </summary>
    public interface ISearchApi : ISearchApiSync, ISearchApiAsync
    {
    }
}
