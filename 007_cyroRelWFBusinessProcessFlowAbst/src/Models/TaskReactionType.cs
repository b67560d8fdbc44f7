namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models
{
    /// <summary>
    /// Stock behaviour of a reaction. Jump needs FlowReactionConfig.Target.
    /// </summary>
    public enum TaskReactionType
    {
        /// <summary>
        /// Flow will continue to the next step in the sequence
        /// </summary>
        Continue,

        /// <summary>
        /// Flow will end. Can also include custom task to run before a flow ends
        /// </summary>
        CancelFlow,

        /// <summary>
        /// React by moving to a specific step in the flow's step
        /// </summary>
        Jump,
    }
}
