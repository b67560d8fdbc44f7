/*
 * Defines what a running job can ask of its manager: writing log entries and run statistics,
 * marking itself finished or finished and deleted, storing its settings as raw bytes, and reading
 * JobUser. JobFaultStatus gives numeric fault categories, and IRemoteJobManagerForJob adds RunEnd
 * to report whether a run finished, together with a fault.
 */
using Nornenia.Archive.API;
using log4net;
using log4net.Core;
using System.Security.Cryptography;
using System.IO.IsolatedStorage;

namespace Nornenia.Archive.Jobs
{
    public interface IJobManagerForJob
    {
        void LogError(string jobId, int errorCount, int processed, string docId, string errorCode, string errorMessage);
        /// <summary>
        /// The optional counts and document id default to null, meaning the entry carries no such
        /// value.
        /// </summary>
        void Log(string jobId, LogType logType, string errorCode, string errorMessage, int? errorCount = null, int? processed = null, string docId = null);
        void LogRunDetails(string jobId, int errorCount, int processed, int elapsedTime, int elapsedCount);
        void LogLastRun(string jobId, int errorCount, int processed);
        void SetToFinished(string jobId);
        void SetToFinishedAnDelete(string jobId);

        /// <summary>
        /// Settings are passed as a plain byte array per job id, and LoadJobSettings hands them
        /// back in the same form.
        /// </summary>
        void SaveJobSettings(string jobId, byte[] settings);
        byte[] LoadJobSettings(string jobId);

        PAUser JobUser { get; }
    }

    public enum JobFaultStatus
    {
        NotSet = 0,
        UnknownError = 1,
        InvalidArgument = 2,
        NotFound = 100,
        NotAllowed = 200,
    }

    public interface IRemoteJobManagerForJob : IJobManagerForJob
    {
        void RunEnd(bool finished, JobFault ex);
    }
}
