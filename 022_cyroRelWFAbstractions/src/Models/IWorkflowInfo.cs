/*
 * Describes a workflow for display and launch: identifiers, a caption and description per
 * language, a start link, and a progress value computed asynchronously from workflow data.
 */
using System;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Models
{
    public interface IWorkflowInfo
    {
        string DefinitionId { get; }

        string Icon { get; }

        string VariantName { get; }

        string GetDescription(string lang);

        string GetCaption(string lang);

        Uri StartLink { get; }

        bool StartLinkRequiresParameters { get; }

        /// <summary>
        /// The generic parameter lets implementations receive the caller's concrete IWorkflowData
        /// type.
        /// </summary>
        Task<int> GetProgress<T>(T data)
            where T : IWorkflowData;
    }
}
