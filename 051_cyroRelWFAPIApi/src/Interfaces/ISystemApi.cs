namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of SystemApi (missing from the first commit).
    /// </summary>
    public interface ISystemApi : ISystemApiSync, ISystemApiAsync
    {
    }
}
