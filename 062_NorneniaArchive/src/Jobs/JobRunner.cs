using Nornenia.Archive.API;
using System;
using System.Runtime.Remoting.Lifetime;
using System.Runtime.Serialization;

namespace Nornenia.Archive.Jobs
{
    public class ConsoleJobManager : IJobManagerForJob
    {
        public virtual void Log(string message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Each read builds a new PAUser object.
        /// </summary>
        public Nornenia.Archive.API.PAUser JobUser => new Nornenia.Archive.API.PAUser(1, "ADMIN", 0);

        public byte[] LoadJobSettings(string jobId)
        {
            Log($"Load settings of {jobId}");
            // Returns null, so a job sees no saved settings; SaveJobSettings likewise writes
            // nothing.
            return null;
        }

        /// <summary>
        /// Prints only the job id, type, code and message, dropping the counts and docId. The tags
        /// LS, LE, LL and LD show which callback wrote a line.
        /// </summary>
        public void Log(string jobId, LogType logType, string errorCode, string errorMessage, int? errorCount = null, int? processed = null, string docId = null)
        {
            Log($"LS: {jobId} T:{logType} E:{errorCode} M:{errorMessage}");
        }

        public void LogError(string jobId, int errorCount, int processed, string docId, string errorCode, string errorMessage)
        {
            Log($"LE: {jobId } E:{errorCode} M:{errorMessage}");
        }

        public void LogLastRun(string jobId, int errorCount, int processed)
        {
            Log($"LL: {jobId} EC: {errorCount} #:{processed}");
        }

        public void LogRunDetails(string jobId, int errorCount, int processed, int elapsedTime, int elapsedCount)
        {
            Log($"LD: {jobId} EC: {errorCount} #:{processed}");
        }

        public void SaveJobSettings(string jobId, byte[] settings)
        {
            Log($"Save settings of job: {jobId}");
        }

        public void SetToFinished(string jobId)
        {
            Log($"Finished job: {jobId}");
        }

        public void SetToFinishedAnDelete(string jobId)
        {
            Log($"Deleted job: {jobId}");
        }
    }

    /// <summary>
    /// Counts deleted, skipped and failed documents and remembers the document currently being
    /// worked on.
    /// </summary>
    public class DeleteJobProgress
    {
        /// <summary>
        /// Get or Set Current document 
        /// </summary>
        [IgnoreDataMember]
        public EID Current;

        /// <summary>
        /// Serializers see the document id only through this string property, because Current is
        /// marked IgnoreDataMember. Setting null clears Current, and any other string is parsed by
        /// the EID constructor.
        /// </summary>
        public string CurrentDocument { get { return Current?.ToString(); } set { Current = value != null ? new EID(value) : null; } }

        public int Deleted;
        public int Skipped;
        public int Errors;
    }
}
