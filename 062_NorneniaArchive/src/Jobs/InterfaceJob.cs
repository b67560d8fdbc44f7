/*
 * Declares what a job exposes: Init gives it its description and the manager it reports to, and
 * Run executes it. IRemoteJob restates the properties as Get/Set methods and adds progress,
 * RunAsync and Shutdown.
 */
using System.Runtime.Remoting;

namespace Nornenia.Archive.Jobs
{
    public interface Job
    {
        /// <summary>
        /// The manager passed here is the job's only shown route for logging, saving settings and
        /// marking itself finished.
        /// </summary>
        void Init(JobDescription desc, IJobManagerForJob jobExecuter);
        JobDescription JobDesc { get;}

        bool Run();
        bool CanContinue { get; set; }
        int ErrorCount { get; set; }
    }
    public interface IJobProgress
    {
        string GetProgress();
    }
    public interface IRemoteJob : Job, IJobProgress
    {
        bool GetSupportProgress();
        void SetCanContinue(bool value);
        void SetErrorCount(int value);
        bool GetCanContinue();
        int GetErrorCount();
        JobDescription GetJobDesc();
        void Shutdown();
        void RunAsync();
    }


}
