namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of RawEventApi (missing from the first commit).
    /// </summary>
    public interface IRawEventApi : IRawEventApiSync, IRawEventApiAsync
    {
    }
}
