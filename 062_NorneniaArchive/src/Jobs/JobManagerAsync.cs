/*
 * Defines the job manager's service contract in WCF's Begin/End asynchronous pattern. Each
 * operation is a Begin method marked with OperationContract(AsyncPattern = true), which takes the
 * arguments plus an AsyncCallback and state, and an End method that takes the IAsyncResult and
 * yields the result. The operations cover creating, updating, deleting and reading jobs, starting,
 * stopping and activating them, listing by product, reading and clearing logs, moving per-job
 * files in pieces, and reading progress.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Net.Http;

namespace Nornenia.Archive.Jobs
{
    /// <summary>
    /// Name and Namespace set the contract's identity as clients see it, so changing either breaks
    /// clients built against the current values.
    /// </summary>
    [ServiceContract(Namespace = "http://www.lormezo.com/webservices/NORNENIA-STORAGE/Nornenia.Archive.Jobs", Name = "IJobManager")]
    
    public interface IJobManagerAsync
    {
        #region Job related
        
        /// <summary>
        /// The End method has no attribute of its own; WCF pairs it with Begin by the shared name
        /// after the prefix, and its return type is the operation's result type.
        /// </summary>
        [OperationContract( AsyncPattern = true )]
        IAsyncResult BeginStartJob(string jobId, AsyncCallback callback, object asyncState);
        void EndStartJob(IAsyncResult result);

        [OperationContract( AsyncPattern = true )]
        IAsyncResult BeginStopJob(string jobId, AsyncCallback callback, object asyncState);
        bool EndStopJob(IAsyncResult result);

        [OperationContract( AsyncPattern = true )]
        IAsyncResult BeginCreateJob(JobDescription job, AsyncCallback callback, object asyncState);
        string EndCreateJob(IAsyncResult result);

        [OperationContract( AsyncPattern = true )]
        IAsyncResult BeginUpdateJob(JobDescription job, AsyncCallback callback, object asyncState);
        void EndUpdateJob(IAsyncResult result);

        [OperationContract( AsyncPattern = true )]
        IAsyncResult BeginDeleteJob(string jobId, AsyncCallback callback, object asyncState);
        bool EndDeleteJob(IAsyncResult result);

        [OperationContract( AsyncPattern = true )]
        IAsyncResult BeginGetJob(string jobId, AsyncCallback callback, object asyncState);
        JobDescription EndGetJob(IAsyncResult result);

        /// <summary>
        /// The active flag switches the job on or off rather than running it at once.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginSetJobStatus(string jobId, bool active, AsyncCallback callback, object asyncState );
        void EndSetJobStatus(IAsyncResult result);

        /// <summary>
        /// Both list operations filter by Product, where Any is the value meaning no specific
        /// product.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginListAllJobs(Product norneniaProduct, AsyncCallback callback, object asyncState);
        List<JobDescription> EndListAllJobs(IAsyncResult result);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginListRunningJobs(Product norneniaProduct, AsyncCallback callback, object asyncState);
        List<JobDescription> EndListRunningJobs(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginGetLog(string jobId, AsyncCallback callback, object asyncState);
        List<LogEntry> EndGetLog(IAsyncResult result);

        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginClearLog(string jobId, AsyncCallback callback, object asyncState);
        void EndClearLog(IAsyncResult result);

        /// <summary>
        /// Data comes with an offset, so one file can be sent over several calls, each placing its
        /// bytes at its own position.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginJobFileAdd(string jobId, string name, byte[] data, long offset, AsyncCallback callback, object asyncState);
        void EndJobFileAdd(IAsyncResult result);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginJobFileVerify(string jobId, string name, string checksum, AsyncCallback callback, object asyncState);
        bool EndJobFileVerify(IAsyncResult result);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginJobFileDelete(string jobId, string name, AsyncCallback callback, object asyncState);
        void EndJobFileDelete(IAsyncResult result);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginJobFileGet(string jobId, string name, long offset, int length, AsyncCallback callback, object asyncState);
        byte[] EndJobFileGet(IAsyncResult result);
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginJobFileList(string jobId, AsyncCallback callback, object asyncState);
        JobFile[] EndJobFileList(IAsyncResult result);

        [OperationContract( AsyncPattern = true )]
        IAsyncResult BeginStartJobImmediately(string jobId, AsyncCallback callback, object asyncState);
        void EndStartJobImmediately(IAsyncResult result);

        /// <summary>
        /// Returns the same kind of string a job produces through IJobProgress.GetProgress.
        /// </summary>
        [OperationContract(AsyncPattern = true)]
        IAsyncResult BeginJobsGetProgress(string jobId, AsyncCallback callback, object asyncState);
        string EndJobsGetProgress(IAsyncResult result);

        #endregion


    }
}
