/*
 * Enumerations for a job's state, its kind, the category of log entries, and the product a job or
 * job listing belongs to.
 */
namespace Nornenia.Archive.Jobs
{
    public enum JobStatus
    {
        Unknown = 0,
        Off = 1,
        Scheduled = 2,
        Working = 3
    }

    public enum JobType
    {
        Generic = 1,
        Delete = 2
    }
    public enum LogType
    {
        NotSet = 0,
        Information = 1,
        Summary = 2,
        Warning = 3,
        Error = 4,
        Fatal = 5,
        Configuration = 6,
    }
    public enum Product
    {
        /// <summary>
        /// Any is 0, so it is also the value of a Product field never assigned.
        /// </summary>
        Any = 0,
        NorneniaStorage = 1,
        NorneniaForNotes = 2,
        Automatic = 3
    }
}
