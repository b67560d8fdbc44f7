namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of DelegationApi.
    /// </summary>
    public interface IDelegationApi : IDelegationApiSync, IDelegationApiAsync
    {
    }
}
