namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of SystemApi.
    /// </summary>
    public interface ISystemApi : ISystemApiSync, ISystemApiAsync
    {
    }
}
