using System;
using System.Collections.Generic;

namespace cyroRel.WF.BusinessProcessFlow.Abstractions.Services
{
    /// <summary>
    /// Builds the URIs sent in notifications and shown in task views.
    /// </summary>
    public interface IBusinessProcessFlowLinkGenerator
    {
        /// <summary>
        /// Generate a link that starts a new "flow".
        /// </summary>
        /// <param name="variantName"></param>
        /// <param name="embeddedLayout"></param>
        /// <param name="itemUri"></param>
        /// <param name="additionalItemUris"></param>
        /// <param name="originator"></param>
        /// <returns></returns>
        public Uri GenerateStartLink(string variantName, bool embeddedLayout = true, string itemUri = null, IEnumerable<string> additionalItemUris = null, string originator = null);
        /// <summary>
        /// Generate a link that reacts to any <see cref="Models.TaskReactionType"/> with a specified action.
        /// <para/>
        /// This methods should be used to generate links that the task assignee uses to react.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="taskId"></param>
        /// <param name="embeddedLayout"></param>
        /// <param name="action"></param>
        /// <param name="serviceSubmit"></param>
        /// <returns></returns>
        public Uri GenerateUserActionLink(string flowId, string taskId, bool embeddedLayout = true, string action = null, bool serviceSubmit = false);
        /// <summary>
        /// Generate a link that a system can use to react based on <see cref="Models.TaskReactionType"/> on a specified action.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="taskId"></param>
        /// <param name="embeddedLayout"></param>
        /// <param name="action"></param>
        /// <param name="serviceSubmit"></param>
        /// <returns></returns>
        public Uri GenerateSystemActionLink(string flowId, string taskId, bool embeddedLayout = true, string action = null, bool serviceSubmit = false);

        /// <summary>
        /// Admin link. taskId is optional, so the link can target the flow as a whole.
        /// </summary>
        public Uri GenerateAdminActionLink(string flowId, string taskId = null, bool embeddedLayout = true, string action = null, bool serviceSubmit = false);

        /// <summary>
        /// Generate a link to answer a specified inquiry in a flow task.
        /// </summary>
        /// <param name="flowId"></param>
        /// <param name="taskId"></param>
        /// <param name="inquiryId"></param>
        /// <param name="embeddedLayout"></param>
        /// <param name="serviceSubmit"></param>
        /// <returns></returns>
        public Uri GenerateInquiryAnswerLink(string flowId, string taskId, string inquiryId, bool embeddedLayout = true,
            bool serviceSubmit = false);

        /// <summary>
        /// Link for resuming a suspended flow. It takes no task ID.
        /// </summary>
        public Uri GenerateResumeLink(string flowId, bool embeddedLayout = true, bool serviceSubmit = false);
    }
}
