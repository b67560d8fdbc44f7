namespace cyroRel.Web.Hooks.Common.Abstractions
{
    /// <summary>
    /// Marker for the data a WebHookPayload{T} carries (declared here: WebHookPayload{T} constrains
    /// T to it, and the WF payload classes of 022/034 implement it through this namespace).
    /// </summary>
    public interface IWebHookPayloadData
    {
    }
}
