using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Linq.Expressions;
using System.Reflection;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using log4net;
using Nornenia.Archive.API;
using PipeMethodCalls;
using cyroRel.Archive.API.Utils;

namespace Nornenia.Archive.Jobs
{
    /// <summary>
    /// Represents a host for running jobs in a separate process.
    /// </summary>
    public class JobHost : IRemoteJob
    {
        /// <summary>
        /// Main job instance.
        /// </summary>
        private Job job;

        /// <summary>
        /// Optional implementation of progress information.
        /// </summary>
        private IJobProgress jobProgress;

        /// <summary>
        /// Communication with remote instance of JobManager.
        /// </summary>
        private PipeClientWithCallback<IRemoteJobManagerForJob, IRemoteJob> jobManager;

        /// <summary>
        /// Jobs user.
        /// </summary>
        private PAUser _jobsUser;

        /// <summary>
        /// Base directory. Used to resolve third-party assemblies.
        /// </summary>
        private string BaseDirectory = string.Empty;

        /// <summary>
        /// Logger.
        /// </summary>
        private ILog log = LogManager.GetLogger("JobHost");

        /// <summary>
        /// Maintains flag indicating name of host is shuting down.
        /// </summary>
        private bool shutdown;

        /// <summary>
        /// Initializes a new instance of the <see cref="JobHost"/> class.
        /// </summary>
        /// <param name="pipeId">The pipe identifier.</param>
        public JobHost(string pipeId)
        {
            this.PipeId = pipeId;
        }

        /// <summary>
        /// Process main working directory.
        /// </summary>
        private static readonly string StartupDirectory = Environment.CurrentDirectory;

        /// <summary>
        /// Gets pipe id
        /// </summary>
        protected string PipeId { get; private set; }

        /// <summary>
        /// Gets description of the job.
        /// </summary>
        public JobDescription JobDesc { get { return this.job?.JobDesc ?? new JobDescription(); } }

        /// <summary>
        /// Gets or sets flag indicating that job can continue.
        /// </summary>
        public bool CanContinue { get { return job?.CanContinue == true; } set { if (this.job != null) { this.job.CanContinue = value; } } }

        /// <summary>
        /// Gets the number of errors in the last run.
        /// </summary>
        public int ErrorCount { get { return job?.ErrorCount ?? 0; } set { if (this.job != null) { this.job.ErrorCount = value; } } }

        /// <summary>
        /// Gets context of the user.
        /// </summary>
        public PAUser JobUser
        {
            get
            {
                if (_jobsUser == null)
                {
                    var cfg = JobDesc.AppConfig;
                    // Without AppConfig a fixed fallback user is returned, and it is not cached.
                    // Each call creates a new instance.
                    if (string.IsNullOrEmpty(cfg)) return new PAUser(1, "Jobs", 0);
                    NorneniaArchiveAccess access = NorneniaArchiveAccessInt.ConnectConfiguration(cfg);
                    this._jobsUser = access.FindUserByName("Jobs");
                    // The lookup result is cached only when a "Jobs" user is found. Otherwise
                    // every access connects and throws again.
                    if (this._jobsUser == null) throw new KeyNotFoundException("User Jobs not exists. NORNENIA Service do not initialized yet.");
                }
                return _jobsUser;
            }
        }

        /// <summary>
        /// Gets the progress information.
        /// </summary>
        public string GetProgress()
        {
            return jobProgress?.GetProgress();
        }

        #region Resolve of external libraries

        /// <summary>
        /// Resolve handler of external assemblies. Used to find references for job instances.
        /// </summary>
        private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var assemblyName = new AssemblyName(args.Name);
            Assembly resolved = null;
            // Search order is AppBase .DLL, then AppBase .EXE, then startup directory .DLL, then
            // startup directory .EXE. The first file that exists wins, and null lets normal
            // resolution fail.
            if ((resolved = ResolveAss(BaseDirectory, ".DLL", ref assemblyName)) == null)
                if ((resolved = ResolveAss(BaseDirectory, ".EXE", ref assemblyName)) == null)
                    if ((resolved = ResolveAss(StartupDirectory, ".DLL", ref assemblyName)) == null)
                        resolved = ResolveAss(StartupDirectory, ".EXE", ref assemblyName);

            return resolved;
        }

        /// <summary>
        /// Loads referenced assembly.
        /// </summary>
        private static Assembly ResolveAss(string baseDir, string extension, ref AssemblyName assemblyName)
        {
            // The file name comes from LegacyAssemblyResolver's mapped name, not from the
            // requested name, so requests under older names still find a file.
            var assName = cyroRel.Archive.API.Utils.LegacyAssemblyResolver.GetNewAssemblyName(assemblyName.Name);
            var pathToDll = Path.Combine(baseDir, assName + extension);
            // LoadFrom loads by path. The request's version and public key are not checked here.
            return File.Exists(pathToDll) ? Assembly.LoadFrom(pathToDll) : null;
        }
        #endregion

        #region Job

        /// <summary>
        /// Inits job
        /// </summary>
        /// <param name="desc"></param>
        /// <param name="jobExecuter">Communication interface to JobExecuter</param>
        public void Init(JobDescription desc, IJobManagerForJob jobExecuter)
        {
            if (desc == null) throw new ArgumentNullException(nameof(desc));
            // BaseDirectory is set before the job instance is created, so the assembly resolver
            // can search AppBase while the job type loads.
            this.BaseDirectory = desc.AppBase;
            this.job = JobManager.CreateJobInstance(desc);
            this.job.Init(desc, this);
            // A job that does not implement IJobProgress leaves this null. GetSupportProgress then
            // reports false and GetProgress returns null.
            this.jobProgress = this.job as IJobProgress;
        }

        /// <summary>
        /// Loads the job settings.
        /// </summary>
        /// <param name="jobId">The job id.</param>
        /// <returns>System.Byte[].</returns>
        public byte[] LoadJobSettings(string jobId)
        {
            // Blocks the calling thread until the job manager returns the settings. Remote
            // failures come out wrapped in an AggregateException.
            return jobManager.Invoker.InvokeAsync(c => c.LoadJobSettings(jobId)).Result;
        }

        /// <summary>
        /// Vloží do databáze událost se zprávou. Nebo ji zapíše do logu
        /// </summary>
        /// <param name="jobId"></param>
        /// <param name="logType"></param>
        /// <param name="errorCode"></param>
        /// <param name="errorMessage"></param>
        /// <param name="errorCount"></param>
        /// <param name="processed"></param>
        /// <param name="docId"></param>
        public void Log(string jobId, LogType logType, string errorCode, string errorMessage, int? errorCount = null,
            int? processed = null, string docId = null)
        {
            // The result is not awaited, so logging never blocks the job. Failures of this call
            // are not observed here.
            var ret = jobManager.Invoker.InvokeAsync(c => c.Log(jobId, logType, errorCode, errorMessage, errorCount,
                processed, docId));
        }

        /// <summary>
        /// Records the error.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// <param name="errorCount">The error count.</param>
        /// <param name="processed">The processed.</param>
        /// <param name="docId">The document identifier.</param>
        /// <param name="errorCode">The error code.</param>
        /// <param name="errorMessage">The error message.</param>
        public void LogError(string jobId, int errorCount, int processed, string docId, string errorCode, string errorMessage)
        {
            jobManager.Invoker.InvokeAsync(c => c.LogError(jobId, errorCount, processed, docId, errorCode, errorMessage));
        }

        /// <summary>
        /// Records the last run.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// <param name="errorCount">The error count.</param>
        /// <param name="processed">The processed.</param>
        public void LogLastRun(string jobId, int errorCount, int processed)
        {
            jobManager.Invoker.InvokeAsync(c => c.LogLastRun(jobId, errorCount, processed));
        }

        /// <summary>
        /// Records the run details.
        /// </summary>
        /// <param name="jobId">The job identifier.</param>
        /// <param name="errorCount">The error count.</param>
        /// <param name="processed">The processed.</param>
        /// <param name="elapsedTime">The elapsed time.</param>
        /// <param name="elapsedCount">The elapsed count.</param>
        public void LogRunDetails(string jobId, int errorCount, int processed, int elapsedTime, int elapsedCount)
        {
            jobManager.Invoker.InvokeAsync(c => c.LogRunDetails(jobId, errorCount, processed, elapsedTime, elapsedCount));
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public void RunAsync()
        {
            var jobTask = Task.Factory.StartNew(
                () =>
                {
                    try
                    {
                        bool done = Run();
                        // Runs on a LongRunning task so a long job does not hold a thread-pool
                        // thread. The manager is told the outcome when the job finishes.
                        jobManager.Invoker.InvokeAsync(c => c.RunEnd(done, null));
                    }
                    catch (Exception ex)
                    {
                        var detailEx = ex as DetailException;
                        // Exceptions that are not DetailException are wrapped, so the fault always
                        // carries an error code, "UnknownError", together with the original
                        // message.
                        if (detailEx == null) detailEx = new DetailException("UnknownError", ex.Message);
                        // Note the mapping: the fault's ErrorMessage carries the error code and
                        // ErrorDetails carries the message text.
                        jobManager.Invoker.InvokeAsync(c => c.RunEnd(false,
                            new JobFault
                            {
                                ErrorCode = JobFaultStatus.UnknownError,
                                ErrorMessage = detailEx.ErrorCode,
                                ErrorDetails = detailEx.Message
                            }));
                    }
                }
                , TaskCreationOptions.LongRunning);
        }

        /// <summary>
        /// Runs this instance.
        /// </summary>
        public bool Run()
        {
            if (job == null) throw new InvalidOperationException("Job is not instantiated.");
            log.Debug("Job Id=" + job.JobDesc.JobId + ", Name=" + job.JobDesc.JobName);
            var desc = job.JobDesc;
            var oldStatus = desc.Status;
            try
            {
                desc.Status = JobStatus.Working;
                // StartedAt is used below to work out elapsed seconds, so it must be set before
                // job.Run.
                desc.StartedAt = DateTime.Now;
                bool done = job.Run();

                // Restores the status here, as well as in finally, so that the bookkeeping that
                // follows does not see Working.
                desc.Status = oldStatus;

                // measure length of running
                int elapsed = (int)Math.Round((DateTime.Now - desc.StartedAt).TotalSeconds);
                // Runs that round to 0 seconds leave the average and count unchanged, so very
                // short runs never pull the average down.
                if (elapsed > 0)
                {
                    // A count of zero or less means there is no usable history, so this run
                    // becomes the average on its own.
                    if (desc.ElapsedCount <= 0)
                    {
                        // pokud je to první běh, tak průměr je hodnota běhu
                        desc.ElapsedTime = TimeSpan.FromSeconds(elapsed);
                        desc.ElapsedCount = 1;
                    }
                    else
                    {
                        // Rebuilds the running total from the stored average. Example:
                        // ElapsedCount 3 with an average of 10 s plus a 13 s run gives 43 s, and
                        // 43 / 4 = 10.75 is rounded up to 11 s.
                        double totalElapsedSeconds = (desc.ElapsedCount * desc.ElapsedTime.TotalSeconds) + elapsed;

                        // počítáme průměr běhu
                        int newElapsedCount = desc.ElapsedCount + 1;
                        // Math.Ceiling rounds up, so any fractional second raises the stored
                        // average by one whole second.
                        int newElapsedSeconds = (int)Math.Ceiling(totalElapsedSeconds / newElapsedCount);

                        desc.ElapsedTime = TimeSpan.FromSeconds(newElapsedSeconds);
                        desc.ElapsedCount = newElapsedCount;
                    }
                }
                // LastRun is set only after a successful run, never when job.Run throws.
                job.JobDesc.LastRun = DateTime.Now;

                log.Debug(string.Format("Job '{0}' ({1}) finished in {2} seconds", job.JobDesc.JobId, job.JobDesc.JobName, elapsed));

                return done;
            }
            catch (Exception ex)
            {
                // write eventual job exception to the log messages

                log.Error("Job Id=" + job.JobDesc.JobId + ", Name=" + job.JobDesc.JobName + ": unexpected exception thrown: " + ex.Message, ex);
                throw;
            }
            finally
            {
                // Restores the status saved before the run on every exit path, including
                // exceptions. A status that was already Working is turned into Scheduled, so the
                // job is never left marked as running.
                desc.Status = oldStatus == JobStatus.Working ? JobStatus.Scheduled : oldStatus;
            }
        }

        /// <summary>
        /// Saves the job settings.
        /// </summary>
        /// <param name="jobId">The job id.</param>
        /// <param name="settings">The settings.</param>
        public void SaveJobSettings(string jobId, byte[] settings)
        {
            jobManager.Invoker.InvokeAsync(c => c.SaveJobSettings(jobId, settings));
        }

        /// <summary>
        /// Sets the job to finished to in the database.
        /// </summary>
        /// <param name="jobId">The job id.</param>
        public void SetToFinished(string jobId)
        {
            jobManager.Invoker.InvokeAsync(c => c.SetToFinished(jobId));
        }

        /// <summary>
        /// Sets the job to finished to in the database and deletes job from db.
        /// </summary>
        /// <param name="jobId">The job id.</param>
        public void SetToFinishedAnDelete(string jobId)
        {
            jobManager.Invoker.InvokeAsync(c => c.SetToFinishedAnDelete(jobId));
        }
        #endregion

        #region IRemoteJobManagerForJob
        /// <summary>
        /// Gets flag indicating that job can continue.
        /// </summary>
        /// <returns></returns>
        public bool GetCanContinue()
        {
            // Unlike the CanContinue property, these interface members assume Init has run. They
            // fail when job is null.
            return job.CanContinue;
        }

        /// <summary>
        /// Gets the number of errors in the last run.
        /// </summary>
        /// <returns></returns>
        public int GetErrorCount()
        {
            return job.ErrorCount;
        }

        /// <summary>
        /// Gets a value indicating whether get supports progress.
        /// </summary>
        /// <returns><c>true</c> if [get supports progress]; otherwise, <c>false</c>.</returns>
        public bool GetSupportProgress()
        {
            return jobProgress != null;
        }

        /// <summary>
        /// Gets description of the job.
        /// </summary>
        /// <returns></returns>
        public JobDescription GetJobDesc()
        {
            return job.JobDesc;
        }

        /// <summary>
        /// Shutdowns this job host instance.
        /// </summary>
        public void Shutdown()
        {
            log.Info("Shutdown received.");
            this.shutdown = true;
            Stop();
        }

        /// <summary>
        /// Sets flag indicating that job can continue.
        /// </summary>
        /// <param name="value"></param>
        public void SetCanContinue(bool value)
        {
            job.CanContinue = value;
        }

        /// <summary>
        /// Sets the number of errors in the last run.
        /// </summary>
        /// <param name="value"></param>
        public void SetErrorCount(int value)
        {
            job.ErrorCount = value;
        }

        #endregion
        #region IJobHost

        /// <summary>
        /// Starts this instance.
        /// </summary>
        public async Task StartHosting(CancellationToken cancellationToken = default(CancellationToken))
        {
            // The resolver must be in place before job assemblies load, so that references found
            // in AppBase or the startup directory can be resolved.
            AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
            this.jobManager = new PipeClientWithCallback<IRemoteJobManagerForJob, IRemoteJob>(
                new PipeMethodCallsNorneniaArchiveAccessSerializer(),
                PipeId, () => this, PipeOptions.Asynchronous,
                TokenImpersonationLevel.None, HandleInheritability.None);

            // The continuation is registered before connecting, so a pipe close at any later point
            // still reaches OnPipeClose and stops the job.
            Task closeRemote = jobManager.WaitForRemotePipeCloseAsync().ContinueWith(OnPipeClose);
            await jobManager.ConnectAsync(cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Debugs the log.
        /// </summary>
        /// <param name="message">The message.</param>
        public virtual void DebugLog(string message)
        {
            log.Debug(message);
        }

        /// <summary>
        /// Closes connection with remote instance of JobHostExecuter
        /// </summary>
        public virtual void Stop()
        {
            // Abandon call
#pragma warning disable 4014
            this.StopHosting();
#pragma warning restore 4014
        }

        /// <summary>
        /// Close host and all jobs.
        /// </summary>
        public async Task StopHosting(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (this.jobManager != null)
            {
                // A normal Stop waits until the job manager closes its end of the pipe. During
                // shutdown the wait is skipped so disposal happens at once.
                if (!this.shutdown)
                {
                    await jobManager.WaitForRemotePipeCloseAsync(cancellationToken).ConfigureAwait(false);
                }

                if (job != null)
                {
                    // Signals the running job to stop before the pipe is disposed, so it stops
                    // forwarding calls over a closed connection.
                    job.CanContinue = false;
                }
                this.jobManager.Dispose();
            }
        }

        /// <summary>
        /// Blocks execution until remote jobManager is closed.
        /// </summary>
        /// <returns>Task object</returns>
        public async Task WaitForClose(CancellationToken cancellationToken = default(CancellationToken))
        {
            if (this.jobManager == null)
                throw new InvalidOperationException("Remote JobManager instance is null. Cannot wait.");

            await jobManager.WaitForRemotePipeCloseAsync(cancellationToken).ConfigureAwait(false);
        }
        #endregion

        #region Helpers

        /// <summary>
        /// Called when [pipe close].
        /// </summary>
        /// <param name="t">The t.</param>
        private void OnPipeClose(Task t)
        {
            if (job != null)
            {
                job.CanContinue = false;
            }

            // The flag is set by Shutdown. When Shutdown started the close, this branch is
            // skipped, so Shutdown is not entered again from here.
            if (!shutdown)
            {
                // Log pouze když se neprovádí shutdown hostu
                log.InfoFormat("Pipe closed. Job {0} ({1}) aborted.", job?.JobDesc.JobId, job?.JobDesc.JobName);
                JobDescription jobDesc = job?.JobDesc;
                if (jobDesc != null)
                {
                    // wait for finesh of running job
                    for (int i = 0; i < 60; i++)
                    {
                        if (jobDesc.Status != JobStatus.Working)
                            break;

                        Thread.Sleep(100);
                    }
                }
                // With shutdown still false, this sets the flag and starts Stop. StopHosting then
                // skips the wait for pipe close, because the pipe is already closed.
                Shutdown();
            }
        }

        /// <summary>
        /// Gets the jod manager.
        /// </summary>
        /// <returns></returns>
        private IRemoteJob GetJodManager()
        {
            return this;
        }
        #endregion
    }
}
