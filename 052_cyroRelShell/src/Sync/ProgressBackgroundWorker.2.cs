using System.Windows.Forms;

namespace cyroRel.Shell.Common.Sync
{
    // this delegate is used for the work to do on a background thread
    public delegate object ProgressBackgroundWorkerHandler(ProgressBackgroundWorker sender);

    // the different exit statuses from the background work
    public enum ProgressBackgroundWorkerStatus
    {
        /// <summary>
        /// InProgress is the state until the work ends with one of the three final statuses.
        /// </summary>
        Running,
        Cancelled,
        Failed,
        Succeeded
    }
}
