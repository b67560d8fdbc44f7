namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Models
{
    /// <summary>
    /// Undefined is 0, so an unset event field reads as Undefined rather than as a real event.
    /// </summary>
    public enum FlowEvent
    {
        Undefined,

        /// <summary>
        /// When assigning task to new assignee.
        /// </summary>
        TaskStart,

        /// <summary>
        /// When sending reminder before time out.
        /// </summary>
        TaskReminder,

        /// <summary>
        /// When terminating or finishing (ending) task.
        /// </summary>
        TaskEnd,

        /// <summary>
        /// When finishing flow task with complete.
        /// </summary>
        TaskComplete,

        /// <summary>
        /// When canceling flow or canceling task.
        /// </summary>
        TaskCancel,

        /// <summary>
        /// When task is forwarded to new assignee.
        /// </summary>
        TaskForwarded,

        /// <summary>
        /// When task is finished or terminated to time out.
        /// </summary>
        TaskTimedOut,

        /// <summary>
        /// When staring flow.
        /// </summary>
        FlowStart,

        /// <summary>
        /// When ending flow.
        /// </summary>
        FlowEnd,

        /// <summary>
        /// When finishing flow with complete.
        /// </summary>
        FlowComplete,

        /// <summary>
        /// When finishing flow with cancel.
        /// </summary>
        FlowCancel,

        /// <summary>
        /// When creating inquiry by current assignee to any user or system.
        /// </summary>
        Inquiry,

        /// <summary>
        /// When answering inquiry by receiver.
        /// </summary>
        InquiryAnswer,

        /// <summary>
        /// When flow is suspended.
        /// </summary>
        FlowSuspended,

        /// <summary>
        /// When flow is resumed.
        /// </summary>
        FlowResumed,

        /// <summary>
        /// When task is delegated.
        /// </summary>
        TaskDelegated,

        /// <summary>
        /// Raised for failures during flow handling rather than for a normal step.
        /// </summary>
        Exception,

        /// <summary>
        /// These item events pair with the DisableItemUri and EnableItemUri log entries.
        /// </summary>
        FlowItemUriDisabled,

        FlowItemUriEnabled,

        /// <summary>
        /// Raised when items are added to a running flow, as with the AddItems action.
        /// </summary>
        FlowAddItems,
    }
}
