using System.Runtime.Serialization;

namespace Nornenia.Unify.Common.Job
{
    /// <summary>
    /// Values are serialized as data contract members, so renumbering breaks stored or sent jobs.
    /// </summary>
    [DataContract]
    public enum JobTypes
    {
        [EnumMember]
        NotSet = 0,

        [EnumMember]
        RelocationJob = 1,

        [EnumMember]
        CreateFromTemplate = 2,

        [EnumMember]
        DeleteRequestFromSearch = 3,


        // 046 JobQueue plug-in (Config.cs): default job type shown, package jobs
        [EnumMember]
        Package = 4,
    }

    [DataContract]
    public enum JobStatus
    {
        // NOTE: currently only used in the client!!!
        [EnumMember]
        NotSet = 0,

        // NOTE: currently only used in the client!!!
        [EnumMember]
        InProgress = 1,

        /// <summary>
        /// End states are negative and the running states are zero or positive, so a value below
        /// zero means the job is done.
        /// </summary>
        [EnumMember]
        Finished = -1,

        [EnumMember]
        FinishedWithErrors = -2,
        // member cyroRel.Plugins.WPF (066) names (JobQueueViewModel): a running state, so positive
        [EnumMember]
        Queued = 2,
    }
}
