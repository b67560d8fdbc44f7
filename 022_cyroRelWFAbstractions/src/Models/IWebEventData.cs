namespace cyroRel.WF.Abstractions.Models
{
    /// <summary>
    /// Marker for data that IWebEventService.Trigger sends to the web events of a workflow
    /// configuration (WebEventsConfig). 034's ApprovalWebData implements it through this
    /// namespace.
    /// </summary>
    public interface IWebEventData
    {
    }
}
