namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models
{
    /// <summary>
    /// Defines assignee logic for a task.
    /// </summary>
    public enum TaskAssigneeType
    {
        /// <summary>
        /// Assignee is predefined in the flow configuration.
        /// </summary>
        Predefined,

        /// <summary>
        /// When starting flow, system display a dialog to the originator for selecting an assignee.
        /// </summary>
        AskOriginator,

        /// <summary>
        /// Assignee field is defined in the target item metadata.
        /// </summary>
        ItemDomainAttribute,
    }
}
