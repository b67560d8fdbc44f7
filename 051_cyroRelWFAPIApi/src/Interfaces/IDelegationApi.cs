namespace cyroRel.WF.API.Api
{
    /// <summary>
    /// All operations of DelegationApi (missing from the first commit).
    /// </summary>
    public interface IDelegationApi : IDelegationApiSync, IDelegationApiAsync
    {
    }
}
