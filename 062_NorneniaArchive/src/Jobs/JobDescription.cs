using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Nornenia.Archive.Jobs
{
    /// <summary>
    /// The job description of the job manager (IJobManager, Job, JobManager), with the data contract the client's
    /// generated proxy uses (namespace .../Nornenia.Archive.Jobs).
    /// </summary>
    [Serializable]
    [DataContract(Name = "JobDescription", Namespace = "http://schemas.datacontract.org/2004/07/Nornenia.Archive.Jobs")]
    public class JobDescription
    {
        [DataMember] public bool Active { get; set; }
        [DataMember] public string AppBase { get; set; }
        [DataMember] public string AppConfig { get; set; }
        [DataMember] public int CurErrors { get; set; }
        [DataMember] public int ElapsedCount { get; set; }
        [DataMember] public TimeSpan ElapsedTime { get; set; }
        [DataMember] public bool Finished { get; set; }
        [DataMember] public string JobClass { get; set; }
        [DataMember] public string JobId { get; set; }
        [DataMember] public string JobName { get; set; }
        [DataMember] public JobType JobType { get; set; }
        [DataMember] public DateTime LastRun { get; set; }
        [DataMember] public int MaxErrors { get; set; }
        [DataMember] public DateTime ModifiedAt { get; set; }
        [DataMember] public int ModifiedBy { get; set; }
        [DataMember] public int Processed { get; set; }
        [DataMember] public Product Product { get; set; }
        [DataMember] public List<DailySchedule> Schedules { get; set; } = new List<DailySchedule>();
        [DataMember] public byte[] Settings { get; set; }
        [DataMember] public DateTime StartedAt { get; set; }
        [DataMember] public JobStatus Status { get; set; }
        [DataMember] public int Tenant { get; set; }

        /// <summary>True when the job has at least one schedule.</summary>
        public bool HasSchedule() => Schedules != null && Schedules.Count > 0;

        /// <summary>The first schedule whose days and time window contain the given moment; null if none.</summary>
        public DailySchedule FindSchedule(DateTime time) => Schedules?.FirstOrDefault(s => s.Contains(time));

        public override string ToString() => $"{JobId} {JobName} ({JobClass}) {Status}";
    }
}
