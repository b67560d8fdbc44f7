/*
 * Declares a flags enum of weekdays and a WCF service contract for managing archive jobs. The
 * contract covers the job lifecycle (create, update, delete, start, stop, activate), listing jobs
 * by product, reading and filtering job logs, and moving files attached to a job in blocks
 * addressed by byte offset. Every operation declares JobFault as its fault contract.
 */
namespace Nornenia.Archive.Jobs
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    
    
    /// <summary>
    /// Each day is its own bit, so days combine with bitwise OR and are tested with a bitwise AND;
    /// for example, Monday | Friday is 17.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1020:AvoidNamespacesWithFewTypes")]
    [Flags]
    public enum Days : int
    {
        
        Monday = 1,
        
        Tuesday = 2,
        
        Wednesday = 4,
        
        Thursday = 8,
        
        Friday = 16,
        
        Saturday = 32,
        
        Sunday = 64,

        /// <summary>
        /// Sums every day bit: 1+2+4+8+16+32+64 = 127.
        /// </summary>
        AllDays = Monday | Tuesday | Wednesday | Thursday | Friday | Saturday | Sunday,

        /// <summary>
        /// Monday through Friday: 1+2+4+8+16 = 31.
        /// </summary>
        Weekdays = Monday | Tuesday | Wednesday | Thursday | Friday ,

        /// <summary>
        /// Saturday plus Sunday: 32+64 = 96, which makes it the complement of Weekdays within
        /// AllDays.
        /// </summary>
        Weekend = Saturday | Sunday,
    }

    /// <summary>
    /// Job manager service.  
    /// </summary>
    [ServiceContractAttribute(Namespace="http://www.vendor.example/webservices/NORNENIA-STORAGE/Nornenia.Archive.Jobs")]
    public interface IJobManager
    {
        /// <summary>
        /// Declaring JobFault lets the service throw FaultException&lt;JobFault&gt; and have
        /// clients receive it as a typed fault rather than a generic communication error.
        /// </summary>
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        void StartJob(string jobId);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        bool StopJob(string jobId);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        string CreateJob(JobDescription job);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        void UpdateJob(JobDescription job);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        bool DeleteJob(string jobId);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        JobDescription GetJob(string jobId);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        void SetJobStatus(string jobId, bool active);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        System.Collections.Generic.List<JobDescription> ListAllJobs(Product norneniaProduct);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        System.Collections.Generic.List<JobDescription> ListRunningJobs(Product norneniaProduct);
        
        /// <summary>
        /// Each entry pairs a LogType with an integer. The contract alone does not define what the
        /// integer means.
        /// </summary>
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        System.Collections.Generic.List<System.ValueTuple<LogType, int>> GetLogTypes(string jobId);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        System.Collections.Generic.List<LogEntry> GetLog(string jobId);
        
        /// <summary>
        /// Takes the same search parameters as GetLogCountFiltered, plus paging, so a client can
        /// fetch the matching total and one page of entries with consistent filters.
        /// </summary>
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        System.Collections.Generic.List<LogEntry> GetLogFiltered(string jobId, System.Collections.Generic.List<SearchParam> searchParams, SearchPaging searchPaging);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        int GetLogCountFiltered(string jobId, System.Collections.Generic.List<SearchParam> searchParams);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        void ClearLog(string jobId);
        
        /// <summary>
        /// Each call carries one block of bytes together with its byte offset, so a file can be
        /// sent over several calls. JobFileVerify can then compare a checksum for the named file.
        /// </summary>
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        void JobFileAdd(string jobId, string name, byte[] data, long offset);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        bool JobFileVerify(string jobId, string name, string checksum);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        void JobFileDelete(string jobId, string name);
        
        /// <summary>
        /// Returns up to length bytes starting at offset, mirroring the block-wise upload in
        /// JobFileAdd.
        /// </summary>
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        byte[] JobFileGet(string jobId, string name, long offset, int length);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        JobFile[] JobFileList(string jobId);
        
        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        void StartJobImmediately(string jobId);

        [OperationContractAttribute]
        [FaultContractAttribute(typeof(JobFault))]
        string JobsGetProgress(string jobId);
    }
}
