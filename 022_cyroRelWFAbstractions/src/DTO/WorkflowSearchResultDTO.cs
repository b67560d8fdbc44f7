using System;
using System.Collections.Generic;

namespace cyroRel.WF.Abstractions.DTO
{
    /// <summary>
    /// One workflow instance found by the raw search of the workflow engine (api/RawSearch).
    /// Filtered by terms, status (<see cref="WorkflowCoreStatusDTO"/>),
    /// type and creation time; its steps are listed as <see cref="WorkflowSearchResultStepInfoDTO"/>.
    /// </summary>
    public class WorkflowSearchResultDTO
    {
        public string Id { get; set; }

        public string WorkflowDefinitionId { get; set; }

        public int Version { get; set; }

        public string Description { get; set; }

        public string Reference { get; set; }

        public DateTime? NextExecutionUtc { get; set; }

        public WorkflowCoreStatusDTO Status { get; set; }

        public object Data { get; set; }

        public DateTime CreateTime { get; set; }

        public DateTime? CompleteTime { get; set; }

        public ICollection<WorkflowSearchResultStepInfoDTO> WaitingSteps { get; set; } = new List<WorkflowSearchResultStepInfoDTO>();

        public ICollection<WorkflowSearchResultStepInfoDTO> SleepingSteps { get; set; } = new List<WorkflowSearchResultStepInfoDTO>();

        public ICollection<WorkflowSearchResultStepInfoDTO> FailedSteps { get; set; } = new List<WorkflowSearchResultStepInfoDTO>();
    }
}
