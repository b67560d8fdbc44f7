namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models
{
    /// <summary>
    /// Outcome of a task. Pending is 0 and is the default.
    /// </summary>
    public enum FlowTaskStatus
    {
        Pending,
        TimedOut,
        Complete,
        Cancel,
        Forwarded,

        /// <summary>
        /// When flow is canceled or terminated. This value is not used for any flow actions.
        /// </summary>
        Terminated,
    }
}
