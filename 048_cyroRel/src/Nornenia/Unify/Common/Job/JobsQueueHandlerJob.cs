namespace Nornenia.Unify.Common.Job
{
    /// <summary>
    /// The server's job-queue handler. A job queued for it is named "JobsQueueHandlerJob:&lt;job type&gt;"
    /// (e.g. cyroRel.Common.Job.DeleteRequestFromSearchJob.JobNameForQueue).
    /// </summary>
    public static class JobsQueueHandlerJob
    {
        /// <summary>The queue name of a job of the given type.</summary>
        public static string QueueName(string jobType) => $"{nameof(JobsQueueHandlerJob)}:{jobType}";
    }
}
