namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of RawEventApi.
    /// </summary>
    public interface IRawEventApi : IRawEventApiSync, IRawEventApiAsync
    {
    }
}
