/*
 * Manages archive jobs: it stores job definitions, schedules and log entries in three database
 * tables, and for each active job starts a separate worker process driven by a background schedule
 * loop. StartJobs or StartJobInternal reads job rows, then JobInfo.Init launches the worker
 * executable, waits for it to connect on a named pipe, and starts a thread that runs the job
 * whenever a schedule window and its recur interval allow. While it runs, the worker calls back
 * through RemoteJob into the logging, counter and settings methods here, which write to the job
 * and log tables. The jobs list, guarded by jobsLock, the ShutDown flag and AttentionPleaseEvent
 * are shared by client calls and every schedule thread. The table metadata fields must be built by
 * InitDatabase before the update helpers use them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Text;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Data;
using System.Reflection;
using System.Runtime.Remoting;

using log4net;
using Nornenia.Archive.API;
using Nornenia.DB;
using static Nornenia.DB.DBAccess;
using PipeMethodCalls;


namespace Nornenia.Archive.Jobs {
  /// <summary>
  /// WCF creates a single service object for all calls, so every client request and every schedule
  /// thread shares the same jobs list and table metadata; this is why list access goes through
  /// jobsLock.
  /// </summary>
  [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single)]
  public class JobManager : MarshalByRefObject, IJobManager, IJobManagerForJob {
    /// <summary>
    /// Passed to ConnectConfiguration, and used as the default AppConfig for any job whose row has
    /// none when its worker is started.
    /// </summary>
    private readonly string configFile;
    private static readonly ILog log = LogManager.GetLogger("ArchiveJobManager");
    /// <summary>
    /// Static and shared by every JobManager instance; each worker process started in
    /// CreateLocalOrRemoteJob is registered with it through AddProcessToJob.
    /// </summary>
    private static JobProcessManagment s_jobProcessManagment = new JobProcessManagment("Worker");

    private const string Tab_Job = "NORNENIA_ARCHIVE_JOB";
    private const string Tab_Job_Schedule = "NORNENIA_ARCHIVE_JOB_SCHEDULE";
    private const string Tab_Job_Log = "NORNENIA_ARCHIVE_JOB_LOG";
    /// <summary>
    /// Foreign key names that EnsureJobTables uses when it adds the schedule, tenant and user
    /// constraints to the job tables.
    /// </summary>
    private const string Tab_FK_Job_Schedule = "FK_NORNENIA_ARCHIVE_JOB_SCHD_JB";
    private const string Tab_FK_Job_Tenant = "FK_NORNENIA_ARCHIVE_JOB_TENANT";
    private const string Tab_FK_Job_User = "FK_NORNENIA_ARCHIVE_JOB_USER";

    /// <summary>
    /// Column metadata for the job table; each ColumnInfo field carries the column name, DbType,
    /// default text, length kind, length and scale. ReadJobs_internal reads the result of select *
    /// by position, using positions 0 to 13 and 15 to 20 and skipping 14, which in this field list
    /// is LOCKDATE.
    /// </summary>
    public class NORNENIA_ARCHIVE_JOB: NorneniaDBTableInfo {
      public ColumnInfo ID = new ColumnInfo("ID", System.Data.DbType.AnsiString, "", LenType.Chars, 50, 0, false);
      public ColumnInfo NAME = new ColumnInfo("NAME", DbType.String, "", LenType.Chars, 300, 0, true);
      public ColumnInfo PRODUCT = new ColumnInfo("PRODUCT", System.Data.DbType.AnsiString, "", LenType.Chars, 50, 0, false);
      public ColumnInfo JOB_TYPE = new ColumnInfo("JOB_TYPE", System.Data.DbType.AnsiString, "", LenType.Chars, 50, 0, false);
      public ColumnInfo JOB_CLASS = new ColumnInfo("JOB_CLASS", System.Data.DbType.AnsiString, "", LenType.Chars, 200, 0, true);
      public ColumnInfo JOB_APPBASE = new ColumnInfo("JOB_APPBASE", System.Data.DbType.AnsiString, "", LenType.Chars, 260, 0, true);
      public ColumnInfo JOB_APPCONFIG = new ColumnInfo("JOB_APPCONFIG", System.Data.DbType.AnsiString, "", LenType.Chars, 260, 0, true);
      public ColumnInfo JOB_DATA = new ColumnInfo("JOB_DATA", System.Data.DbType.Binary, "", LenType.Chars, int.MaxValue, 0, true);
      public ColumnInfo ERROR_MAX = new ColumnInfo("ERROR_MAX", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, false);
      public ColumnInfo ERROR_COUNT = new ColumnInfo("ERROR_COUNT", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, true);
      public ColumnInfo LAST_RUN = new ColumnInfo("LAST_RUN", System.Data.DbType.DateTime, "", LenType.Scale, 23, 3, true);
      public ColumnInfo FINISHED = new ColumnInfo("FINISHED", System.Data.DbType.Boolean, "0", LenType.Precision, 1, 0, true);
      public ColumnInfo ACTIVE = new ColumnInfo("ACTIVE", System.Data.DbType.Boolean, "0", LenType.Precision, 1, 0, true);
      public ColumnInfo PROCESSED = new ColumnInfo("PROCESSED", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, true);
      public ColumnInfo LOCKDATE = new ColumnInfo("LOCKDATE", System.Data.DbType.DateTime, "", LenType.Scale, 23, 3, true);
      public ColumnInfo TENANT_ID = new ColumnInfo("TENANT_ID", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, true);
      public ColumnInfo MODIFIED_BY = new ColumnInfo("MODIFIED_BY", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, false);
      public ColumnInfo MODIFIED_AT = new ColumnInfo("MODIFIED_AT", System.Data.DbType.DateTime, "", LenType.Scale, 23, 3, false);
      public ColumnInfo STARTED_AT = new ColumnInfo("STARTED_AT", System.Data.DbType.DateTime, "", LenType.Scale, 23, 3, true);
      public ColumnInfo ELAPSED_TIME = new ColumnInfo("ELAPSED_TIME", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, true);
      public ColumnInfo ELAPSED_COUNT = new ColumnInfo("ELAPSED_COUNT", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, true);

      /// <summary>
      /// Passes the open connection to the base class; InitDatabase uses this form to build the
      /// metadata that the read and update helpers rely on.
      /// </summary>
      public NORNENIA_ARCHIVE_JOB(string fullName, NorneniaDBConnection dbConn)
        : base(fullName, dbConn) { }

      /// <summary>
      /// Sets only the table name with no connection; EnsureJobTables uses this form to describe a
      /// table to the builder before the table may exist.
      /// </summary>
      public NORNENIA_ARCHIVE_JOB(string fullName) {
        TableName = fullName;
      }
    }

    /// <summary>
    /// Column metadata for the per-job log table. Log reads ERROR_TEXT.Len1 from here to cut long
    /// messages, and the LogEntry property names are mapped onto these columns by
    /// OverrideJobLogColumnName.
    /// </summary>
    public class NORNENIA_ARCHIVE_JOB_LOG: NorneniaDBTableInfo {
      public ColumnInfo ID = new ColumnInfo("ID", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, false);
      public ColumnInfo JOB_ID = new ColumnInfo("JOB_ID", System.Data.DbType.AnsiString, "", LenType.Chars, 50, 0, false);
      public ColumnInfo LOGDATE = new ColumnInfo("LOGDATE", System.Data.DbType.DateTime, "", LenType.Scale, 23, 3, false);
      public ColumnInfo ERROR_DOC = new ColumnInfo("ERROR_DOC", System.Data.DbType.AnsiString, "", LenType.Chars, 150, 0, true);
      public ColumnInfo ERROR_TYPE = new ColumnInfo("ERROR_TYPE", System.Data.DbType.AnsiString, "", LenType.Chars, 150, 0, false);
      public ColumnInfo ERROR_TEXT = new ColumnInfo("ERROR_TEXT", System.Data.DbType.String, "", LenType.Chars, int.MaxValue, 0, true);
      public ColumnInfo LOG_TYPE = new ColumnInfo("LOG_TYPE", System.Data.DbType.Int16, "0", LenType.Precision, 5, 0, false);

      public NORNENIA_ARCHIVE_JOB_LOG(string fullName, NorneniaDBConnection dbConn)
        : base(fullName, dbConn) { }

      public NORNENIA_ARCHIVE_JOB_LOG(string fullName) {
        TableName = fullName;
      }
    }

    /// <summary>
    /// Column metadata for the schedule table: DAY holds the Days enum as text, STARTTIME and
    /// STOPTIME hold Time strings, and RECURSECONDS is the minimum gap between runs, read as 300
    /// when the column is null.
    /// </summary>
    public class NORNENIA_ARCHIVE_JOB_SCHEDULE: NorneniaDBTableInfo {
      public ColumnInfo ID = new ColumnInfo("ID", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, false);
      public ColumnInfo JOB_ID = new ColumnInfo("JOB_ID", System.Data.DbType.AnsiString, "", LenType.Chars, 50, 0, false);
      public ColumnInfo DAY = new ColumnInfo("DAY", System.Data.DbType.AnsiString, "", LenType.Chars, 80, 0, false);
      public ColumnInfo STARTTIME = new ColumnInfo("STARTTIME", System.Data.DbType.AnsiString, "", LenType.Chars, 10, 0, false);
      public ColumnInfo STOPTIME = new ColumnInfo("STOPTIME", System.Data.DbType.AnsiString, "", LenType.Chars, 10, 0, true);
      public ColumnInfo RECURSECONDS = new ColumnInfo("RECURSECONDS", System.Data.DbType.Int32, "0", LenType.Precision, 10, 0, true);

      public NORNENIA_ARCHIVE_JOB_SCHEDULE(string fullName, NorneniaDBConnection dbConn)
        : base(fullName, dbConn) {
      }

      public NORNENIA_ARCHIVE_JOB_SCHEDULE(string fullName) {
        TableName = fullName;
      }
    }

    /// <summary>
    /// Callers throw the returned value, so each service failure is logged once here and reaches
    /// WCF clients as a typed FaultException of JobFault.
    /// </summary>
    public FaultException<JobFault> LogAndCreateFault(Exception ex, string message) {
      log.Error(string.Format("{0} Ex: {1}", message, ex));
      return JobFault.CreateFault(ex, message);
    }

    /// <summary>
    /// Creates only the wake-up event; configFile stays null, and no archive connection exists
    /// until ConnectNornenia is first called.
    /// </summary>
    public JobManager() {
      AttentionPleaseEvent = new ManualResetEvent(false);
    }

    public JobManager(string configFile) : this(configFile, true) {
      this.configFile = configFile;
      AttentionPleaseEvent = new ManualResetEvent(false);
      _paa = NorneniaArchiveAccessInt.ConnectConfiguration(configFile);
    }

    /// <param name="initDatabase">Whether to initialize database</param>
    public JobManager(string configFile, bool initDatabase) {
      // Stores the configuration path that ConnectNornenia and CreateLocalOrRemoteJob read later.
      this.configFile = configFile;
      AttentionPleaseEvent = new ManualResetEvent(false);
      // When initDatabase is false, _paa stays null and is created lazily by ConnectNornenia on
      // the first database access.
      if (initDatabase) {
        _paa = NorneniaArchiveAccessInt.ConnectConfiguration(configFile);
      }
    }

    /// <summary>
    /// Returning null gives this remoting object an unlimited lease, so it is not disconnected
    /// after the default idle lifetime.
    /// </summary>
    public override object InitializeLifetimeService() {
      return null;
    }

    /// <summary>
    /// Used by CreateChannelX whenever the caller passes a null or empty address.
    /// </summary>
    public static string DefaultChannelUrl {
      get {
        return "net.pipe://localhost/NorneniaArchive/Job";
      }
    }

    private static ChannelFactory<InterfaceType> CreateChannelX<InterfaceType>(string uri) {
      ChannelFactory<InterfaceType> rv = null;
      if (string.IsNullOrEmpty(uri))
        uri = DefaultChannelUrl;

      if (uri != null && uri.StartsWith("net.pipe://", StringComparison.InvariantCultureIgnoreCase))
        rv = new ChannelFactory<InterfaceType>(CreateNamedPipeBinding(), new EndpointAddress(uri));
      else if (uri != null && uri.StartsWith("http://", StringComparison.InvariantCultureIgnoreCase))
        rv = new ChannelFactory<InterfaceType>(CreateWSHttpBinding(), new EndpointAddress(uri));
      else
        rv = new ChannelFactory<InterfaceType>(CreateNamedPipeBinding(), new EndpointAddress(uri));

      return rv;
    }

    /// <summary>
    /// Client-side factory for the synchronous IJobManager contract, built with the same binding
    /// rules as CreateChannelX.
    /// </summary>
    public static ChannelFactory<IJobManager> CreateChannelFactory(string nameOrUri) {
      return CreateChannelX<IJobManager>(nameOrUri);
    }

    public static ChannelFactory<IJobManagerAsync> CreateChannelFactoryAsync(string nameOrUri) {
      return CreateChannelX<IJobManagerAsync>(nameOrUri);
    }

    /// <summary>
    /// Unsecured pipe binding with streamed responses and quotas raised to their maximum, so large
    /// job settings and file chunks fit in a single message; reads are capped at 1048576 bytes
    /// each, and send, open and close wait up to 15 minutes.
    /// </summary>
    public static NetNamedPipeBinding CreateNamedPipeBinding() {
      return new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) {
        MaxConnections = 1001, Namespace = "Archive", TransferMode = TransferMode.StreamedResponse, ReaderQuotas = { MaxStringContentLength = int.MaxValue, MaxBytesPerRead = 1048576, MaxArrayLength = int.MaxValue }, MaxReceivedMessageSize = 2147483647, SendTimeout = TimeSpan.FromMinutes(15.0), OpenTimeout = TimeSpan.FromMinutes(15.0), CloseTimeout = TimeSpan.FromMinutes(15.0),
        MaxBufferSize = int.MaxValue, MaxBufferPoolSize = 2147483647, TransactionFlow = false
      };
    }

    /// <summary>
    /// HTTP counterpart of the pipe binding with the same size quotas and the same 15 minute send
    /// timeout.
    /// </summary>
    public static WSHttpBinding CreateWSHttpBinding() {
      var rv = new WSHttpBinding(SecurityMode.None);
      // The encoding exposed by the binding can be a shared read-only instance, and setting
      // EncoderFallback on such an instance throws, so a writable clone is assigned first.
      rv.TextEncoding = (Encoding)rv.TextEncoding.Clone();
      // An empty replacement fallback drops characters the text encoding cannot represent instead
      // of failing the whole message.
      rv.TextEncoding.EncoderFallback = new EncoderReplacementFallback("");
      rv.Namespace = "Archive";
      rv.MessageEncoding = WSMessageEncoding.Text;
      rv.ReaderQuotas.MaxStringContentLength = int.MaxValue;
      rv.ReaderQuotas.MaxBytesPerRead = 1048576;
      rv.ReaderQuotas.MaxArrayLength = int.MaxValue;
      rv.MaxReceivedMessageSize = 2147483647L;
      rv.SendTimeout = TimeSpan.FromMinutes(15);
      return rv;
    }

    /// <summary>
    /// Set by StopJobs and cleared by StartJobs and CreateJobsStopped; schedule loops leave when it
    /// is true, and StartJobInternal refuses new starts.
    /// </summary>
    private bool ShutDown { get; set; }

    /// <summary>
    /// One JobInfo for each started job; adding, removing and searching are done under jobsLock.
    /// </summary>
    private List<JobInfo> jobs = new List<JobInfo>();
    private object jobsLock = new object();

    /// <summary>
    /// These stay null until InitDatabase builds them; the update helpers read TableName and column
    /// names from them.
    /// </summary>
    NORNENIA_ARCHIVE_JOB tabJob = null;
    NORNENIA_ARCHIVE_JOB_LOG tabJobLog = null;
    NORNENIA_ARCHIVE_JOB_SCHEDULE tabJobSchedule = null;

    /// <summary>
    /// Manual-reset event used to wake waiting schedule loops and retry sleeps. StopJobs sets it
    /// and leaves it set, so every later wait returns at once; StartJobInternal and StopJob call
    /// Set then Reset to wake the loops that are waiting right now.
    /// </summary>
    private ManualResetEvent AttentionPleaseEvent { get; set; }

    #region InitDatabase
    /// <summary>
    /// Builds the three table metadata objects once, using tabJobSchedule as the marker;
    /// EnsureJobTables passes force to rebuild them after it changes the schema. The connection is
    /// open only while the constructors run.
    /// </summary>
    private void InitDatabase(bool force = false) {
      if (tabJobSchedule is null || force) {
        var paa = ConnectNornenia();
        using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
          var paaScheme = paa.DefaultArchiveDBScheme;
          tabJob = new NORNENIA_ARCHIVE_JOB(paaScheme + ".NORNENIA_ARCHIVE_JOB", dbConn);
          tabJobLog = new NORNENIA_ARCHIVE_JOB_LOG(paaScheme + ".NORNENIA_ARCHIVE_JOB_LOG", dbConn);
          tabJobSchedule = new NORNENIA_ARCHIVE_JOB_SCHEDULE(paaScheme + ".NORNENIA_ARCHIVE_JOB_SCHEDULE", dbConn);
        }
      }
    }
    #endregion

    #region ReadJob
    /// <summary>
    /// Reads all job rows. If a table is missing, it creates the tables and returns an empty list,
    /// because a new table has no jobs. If a column is missing, the tables are upgraded and the
    /// read is tried once more. Any other database error is rethrown.
    /// </summary>
    private List<JobDescription> ReadJobs() {
      try {
        return ReadJobs_internal(null);
      } catch (NorneniaDBException ex) {
        if (ex.IsObjectNotFoundException() || ex.IsColumnNotFoundException()) {
          var paa = ConnectNornenia();
          EnsureJobTables(paa);
          //Table not found because tables not initialized
          if (ex.IsObjectNotFoundException())
            return new List<JobDescription>();
          else 
            return ReadJobs_internal(null);
        } else
          throw;
      }
    }

    /// <summary>
    /// Returns one JobDescription per job row with its schedules attached. A null jobQuery reads
    /// every row; otherwise it is a column and value pair such as ID and a job id, or PRODUCT and a
    /// product name, which CreateSelect turns into a filter.
    /// </summary>
    private List<JobDescription> ReadJobs_internal(object[] jobQuery) {
      var rv = new List<JobDescription>();

      var paa = ConnectNornenia();
      if (tabJob is null)
        InitDatabase();

      // Two connections are opened because the schedule query runs once per job while the job
      // reader is still open on the first connection.
      using (var dbConn = paa.GetDbConnection(paa.DefaultArchive))
      using (var dbConnSchedule = paa.GetDbConnection(paa.DefaultArchive))
      using (var cmdSelectJob = dbConn.CreateSelect(null, -1, "*", tabJob.TableName, jobQuery))
      using (var cmdSelectSchedule = dbConnSchedule.CreateCommand(null)) {
        // The schedule command is built once with a JOB_ID parameter and reused for every job by
        // changing only that parameter's value.
        cmdSelectSchedule.CommandText = string.Format("select DAY, STARTTIME, STOPTIME, RECURSECONDS from {0} where JOB_ID = {1}", tabJobSchedule.TableName, cmdSelectSchedule.AddParameterIn("JOB_ID", DbType.AnsiString, "", 50));

        // Used as LAST_RUN when the column is null, so callers always get a concrete date.
        var defLastRun = new DateTime(2000, 1, 1, 0, 0, 0);
        using (IDataReader jobReader = cmdSelectJob.ExecuteReader()) {
          while (jobReader.Read()) {
            var job = new JobDescription();
            job.JobId = jobReader.GetString(0);
            job.JobName = DBAccess.GetValue<string>(jobReader, 1, null);
            job.Product = DBAccess.GetStringEnum<Product>(jobReader, 2, Product.NorneniaForNotes);
            job.JobType = DBAccess.GetStringEnum<JobType>(jobReader, 3, JobType.Generic);
            job.JobClass = DBAccess.GetValue<string>(jobReader, 4, null);
            job.AppBase = DBAccess.GetValue<string>(jobReader, 5, null);
            job.AppConfig = DBAccess.GetValue<string>(jobReader, 6, null);
            job.Settings = DBAccess.ConvertValue<byte[]>(jobReader, 7, null);
            job.MaxErrors = DBAccess.ConvertValue<int>(jobReader, 8, 1000);
            job.CurErrors = DBAccess.ConvertValue<int>(jobReader, 9, 0);
            job.LastRun = DBAccess.ConvertValue<DateTime>(jobReader, 10, defLastRun);
            // FINISHED and ACTIVE are stored as numbers; only the value 1 counts as true, and null
            // reads as 0.
            job.Finished = DBAccess.ConvertValue<int>(jobReader, 11, 0) == 1;
            job.Active = DBAccess.ConvertValue<int>(jobReader, 12, 0) == 1;
            job.Processed = DBAccess.ConvertValue<int>(jobReader, 13, 0);
            // Position 14 is skipped here, so LOCKDATE never reaches the description.
            job.Tenant = DBAccess.ConvertValue<int>(jobReader, 15, 0);
            job.ModifiedBy = DBAccess.ConvertValue<int>(jobReader, 16, 1);
            job.ModifiedAt = DBAccess.ConvertValue<DateTime>(jobReader, 17, DateTime.MinValue);
            job.StartedAt = DBAccess.ConvertValue<DateTime>(jobReader, 18, DateTime.MinValue);
            // ELAPSED_TIME is stored as whole seconds; for example, a stored 90 becomes a TimeSpan
            // of 1 minute 30 seconds.
            job.ElapsedTime = TimeSpan.FromSeconds(DBAccess.ConvertValue<int>(jobReader, 19, 0));
            job.ElapsedCount = DBAccess.ConvertValue<int>(jobReader, 20, 0);

            // Status is decided below in this order: a set STARTED_AT means Working, otherwise an
            // inactive job is Off, otherwise a job with schedule rows is Scheduled; an active job
            // with no schedule rows stays Unknown. LogJobStartedAt sets STARTED_AT and
            // LogRunDetails clears it.
            job.Status = JobStatus.Unknown;
            // Values that are not defined members of the enum are replaced; for the product the
            // fallback is NorneniaStorage, which differs from the NorneniaForNotes default used
            // when the column is empty.
            if (!Enum.IsDefined(typeof(JobType), job.JobType))
              job.JobType = JobType.Generic;
            if (!Enum.IsDefined(typeof(Product), job.Product))
              job.Product = Product.NorneniaStorage;

            //Read Schedule for job
            cmdSelectSchedule.SetParamValue(0, job.JobId);
            // A fresh schedule list is built for each job; the defaults per column are all days,
            // the minimum time, the maximum time and 300 seconds.
            using (var readerSchedule = cmdSelectSchedule.ExecuteReader()) {
              job.Schedules = new List<DailySchedule>();
              while (readerSchedule.Read()) {
                var schedule = new DailySchedule();
                schedule.ScheduleDays = DBAccess.GetStringEnum<Days>(readerSchedule, 0, Days.AllDays);
                schedule.StartTime = new Time(DBAccess.ConvertValue<string>(readerSchedule, 1, Time.MinTime.ToString()));
                schedule.StopTime = new Time(DBAccess.ConvertValue<string>(readerSchedule, 2, Time.MaxTime.ToString()));
                schedule.RecurSeconds = DBAccess.ConvertValue<int>(readerSchedule, 3, 5 * 60);
                job.Schedules.Add(schedule);
              }
            }

            //Calculate status
            if (job.StartedAt != DateTime.MinValue)
              job.Status = JobStatus.Working;
            else if (!job.Active)
              job.Status = JobStatus.Off;
            else if (job.Schedules.Count > 0)
              job.Status = JobStatus.Scheduled;

            //This is needed, otherwise HasSchedule() always returns false after executable restart
            if (job.Schedules.Count == 0)
              job.Schedules.Add(DailySchedule.Always);

            // The Always schedule added just above is not counted in Status, because Status was
            // set before it was added.
            rv.Add(job);
          }
        }
      }
      return rv;
    }
    #endregion

    #region Create Job Instance

    /// <summary>
    /// Generic jobs are created from the JobClass type name through its parameterless constructor;
    /// Type.GetType needs an assembly-qualified name for types that live outside the calling
    /// assembly and the core library. A type that loads but does not derive from Job gives null
    /// from the as cast and leads to the second exception. Delete jobs use DeleteJob, and any other
    /// job type throws ArgumentException.
    /// </summary>
    public static Job CreateJobInstance(JobDescription job) {
      Job rv = null;
      switch (job.JobType) {
        case JobType.Generic:
          if (rv == null) {
            var type = System.Type.GetType(job.JobClass);
            if (type == null)
              throw new ArgumentException(string.Format("CreateJobInstance: Unknown job instance type, JobId={0}, JobClass={1}", job.JobId, job.JobClass));
            rv = Activator.CreateInstance(type) as Job;
          }
          if (rv == null)
            throw new ArgumentException(string.Format("CreateJobInstance: Can not instantiate job type, JobId={0}, JobClass={1}", job.JobId, job.JobClass));
          break;
        case JobType.Delete:
          rv = new DeleteJob();
          break;
        default:
          throw new ArgumentException(string.Format("CreateJobInstance: Unknown job type, JobId={0}, JobType={1}", job.JobId, job.JobType));
      }

      return rv;
    }
    #endregion

    internal static bool IsJobNetCore(JobDescription jobDesc) {
      if (string.IsNullOrEmpty(jobDesc.JobClass)) {
        //there is no class. Probably using default class. Use core.
        return true;
      }

      string assemblyName = Type.GetType(jobDesc.JobClass, throwOnError: false)?.Assembly?.GetName()?.Name;
      if (string.IsNullOrEmpty(assemblyName)) {
        string jobClass = jobDesc.JobClass;
        int jcIndex = jobClass.IndexOf(",");
        if (jcIndex >= 0) {
          var asmName = new AssemblyName(jobClass.Substring(jcIndex + 1));
          assemblyName = asmName.Name;
        }
      }

      if (File.Exists(Path.Combine(jobDesc.AppBase, $"{assemblyName}.dll"))) {
        return true;
      }

      bool netFrameworkFilePresent = File.Exists(Path.Combine(jobDesc.AppBase, $"{assemblyName}.exe"));

      return true;
    }

    #region JobInfo
    /// <summary>
    /// Runtime state for one started job: the worker process, the RemoteJob proxy that talks to it,
    /// the schedule thread and the cancellation source that stops that thread.
    /// </summary>
    public class JobInfo : MarshalByRefObject {
      private const int deleteLogOlderThenDays = 7;
      /// <summary>
      /// Cancelled by CanContinue being set to false, by StopJob and by KillIfThreadAlive; the
      /// schedule loop checks it, and RunWithCheck passes its token to RemoteJob.Run so a blocking
      /// run can be interrupted.
      /// </summary>
      public CancellationTokenSource ScheduleCancellationToken { get; internal set; } = new CancellationTokenSource();
      public Job job;
      public IJobProgress jobProgress;
      public Process workerProcess;
      public Thread thread;
      public string JobId { get; internal set; }
      public string JobName { get; internal set; }
      public string threadFinishedName;
      public Product ProductType => JobDescLocal.Product;
      /// <summary>
      /// Set by StopJob and SetToFinishedAnDelete; after a run finishes, the loop sees it and
      /// leaves through CloseJobRun without writing run details.
      /// </summary>
      public bool Removed;
      public bool StoppingWorker;
      public JobDescription JobDescLocal { get; internal set; }

      /// <summary>
      /// Set by Init and ForceRunNow and cleared by the loop just before the forced run starts.
      /// </summary>
      private bool forceRun;

      //Jobs sometimes stay running after IJobManager.StopJob is called. For this reason we store IsRunning.
      private bool isRunning;

      private JobManager jobExec;

      /// <summary>
      /// The worker is created first, so if it fails to start or connect the exception leaves
      /// before any thread exists. The stored error count is then pushed to the worker, and only
      /// after that is the background schedule thread started, receiving this object as its
      /// parameter.
      /// </summary>
      public void Init(JobDescription jobDesc, JobManager exec, bool forceRunNow) {
        jobExec = exec;
        JobId = jobDesc.JobId;
        JobName = jobDesc.JobName;
        JobDescLocal = jobDesc;
        (job, jobProgress) = CreateLocalOrRemoteJob(jobDesc);
        forceRun = forceRunNow;
        job.ErrorCount = jobDesc.CurErrors;

        // The thread is a background thread, so a running schedule loop does not keep the host
        // process alive.
        var theThread = new Thread(JobThreadFunc) { IsBackground = true, Name = "JobThread_" + jobDesc.JobId };
        theThread.Start(this);
        thread = theThread;
      }

      /// <summary>
      /// Quotes a value for a Windows command line, which is wrapped in double quotes by the
      /// caller. Backslashes are counted and written only when the next character is known: before
      /// a quote they are doubled and one more escapes the quote, elsewhere they are kept as they
      /// are, and at the end they are doubled so they do not escape the closing quote. For example,
      /// a"b becomes a\"b, and C:\dir\ becomes C:\dir\\ so that "C:\dir\\" parses back as C:\dir\.
      /// </summary>
      private static string EscapeArg(string value) {
        if (string.IsNullOrEmpty(value))
          return value;

        var sb = new StringBuilder();
        int backslashes = 0;
        foreach (char ch in value) {
          if (ch == '\\') {
            backslashes++;
            continue;
          }
          if (ch == '"') {
            sb.Append('\\', backslashes * 2 + 1);
          } else {
            sb.Append('\\', backslashes);
          }
          sb.Append(ch);
          backslashes = 0;
        }
        sb.Append('\\', backslashes * 2);
        return sb.ToString();
      }

      /// <summary>
      /// Starts the worker executable and connects to it. The pipe server is listening before the
      /// process starts; the worker is then given up to 30 one-second waits to connect, and an exit
      /// during that time fails at once with the captured output. After connecting, the job
      /// description is sent, the startup output handlers are detached, and the progress proxy is
      /// returned only if the worker reports support for progress.
      /// </summary>
      private (Job job, IJobProgress jobProgress) CreateLocalOrRemoteJob(JobDescription jobDesc) {
        // The worker executables are looked up next to the program given as the first command-line
        // argument, or in its netframework subfolder.
        var exeDir = Path.GetDirectoryName(Environment.GetCommandLineArgs()[0]);
        var workerPath = JobManager.IsJobNetCore(jobDesc) ? Path.Combine(exeDir, "Nornenia.Archive.Job.exe") : Path.Combine(exeDir, "netframework", "Nornenia.Archive.Job.exe");
        string connectGuid = Guid.NewGuid().ToString("N");

        const double workerStartTimeoutSeconds = 30.0;
        const int snapshotIntervalMs = 1000;
        if (string.IsNullOrEmpty(jobDesc.AppConfig)) {
          // Writing the default into jobDesc means the same configuration path also goes to the
          // worker in remoteJob.Init below.
          jobDesc.AppConfig = jobExec.configFile;
        }
        // The arguments are async, the pipe guid, the config path, the job id, the job name, the
        // app base and false, each value quoted by EscapeArg.
        string arguments =
        $"async \"{connectGuid}\" \"{EscapeArg(jobDesc.AppConfig)}\" "
            + $"\"{EscapeArg(jobDesc.JobId)}\" \"{EscapeArg(jobDesc.JobName)}\" \"{EscapeArg(jobDesc.AppBase)}\" false";
        // Collects worker output until initialization succeeds, so that a failure message can
        // include what the worker printed.
        startupMessages = new();

        var workerProcessInfo = new ProcessStartInfo {
          FileName = workerPath,
          Arguments = arguments,
          RedirectStandardOutput = true,
          RedirectStandardError = true,
          RedirectStandardInput = true,
          UseShellExecute = false,
          ErrorDialog = false,
          WorkingDirectory = jobDesc.AppBase
        };

        var workerProcess = new Process {
          StartInfo = workerProcessInfo
        };
        workerProcess.ErrorDataReceived += WorkerProcess_ErrDataReceived;
        workerProcess.OutputDataReceived += WorkerProcess_OutDataReceived;

        var remoteJob = new RemoteJobProgress(connectGuid, jobExec);

        // The wait is started before the process starts so the worker can connect as soon as it
        // runs.
        var waitTask = remoteJob.WaitForConnectionAsync();

        log.Info($"Starting worker {workerPath} {arguments}");
        if (!workerProcess.Start()) {
          throw new Exception($"Could not start worker {workerPath} {arguments}");
        }

        // Every started worker is registered here before its output is read.
        s_jobProcessManagment.AddProcessToJob(workerProcess);

        workerProcess.BeginErrorReadLine();
        workerProcess.BeginOutputReadLine();

        bool connected = false;
        // The bound of 30.0 gives 30 rounds of up to 1000 ms each, roughly 30 seconds in total,
        // with an exit check before each round.
        for (int i = 0; i < workerStartTimeoutSeconds; i++) {
          if (workerProcess.HasExited) {
            string progErr = "Std Error: " + GetStartupMessages();
            throw new InvalidOperationException($"Worker {workerPath} {arguments} has exited, that is unexpected at this point{Environment.NewLine}{progErr}");
          }
          // Returns true as soon as the connection task completes within the interval; a faulted
          // connection task throws here instead.
          connected = waitTask.Wait(snapshotIntervalMs);
          if (connected) {
            break;
          }
        }

        if (!connected) {
          string progErr = "Std Error: " + GetStartupMessages();
          throw new TimeoutException($"Timeout while waiting for worker process to connect {workerPath} {arguments}{Environment.NewLine}{progErr}");
        }
        // The process is stored on the JobInfo only after the connection succeeded; StopWorker
        // later waits for and kills this process.
        this.workerProcess = workerProcess;

        try {
          remoteJob.Init(jobDesc);
        } catch (Exception wjex) {
          // On a failed Init the pipe is disposed, which first asks the worker to shut down; a
          // disposal error is only logged, so the original Init failure is the one thrown.
          try {
            remoteJob.Dispose();
          } catch (Exception ex) {
            log.Warn("Failed to dispose RemoteJob", ex);
          }
          throw new Exception($"Failed to initialize job {wjex.Message} for worker {workerPath} {arguments}{Environment.NewLine}Startup: {GetStartupMessages()}", wjex);
        }
        // From here on, worker output is no longer logged through these handlers, and
        // GetStartupMessages returns an empty string.
        this.workerProcess.ErrorDataReceived -= WorkerProcess_ErrDataReceived;
        this.workerProcess.OutputDataReceived -= WorkerProcess_OutDataReceived;
        startupMessages = null;

        // The same RemoteJobProgress object serves as both the job and the progress source; when
        // the worker reports no support for progress, jobProgress stays null and GetProgress
        // returns null.
        if (remoteJob.GetSupportProgress()) {
          return (remoteJob, remoteJob);
        } else {
          return (remoteJob, null);
        }
      }

      private StringBuilder startupMessages;

      /// <summary>
      /// The 25 ms pause gives the asynchronous output handlers a moment to append their last lines
      /// before the buffer is read; after startup the buffer is null and an empty string is
      /// returned.
      /// </summary>
      private string GetStartupMessages(bool wait = true) {
        if (startupMessages == null) {
          return "";
        }

        if (wait) {
          Thread.Sleep(25);
        }
        return startupMessages?.ToString() ?? "";
      }

      /// <summary>
      /// Use error stream to tag messages as errors
      /// </summary>
      private void WorkerProcess_ErrDataReceived(object sender,
          DataReceivedEventArgs e) {
        // Process output events deliver null Data when the stream closes; null and empty lines are
        // skipped, and the null-conditional append covers the time after startupMessages was
        // cleared.
        if (!string.IsNullOrEmpty(e.Data)) {
          log.ErrorFormat("{0}", e.Data);
          startupMessages?.AppendLine(e.Data);
        }
      }

      private void WorkerProcess_OutDataReceived(object sender,
          DataReceivedEventArgs e) {
        if (!string.IsNullOrEmpty(e.Data)) {
          log.InfoFormat("{0}", e.Data);
          startupMessages?.AppendLine(e.Data);
        }
      }

      /// <summary>
      /// Read by the schedule loop on its next pass, usually within a second, or sooner when
      /// AttentionPleaseEvent is pulsed.
      /// </summary>
      public void ForceRunNow() {
        forceRun = true;
      }

      /// <summary>
      /// Null when the worker did not report support for progress.
      /// </summary>
      public string GetProgress() {
        return jobProgress?.GetProgress();
      }

      /// <summary>
      /// Stops a job's worker in three steps: if the schedule thread is still alive and the worker
      /// is running, CanContinue is set to false, which cancels the loop and tells the worker; the
      /// RemoteJob is disposed, which sends Shutdown and closes the pipe; and the process is given
      /// 15 seconds to exit before it is killed. If the thread is alive but the process is missing
      /// or has exited, the method returns after the first step without disposing anything.
      /// </summary>
      public static void StopWorker(JobInfo job) {
        if (job is null)
          return;
        var workerProcess = job.workerProcess;
        try {
          if (job.IsAlive) {
            if (workerProcess is null || workerProcess.HasExited)
              return;
            job.CanContinue = false;
          }
        } catch (Exception ex) {
          log.Warn("Failed to shutdown worker " + (job?.JobDesc?.JobName ?? job?.JobId), ex);
        }
        (job.job as IDisposable)?.Dispose();

        try {
          if (workerProcess != null) {
            workerProcess?.WaitForExit(15000);
            if (!workerProcess.HasExited) {
              workerProcess.Kill();
            }
            job.workerProcess = null;
          }
        } catch (Exception ex) {
          log.Warn("Failed to kill worker " + (job?.JobDesc?.JobName ?? job?.JobId), ex);
        }
        job = null;
      }

      /// <summary>
      /// Opens a manual-reset event under threadFinishedName and sets it in the finally block, so
      /// StopJobs and WaitAndUnload, which open the same name, can wait for this thread to end. The
      /// status is left as Off whichever way the loop ends.
      /// </summary>
      public void JobThreadFunc(object oJobInfo) {
        JobInfo jobInfo = (JobInfo)oJobInfo;

        var finished = new EventWaitHandle(false, EventResetMode.ManualReset, jobInfo.threadFinishedName);
        try {
          JobThreadFuncInternal(jobInfo);
          StopWorker(jobInfo);
        } finally {
          finished.Set();
          if (jobInfo?.JobDescLocal != null) {
            jobInfo.JobDescLocal.Status = JobStatus.Off;
          }
        }
      }
      private void JobThreadFuncInternal(JobInfo jobInfo) {
        // Starts from the description the worker reports and falls back to the local copy when the
        // worker returns null.
        JobDescription jobDescLocal = jobInfo.job.JobDesc ?? jobInfo.JobDescLocal;
        DateTime lastRunTime;

        void cleanLogsIfNesessary() {
          // Deletes this job's log entries that are more than 7 days old; it runs at loop start
          // and after each run.
          jobExec.ClearLogIfOlder(jobDescLocal.JobId, DateTime.Now.AddDays(-deleteLogOlderThenDays));
        }

        try {
          cleanLogsIfNesessary();
          jobInfo.JobDescLocal.Status = JobStatus.Scheduled;
          // Starting one day back lets the first run in a window start at once whenever
          // RecurSeconds is under 86400; for example, with 300 seconds the first gap is 86400
          // seconds, which is above 300.
          lastRunTime = DateTime.Now.AddDays(-1);

          // Each pass checks the schedule, possibly runs the job, then waits up to a second; the
          // loop ends on shutdown, cancellation, removal, the error limit or a completed one-time
          // job.
          while (!jobExec.ShutDown && !ScheduleCancellationToken.IsCancellationRequested) {
            var t = DateTime.Now;
            // Always evaluate the schedule first
            var schedule = jobDescLocal.FindSchedule(t);

            // FindSchedule gives null when no schedule applies at t; a forced run proceeds even
            // then.
            if (schedule != null || forceRun) {
              if (schedule == null) {
                // Run immediately with a temp schedule
                schedule = DailySchedule.Always;
              }

              // Check if recur interval passed
              var timePassed = t - lastRunTime;
              // The comparison is strict: with RecurSeconds 300 and a last run ending at 10:00:00,
              // a check at 10:05:00 sees exactly 300 seconds and waits, and the next pass about a
              // second later runs.
              if (timePassed.TotalSeconds > schedule.RecurSeconds || forceRun) {
                // Log reason for run
                if (forceRun) {
                  log.DebugFormat("JobId: {0} ForceNow: RecurSeconds schedule is {1}", jobDescLocal.JobId, schedule.RecurSeconds);
                  // Clearing the flag before the run means a ForceRunNow that arrives during the
                  // run causes one more run afterwards.
                  forceRun = false;
                } else {
                  log.DebugFormat("JobId: {0} On schedule: RecurSeconds schedule is {1}", jobDescLocal.JobId, schedule.RecurSeconds);
                }

                // Item1 is null when the run ended by cancellation, so the previous description is
                // kept for the logging that follows.
                var runWithCheck = RunWithCheck(ScheduleCancellationToken.Token);
                bool jobFinished = runWithCheck.Item2;
                jobDescLocal = runWithCheck.Item1 ?? jobDescLocal;
                // A job removed during the run skips run details and the error limit check and
                // leaves the active list.
                if (jobInfo.Removed) {
                  CloseJobRun(jobInfo);
                  return;
                }

                // Besides the counters, LogRunDetails clears STARTED_AT, so ReadJobs_internal no
                // longer reports this job as Working.
                jobExec.LogRunDetails(jobInfo.JobId, jobDescLocal.CurErrors, jobDescLocal.Processed, Convert.ToInt32(jobDescLocal.ElapsedTime.TotalSeconds), jobDescLocal.ElapsedCount);
                cleanLogsIfNesessary();

                // A MaxErrors of zero or less turns the limit off. With MaxErrors 10, the run that
                // brings CurErrors to 10 logs the error, stores ACTIVE 0 and FINISHED 0, and ends
                // the loop; SetInactive removes the job from the list.
                if (jobDescLocal.MaxErrors > 0)
                  if (jobDescLocal.CurErrors >= jobDescLocal.MaxErrors) {
                    //Stoped because of errors
                    jobExec.Log(jobInfo.JobId, LogType.Error,
                        "Internal", string.Format("Max errors reached ({0}), stoped." , jobDescLocal.MaxErrors),
                        jobDescLocal.CurErrors, jobDescLocal.Processed);
                    jobExec.SetInactive(this, false);
                    return;
                  }

                // The interval is measured from the end of the previous run, not from its start.
                lastRunTime = DateTime.Now;

                // One-time job: exactly zero recur and finished
                if (schedule.RecurSeconds == 0 && jobFinished) {
                  jobExec.Log(jobInfo.JobId, LogType.Information, "Internal", "One-time job ended properly.",
                      jobDescLocal.CurErrors, jobDescLocal.Processed);
                  // Stores FINISHED 1 and ACTIVE 0, so StartJobs will not start this job again.
                  jobExec.SetInactive(this, true);
                  return;
                }
              }
            } else if (!jobDescLocal.HasSchedule()) {
              // No schedule at all: run now
              log.DebugFormat("JobId: {0} Run without schedule: force run", jobDescLocal.JobId);
              // Without any schedule the job runs on every pass, with the error limit checked the
              // same way as for scheduled runs and a wait of up to 60 seconds plus the normal 1
              // second between runs.
              jobDescLocal = RunWithCheck(ScheduleCancellationToken.Token).Item1 ?? jobDescLocal;
              if (jobInfo.Removed) {
                CloseJobRun(jobInfo);
                return;
              }

              jobExec.LogRunDetails(jobInfo.JobId, jobDescLocal.CurErrors, jobDescLocal.Processed, Convert.ToInt32(jobDescLocal.ElapsedTime.TotalSeconds), jobDescLocal.ElapsedCount);
              cleanLogsIfNesessary();

              if (jobDescLocal.MaxErrors > 0)
                if (jobDescLocal.CurErrors >= jobDescLocal.MaxErrors) {
                  //Stoped because of errors
                  jobExec.Log(jobInfo.JobId, LogType.Error,
                      "Internal", string.Format("Max errors reached ({0}), stoped.", jobDescLocal.MaxErrors),
                      jobDescLocal.CurErrors, jobDescLocal.Processed);
                  jobExec.SetInactive(this, false);
                  return;
                }
              jobExec.AttentionPleaseEvent.WaitOne(60000);
            } else {
              log.DebugFormat("JobId: {0} Waiting for schedule", jobDescLocal.JobId);
            }

            // Normal wait before loop
#pragma warning disable CA2016 // Forward the 'cancellationToken' parameter to methods
            jobInfo.JobDescLocal.Status = JobStatus.Scheduled;
            // After StopJobs the event stays set, so this wait returns at once and the loop
            // condition sees ShutDown on the next pass.
            jobExec.AttentionPleaseEvent.WaitOne(1000);
#pragma warning restore CA2016 // Forward the 'cancellationToken' parameter to methods
          }

        } catch (OperationCanceledException ex) {
          // A cancelled run only logs here; a DetailException carries the worker's error code, and
          // any other exception is logged as Fatal with its type. Every one of these paths ends
          // the loop and reaches CloseJobRun below.
          log.Info("Job " + jobDescLocal.JobId + " cancelled", ex);
        } catch (DetailException dex) {
          jobExec.Log(jobInfo.JobId, LogType.Fatal, "FromJobException", dex.ErrorCode + ": " + dex.Message,
            jobDescLocal.CurErrors, jobDescLocal.Processed);
          log.Error(dex);
        } catch (Exception ex) {
          jobExec.Log(jobInfo.JobId, LogType.Fatal, "FromJobException", string.Format("{0}: {1}",
            ex.GetType(), ex.Message),
            jobDescLocal.CurErrors, jobDescLocal.Processed);
          log.Error(ex);
        }

        if (jobExec.ShutDown)
          log.InfoFormat("Shutdown while waiting for schedule jobId: {0}", jobDescLocal.JobId);

        if (ScheduleCancellationToken.IsCancellationRequested)
          log.InfoFormat("Cancellation while waiting for schedule jobId: {0}", jobDescLocal.JobId);

        CloseJobRun(jobInfo);
      }

      /// <summary>
      /// Removes the job from the manager's list under jobsLock; other errors are only logged,
      /// because this runs on the ending thread.
      /// </summary>
      private void CloseJobRun(JobInfo jobInfo) {
        try {
          jobExec.RemoveJob(jobInfo);
        } catch (ThreadAbortException) {
          // Ignoring this, because .NET magically rethrow.
        } catch (Exception ex) {
          log.WarnFormat("Can not remove job from active job collection, JobId: {0}, Error: {1}", jobInfo.JobId, ex.Message);
        }
      }

      /// <summary>
      /// Sets CanContinue before Init so the job starts out allowed to run.
      /// </summary>
      public void Init(JobDescription desc, IJobManagerForJob jobExecuter) {
        job.CanContinue = true;
        job.Init(desc, jobExecuter);
      }

      public JobDescription JobDesc {
        get {
          var rv = job.JobDesc;
          rv.Status = isRunning ? JobStatus.Working : JobStatus.Scheduled;
          return job.JobDesc;
        }
      }

      /// <summary>
      /// Writes STARTED_AT, runs the job and returns the description read back from the worker
      /// together with whether the job reported itself finished. On failure: if the schedule was
      /// cancelled it returns null and true, if the worker process has exited or the pipe is no
      /// longer connected it restarts the worker and runs again, and otherwise it restores the
      /// previous status and rethrows to the loop, which logs the error as Fatal and stops.
      /// isRunning is cleared in every case.
      /// </summary>
      private (JobDescription, bool) RunWithCheck(CancellationToken cancellationToken) {
        var oldStatus = JobDescLocal.Status;
        isRunning = true;
        try {
          JobDescLocal.Status = JobStatus.Working;
          // Failures while writing STARTED_AT are only logged inside LogJobStartedAt, so they do
          // not prevent the run.
          jobExec.LogJobStartedAt(JobId, DateTime.Now);
          bool jobFinished = false;
          if (job is RemoteJob remoteJob) {
            jobFinished = remoteJob.Run(cancellationToken);
          } else {
            jobFinished = job.Run();
          }

          // Reading JobDesc after the run fetches the updated counters, such as CurErrors and
          // Processed, from the worker.
          var jobDesc = job.JobDesc;
          if (jobDesc != null) {
            JobDescLocal = jobDesc;
          }

          return (jobDesc, jobFinished);
        } catch (OperationCanceledException) {
          //This should be logged on caller level
          throw;
        } catch (Exception ex) {
          // Once the schedule is cancelled, the failure is treated as a finished run, so no
          // restart is attempted.
          if (ScheduleCancellationToken.IsCancellationRequested) {
            log.Info("Job schedule is cancelled");
            // No further attempts, because we are quitting.
            return (null, true);
          }

          log.Error("Failed to run job", ex);

          //Is process alive?
          if (workerProcess.HasExited) {
            // A worker that exited mid-run is replaced with a new process, and the run is repeated
            // once.
            log.Info("Restarting worker");
            return RestartAndRun();
          }

          // Exception coming from process is wrapped in a DetailException. No need of restarting the process.
          if (ex is not DetailException) {
            // Worker errors arrive as DetailException and leave the pipe intact, so only other
            // exceptions lead to the connection check below.
            if (job is RemoteJob re) {
              log.Info("Pipe ? disconnected ?");
              // True when IsConnected is false, that is, when the pipe reports Disconnected.
              if (!re?.IsConnected == true) {
                return RestartAndRun();
              }
            }
          }

          // The rethrown exception ends the schedule loop through its catch blocks.
          JobDescLocal.Status = oldStatus;
          throw;
        } finally {
          isRunning = false;
        }
      }

      /// <summary>
      /// Stops the old worker, rereads the job row through GetJob so the new worker gets the stored
      /// settings and counters, starts a new worker and runs it once with no cancellation token; a
      /// failure here is logged and rethrown to the caller of RunWithCheck.
      /// </summary>
      private (JobDescription, bool) RestartAndRun() {
        //Stop the worker
        try {
          StopWorker(this);
        } catch (Exception pEx) {
          log.Warn("Worker already gone", pEx);
        }

        //Create the worker
        try {
          var jobDescLocal = jobExec.GetJob(JobId);

          bool jobFinished;
          (job, jobProgress) = CreateLocalOrRemoteJob(jobDescLocal);

          jobFinished = job.Run();
          return (job.JobDesc, jobFinished);
        } catch (Exception rrEx) {
          log.Error("Failed to restart job", rrEx);
          throw;
        }
      }

      
      /// <summary>
      /// Stop job.
      /// </summary>
      public bool CanContinue {
        get { return job.CanContinue; }
        // Setting false cancels the schedule token before anything is forwarded to the job, so the
        // loop stops even if the worker cannot be reached.
        set {
          if (!value)
            ScheduleCancellationToken.Cancel();
          if (job != null)
            job.CanContinue = value;
        }
      }

      public int ErrorCount {
        // For a RemoteJob both the getter and the setter are calls to the worker.
        get { return job.ErrorCount; }
        set { job.ErrorCount = value; }
      }

      public bool IsAlive {
        get {
          try {
            // Both the job and the thread reference must be present; after KillIfThreadAlive
            // clears the thread reference this returns false even if the thread has not ended yet.
            return (job != null && thread != null) && thread.IsAlive;
          } catch (AppDomainUnloadedException) {
            return false;
          }
        }
      }

      public bool IsRunning {
        get {
          try {
            // Reports isRunning only while a thread and a job exist, so it is false before Init
            // and after KillIfThreadAlive.
            return (thread != null) && (job != null ? isRunning : false);
          } catch (AppDomainUnloadedException) {
            return false;
          }
        }
      }
      public static string GetThreadFinishedName(JobInfo job) {
        try {
          // The name is returned as stored and may be null; WaitAndUnload treats null as an
          // unnamed event.
          return job?.threadFinishedName;
        } catch (ThreadAbortException) {
          // Ignoring this, because .NET magically rethrow.
        }
        return null;
      }

      /// <summary>
      /// Cancels the schedule loop and releases the thread it's running in.
      /// </summary>
      public void KillIfThreadAlive() {
        //Stop the schedule loop
        ScheduleCancellationToken.Cancel();

        // The thread itself is not interrupted; it leaves its loop at the next token check, and
        // clearing the reference makes IsAlive and IsRunning return false.
        if (thread != null)
          thread = null;
      }
    }

    /// <summary>
    /// Wrapper that runs job in a different process.
    /// </summary>
    [CLSCompliant(false)]
    public class RemoteJob : Job, IDisposable, IRemoteJobManagerForJob {
      /// <summary>
      /// A pipe server named by the guid; the factory returns this object, so calls the worker
      /// makes back over the pipe land in the proxy methods below.
      /// </summary>
      protected readonly PipeServerWithCallback<IRemoteJob,
                IRemoteJobManagerForJob> remoteJob;
      protected readonly IJobManagerForJob jobManager;
      /// <summary>
      /// Reset at the start of Run and set by RunEnd or when the pipe closes; Run blocks on it.
      /// </summary>
      private ManualResetEventSlim runEnd = new(initialState: false);
      private bool finished;
      private JobFault error;

      public RemoteJob(string guid, IJobManagerForJob jobManager) {
        remoteJob = new(new PipeMethodCallsNorneniaArchiveAccessSerializer(), guid,
              () => { return this; });

        // When the pipe closes, runEnd is set so a blocked Run returns. Finished is then false
        // with no error, so that run counts as an unfinished normal run; the next Run sees the
        // broken pipe and throws IOException, which RunWithCheck answers by restarting the worker
        // if its process has exited.
        var cleanUp = remoteJob.WaitForRemotePipeCloseAsync()
          .ContinueWith((task) => {
            if (task.IsFaulted) {
              log.Warn("Unexpected pipe disconnect. Dispose...", task.Exception);
            }
            // If app crashes then we have to release waiting thread
            // so that job is not treated as running.
            runEnd.Set();
          });

        this.jobManager = jobManager;
      }

      /// <summary>
      /// Completes when the worker process connects to the pipe named by the guid.
      /// </summary>
      public async Task WaitForConnectionAsync(
              CancellationToken cancellationToken = default) {
        await remoteJob.WaitForConnectionAsync(cancellationToken)
            .ConfigureAwait(false);
      }

      /// <summary>
      /// Blocks until the worker has processed its Init; a failure in the worker surfaces here as
      /// an exception from Wait.
      /// </summary>
      public void Init(JobDescription jobDesc) {
        remoteJob.Invoker.InvokeAsync(rj => rj.Init(jobDesc, null))
            .Wait();
      }

      /// <summary>
      /// Blocks on the worker's answer; CreateLocalOrRemoteJob uses it to decide whether to return
      /// a progress source.
      /// </summary>
      public bool GetSupportProgress() {
        return remoteJob.Invoker
            .InvokeAsync<bool>(rj => rj.GetSupportProgress())
            .Result;
      }

      /// <summary>
      /// Each read is a separate round trip to the worker and returns the worker's current copy of
      /// the description.
      /// </summary>
      JobDescription Job.JobDesc {
        get {
          return remoteJob.Invoker
              .InvokeAsync<JobDescription>(rj => rj.GetJobDesc())
              .Result;
        }
      }
      bool Job.CanContinue {
        get {
          return remoteJob.Invoker
              .InvokeAsync<bool>(rj => rj.GetCanContinue())
              .Result;
        }
        set {
          // The call is started but not awaited, so the setter returns before the worker has seen
          // the new value.
          var taskResult = remoteJob.Invoker
              .InvokeAsync(rj => rj.SetCanContinue(value));
        }
      }
      int Job.ErrorCount {
        get {
          return remoteJob.Invoker
              .InvokeAsync<int>(rj => rj.GetErrorCount())
              .Result;
        }
        // Unlike CanContinue, this setter waits for the worker to apply the value.
        set {
          remoteJob.Invoker
              .InvokeAsync(rj => rj.SetErrorCount(value))
              .Wait();
        }
      }

      public bool IsConnected {
        get {
          // Any pipe state other than Disconnected counts as connected.
          return remoteJob?.State != PipeMethodCalls.PipeState.Disconnected;
        }
      }

      /// <summary>
      /// Forwards to the manager, whose JobUser is set by ConnectNornenia.
      /// </summary>
      public PAUser JobUser => jobManager.JobUser;

      void Job.Init(JobDescription desc, IJobManagerForJob jobExecuter) {
        remoteJob.InvokeAsync(rj => rj.Init(desc, jobExecuter))
            .Wait();
      }

      /// <summary>
      /// Without a token, Run waits until RunEnd is called or the pipe closes.
      /// </summary>
      bool Job.Run() { return Run(null); }

      public bool Run(CancellationToken? cancellationToken) {
        // The result fields are cleared before the run starts, so values from an earlier run
        // cannot leak into this one.
        runEnd.Reset();
        finished = false;
        error = null;

        // A broken pipe fails immediately instead of starting a run that could never report back.
        if (remoteJob.State == PipeState.Broken)
        {
          throw new IOException("Remote pipe was closed unexpectedly");
        }
        // The run is started without awaiting it; completion is reported through the RunEnd
        // callback, not through this task.
        var runTask = remoteJob.InvokeAsync(rj => rj.RunAsync());

        // With a token, cancelling it makes Wait throw OperationCanceledException, which
        // RunWithCheck rethrows to the loop.
        if (cancellationToken.HasValue)
        {
          runEnd.Wait(cancellationToken.Value);
        }
        else
        {
          runEnd.Wait();
        }

        // An error reported by the worker is turned into a DetailException, which RunWithCheck
        // rethrows without restarting the worker.
        if (error != null) {
          throw new DetailException(error.ErrorMessage, error.ErrorDetails);
        }

        return finished;
      }

      public void RunEnd(bool finished, JobFault ex) {
        // Both fields are written before runEnd is set, so Run reads this run's values when it
        // wakes.
        this.finished = finished;
        error = ex;
        runEnd.Set();
      }

      #region IDisposable Support

      bool disposedValue = false; // To detect redundant calls
      /// <summary>
      /// Dispose for worker
      /// </summary>
      /// <param name="disposing">True when called from Dispose().</param>
      protected virtual void Dispose(bool disposing) {
        // Runs its body once; Shutdown is sent to the worker without waiting for a reply, a
        // failure to send is only logged, and the pipe is disposed afterwards.
        if (!disposedValue) {
          if (disposing) {
            try {
              log.Info("JobManager, RemoteJob:Dispose - Call to shutdown");
              var shutdownTask = remoteJob.Invoker.InvokeAsync(i => i.Shutdown());
            } catch (Exception ex) {
              log.Warn("Failed to shutdown remote job", ex);
            }
            remoteJob.Dispose();
          }
          disposedValue = true;
        }
      }

      // This code added to correctly implement the disposable pattern.
      public void Dispose() {
        this.Dispose(true);
        GC.SuppressFinalize(this);
      }
      #endregion

      #region Proxy methods
      /// <summary>
      /// Callbacks from the worker; each one forwards to the JobManager passed to the constructor,
      /// which writes to the database.
      /// </summary>
      public void LogError(string jobId, int errorCount, int processed,
          string docId, string errorCode, string errorMessage) {
        jobManager.LogError(jobId, errorCount, processed, docId, errorCode,
            errorMessage);
      }

      public void Log(string jobId, LogType logType, string errorCode, string errorMessage,
          int? errorCount = null, int? processed = null,
          string docId = null) {
        jobManager.Log(jobId, logType, errorCode, errorMessage, errorCount, processed,
            docId);
      }

      public void LogRunDetails(string jobId, int errorCount, int processed, int elapsedTime, int elapsedCount) {
        jobManager.LogRunDetails(jobId, errorCount, processed, elapsedTime, elapsedCount);
      }

      public void LogLastRun(string jobId, int errorCount, int processed) {
        jobManager.LogLastRun(jobId, errorCount, processed);
      }

      public void SetToFinished(string jobId) {
        jobManager.SetToFinished(jobId);
      }

      public void SetToFinishedAnDelete(string jobId) {
        jobManager.SetToFinishedAnDelete(jobId);
      }

      public void SaveJobSettings(string jobId, byte[] settings) {
        jobManager.SaveJobSettings(jobId, settings);
      }

      public byte[] LoadJobSettings(string jobId) {
        return jobManager.LoadJobSettings(jobId);
      }
      #endregion
    }

    [CLSCompliant(false)]
    public class RemoteJobProgress : RemoteJob, IJobProgress {
      public RemoteJobProgress(string guid, IJobManagerForJob jobManager)
          : base(guid, jobManager) { }

      string IJobProgress.GetProgress() {
        // Blocks until the worker returns its progress text.
        return remoteJob.Invoker
            .InvokeAsync<string>(rj => rj.GetProgress())
            .Result;
      }
    }
    #endregion

    /// <summary>
    /// Starts the job manager in the background, retrying until it succeeds.
    /// </summary>
    public async Task StartHosting(string manualJobStart) {
      // Same as the overload below, but without any way to cancel the retries.
      await StartHosting(manualJobStart, CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// Starts the job manager in the background, retrying until it succeeds or is cancelled.
    /// </summary>
    public async Task StartHosting(string manualJobStart, CancellationToken cancellationToken) {
      // Runs on a long-running task that retries until startup succeeds. With manualJobStart set,
      // it prepares the manager without starting jobs and then starts only the job whose name or
      // id matches, ignoring case; otherwise it starts all jobs. The cancellation token is checked
      // only at the top of each attempt.
      await Task.Factory.StartNew(() => {
        TimeSpan retryDalay = TimeSpan.FromSeconds(10);
        TimeSpan maxRetryDelay = TimeSpan.FromSeconds(60);
        Stopwatch sw = Stopwatch.StartNew();

        int retryCounter = 0;
        while (!cancellationToken.IsCancellationRequested) {
          try {
            if (!string.IsNullOrEmpty(manualJobStart)) {
              log.Info("Starting job manager, types reservation stopped");
              CreateJobsStopped();
              var idOrName = manualJobStart;
              // ListAllJobs filters on the in-memory state, so during this startup every job
              // reports Off.
              var j = ListAllJobs(Product.Any).Find(jd => string.Equals(jd.JobName, idOrName, StringComparison.InvariantCultureIgnoreCase) || string.Equals(jd.JobId, idOrName, StringComparison.InvariantCultureIgnoreCase));
              if (j != null) {
                log.Info("Starting job: [" + j.JobName + "] id = " + j.JobId);
                StartJob(j.JobId);
              } else {
                log.Warn("Job not found: " + manualJobStart);
              }
            } else {
              log.Info("Starting job manager, starting jobs.");
              StartJobs();
            }
            // Logs recovery only when earlier attempts failed.
            if (retryCounter > 0) {
              var elapsedTime = sw.Elapsed;
              log.WarnFormat("Job host up after {0} attempts, elapsed time {1}:{2}", retryCounter
                  , (int)elapsedTime.TotalMinutes, elapsedTime.Seconds);
            }
          } catch (Exception ex) {
            retryCounter++;
            // The counter is raised before the check, so failures 1 to 11 wait 10 seconds and
            // failure 12 onwards waits 60 seconds; Wait returns early if AttentionPleaseEvent is
            // set, for example by StopJobs.
            bool isShuttingDown = Wait(retryCounter < 12 ? retryDalay : maxRetryDelay);
            Console.WriteLine(string.Format("Start hosting attempt {0} failed, {1}", retryCounter, ex.Message));
            log.ErrorFormat("Start hosting attempt {0} failed, {1}", retryCounter, ex.Message);
            continue;
          }

          break;
        }
      }
        , cancellationToken
        , TaskCreationOptions.LongRunning
        , TaskScheduler.Current).ConfigureAwait(false);
    }

    /// <summary>
    /// Waits for a specified time span, or until the job manager is signalled.
    /// </summary>
    /// <param name="timespan">time span to wait</param>
    /// <returns>true if the wait was interrupted by a signal before the timeout expired</returns>
    public bool Wait(TimeSpan timespan) {
      // Returns true when the event was set before the time ran out.
      return AttentionPleaseEvent.WaitOne(timespan);
    }

    /// <summary>
    /// Start job processing.
    /// Reads all jobs and starts those that are active and not finished.
    /// </summary>
    public void StartJobs() {
      //Start this jobmanager
      ShutDown = false;
      // Resetting the event undoes the permanent signal left by a previous StopJobs, so loops wait
      // normally again.
      AttentionPleaseEvent.Reset();

      InitDatabase();

      //Activate jobs
      var jobsToActivate = ReadJobs();

      // The list is cleared and refilled under the lock; a job that fails to start is logged and
      // skipped, so the remaining jobs still start.
      lock (jobsLock) {
        jobs.Clear();
        foreach (var j in jobsToActivate) {
          // Only rows that are both active and not finished get a worker.
          if (j.Active)
            if (j.Finished == false) {
              try {
                var newJob = StartJob(j, false);
                jobs.Add(newJob);
              } catch (Exception ex) {
                log.ErrorFormat("Failed to start Job for export={0}, error={1}", j.JobName, ex.Message);
              }
            }
        }
      }
    }

    public void CreateJobsStopped() {
      //Start this jobmanager
      ShutDown = false;
      // Prepares the manager like StartJobs but starts no job; reading the jobs still creates or
      // upgrades missing tables through ReadJobs.
      AttentionPleaseEvent.Reset();

      InitDatabase();

      //Activate jobs
      var jobsToActivate = ReadJobs();
    }

    /// <summary>
    /// Renames only when the old column exists; any error is discarded, so the call has no effect
    /// when the rename fails.
    /// </summary>
    private static void RenameTableColumn(NorneniaDBConnection dbConn, IDbTransaction dbTrans, string tableName, string oldName, string newName) {
      try {
        if (dbConn.CheckTableColumn(dbTrans, tableName, oldName))
          dbConn.RenameColumn(dbTrans, tableName, oldName, newName);
      } catch (Exception) {
      }
    }

    /// <summary>
    /// Creates or upgrades the three job tables inside one logged installation script. Foreign keys
    /// are added only when the column they cover is not yet present, so an existing installation
    /// receives each constraint once, when that column is introduced. A failure marks the script as
    /// failed and is rethrown; on success the table metadata is rebuilt with force.
    /// </summary>
    private void EnsureJobTables(INorneniaArchive paa) {
      using (var dbConn = paa.GetDbConnectionLoggerDefaultArchive(SetupType.Installation))
      using (var scrLogger = dbConn.Factory.BeginScript(ScriptType.CreateJob))
      using (var dbtran = dbConn.CreateCommandLogger(dbConn.LogTransaction)) {
        try {
          var schemaPrefix = paa.DefaultArchiveDBScheme + ".";
          var tnJob = schemaPrefix + "NORNENIA_ARCHIVE_JOB";
          var tnJobSchedule = schemaPrefix + "NORNENIA_ARCHIVE_JOB_SCHEDULE";
          var tnJobLog = schemaPrefix + "NORNENIA_ARCHIVE_JOB_LOG";

          // These checks run before EnsureTable adds the columns; true means the column is absent
          // and will be created now.
          var test1 = !dbConn.CheckTableColumn(null, tnJob, "TENANT_ID");
          var test2 = !dbConn.CheckTableColumn(null, tnJob, "MODIFIED_BY");

          var sj = new NORNENIA_ARCHIVE_JOB(tnJob);
          var builder = new DBTableBuilder();
          var tab = builder
              .FromNorneniaDBTableInfo(sj)
              .Columns
                  .SetDefaultValue(sj.ERROR_MAX.Name, "0")
                  .SetDefaultValue(sj.FINISHED.Name, "0")
                  .SetDefaultValue(sj.ACTIVE.Name, "0")
                  .SetDefaultValue(sj.PROCESSED.Name, "0")
                  .SetDefaultValue(sj.TENANT_ID.Name, "0")
                  .SetDefaultValue(sj.MODIFIED_BY.Name, "1")
                  .SetDefaultValue(sj.MODIFIED_AT.Name, dbConn.SqlSnippetCurrentDate())
              .Keys
                  .SetPrimaryKey(sj.ID.Name)
              .DB;

          if (test1) {
            // The tenant foreign key is added only when a GROUP table exists in the same schema;
            // otherwise the column is created without a constraint.
            if (dbConn.TableExists(paa.DefaultArchiveDBScheme, "GROUP", null))
              tab = builder
                  .Keys
                      .SetForeignKey(Tab_FK_Job_Tenant, "TENANT_ID", new DBColumnBase(schemaPrefix + "GROUP", "ID"), true)
                  .DB;
          }

          if (test2) {
            // The user foreign key likewise depends on a USERS table in the same schema.
            if (dbConn.TableExists(paa.DefaultArchiveDBScheme, "USERS", null))
              tab = builder
                  .Keys
                      .SetForeignKey(Tab_FK_Job_User, "MODIFIED_BY", new DBColumnBase(schemaPrefix + "USERS", "ID"), true)
                  .DB;
          }

          dbConn.EnsureTable(dbConn.LogTransaction, tab);

          //Ensure schedule table NORNENIA_ARCHIVE_JOB_SCHEDULE
          var ss = new NORNENIA_ARCHIVE_JOB_SCHEDULE(tnJobSchedule);
          // True when the JOB_ID column is not found, which is when the foreign key to the job
          // table is added.
          var needForeignKey = !dbConn.CheckTableColumn(null, tnJobSchedule, ss.JOB_ID.Name);
          var tabSchedule = builder
              .FromNorneniaDBTableInfo(ss)
              .Columns
                  .SetIdentity(ss.ID.Name)
              .Keys
                  .SetPrimaryKey(ss.ID.Name)
              .DB;

          if (needForeignKey) {
            tabSchedule = builder
                .Keys
                    .SetForeignKey(Tab_FK_Job_Schedule, ss.JOB_ID.Name, new DBColumnBase(tnJob, sj.ID.Name), true)
                .DB;
          }

          dbConn.EnsureTable(dbConn.LogTransaction, tabSchedule);

          //Ensure Log table NORNENIA_ARCHIVE_JOB_LOG 
          var sl = new NORNENIA_ARCHIVE_JOB_LOG(tnJobLog);
          needForeignKey = !dbConn.CheckTableColumn(null, tnJobLog, sl.JOB_ID.Name);
          // The log table has an identity ID, LOGDATE defaults to the current database date, and
          // its index on JOB_ID then LOGDATE matches the filters used by ClearLogIfOlder and the
          // log queries.
          var tabLog = builder
              .FromNorneniaDBTableInfo(sl)
              .Columns
                  .SetIdentity(sl.ID.Name)
                  .SetDefaultValue(sl.LOGDATE.Name, dbConn.SqlSnippetCurrentDate())
                  .SetDefaultValue(sl.LOG_TYPE.Name, LogType.Error.ToString())
              .Keys
                  .SetPrimaryKey(sl.ID.Name)
              .Indexes
                  .NewIndex(dbConn, false, new System.Collections.Generic.List<SortByColumn>() { new SortByColumn(sl.JOB_ID, System.ComponentModel.ListSortDirection.Ascending,  0), new SortByColumn(sl.LOGDATE, System.ComponentModel.ListSortDirection.Ascending, 0) }, "indx1")
              .DB;

          if (needForeignKey) {
            tabLog = builder
                .Keys
                    .SetForeignKey("FK_NORNENIA_ARCHIVE_JOB_LOG_JB", sl.JOB_ID.Name, new DBColumnBase(tnJob, sj.ID.Name), true)
                .DB;
          }

          dbConn.EnsureTable(dbConn.LogTransaction, tabLog);

          scrLogger.CommitScript();
        } catch (Exception exTemp) {
          scrLogger.SetAsFailed(exTemp.ToString());
          throw;
        }
      }
      // Forces the metadata to be rebuilt so it reflects the columns that were just added.
      InitDatabase(true);
    }

    /// <summary>
    /// Destroy operation, 
    /// 1) Signal shutdown
    /// 2) Wait for all Active jobs to deactivate
    /// 3) Stop all job workers
    /// 
    /// </summary>
    public void StopJobs() {
      // The event stays set after this, so every schedule loop and retry wait wakes and keeps
      // waking until StartJobs resets it.
      ShutDown = true;
      AttentionPleaseEvent.Set();

      if (jobs.Count > 0) {
        //First cancel all jobs
        List<JobInfo> localJobs;
        lock (jobsLock) {
          // The list is copied and cleared under the lock; the rest works on the copy without
          // holding jobsLock.
          localJobs = new List<JobInfo>(jobs);
          jobs.Clear();
        }

        // The events are opened before the jobs are cancelled. With initialState true, a name that
        // no thread has created yet yields an event that is already signalled, so such a job does
        // not hold up the wait.
        var waitHandles = localJobs.
            Where(job => job != null && !string.IsNullOrEmpty(job.threadFinishedName)).
            Select(job => new EventWaitHandle(true, EventResetMode.ManualReset, job?.threadFinishedName)).
            ToArray();

        // Cancels each schedule loop and tells each worker to stop, so the threads can reach their
        // finally blocks and set their events.
        foreach (var job in localJobs)
          job.CanContinue = false;

        // Step 1: graceful shutdown with timeout
        var waitTimeout = TimeSpan.FromMinutes(2);
        var waitStart = DateTime.UtcNow;
        try {
          // Without WaitAll(0) blocks!
          bool allFinished = waitHandles.Length == 0 || WaitHandle.WaitAll(waitHandles, waitTimeout);
        } catch (Exception ex) {
          log.Warn($"Timed-out waiting for jobs finish ({waitHandles.Length})", ex);

          // Per-handle wait with remaining time budget
          foreach (var eventWaitHandle in waitHandles) {
            try {
              // Each handle gets what remains of the shared 2 minute budget; once the budget is
              // used up, the remaining handles are not waited on.
              var remaining = waitTimeout - (DateTime.UtcNow - waitStart);
              if (remaining > TimeSpan.Zero)
                _ = eventWaitHandle.WaitOne(remaining);
            } catch (Exception ex1) {
              log.Warn($"Timed-out waiting for job finish handle, handle = {eventWaitHandle?.SafeWaitHandle}", ex1);
            }
          }
        }

        // Step 2: stop schedule loops regardless of graceful state
        foreach (var job in localJobs) {
          // Runs for every job even if the wait timed out, so no loop starts another run.
          try {
            job?.KillIfThreadAlive();
          } catch (Exception ex) {
            try {
              log.Warn("Timed-out waiting for job finish (or killing alive thread). JobId: " + job?.JobId, ex);
            } catch (Exception ex1) {
              log.Warn("Timed-out waiting for job finish (or killing alive thread)", ex);
            }
          }
        }

        // Step 3: cleanup
        foreach (var job in localJobs) {
          // Disposes each RemoteJob and kills any worker process still running after 15 seconds.
          JobInfo.StopWorker(job);
        }
      }
    }

    #region Access modifiers for API

    private NorneniaArchiveAccess _paa;
    private Nornenia.Archive.API.PAUser _jobsUser = null;
    /// <summary>
    /// Connects to the configuration once, then looks up the jobs service user once and caches it;
    /// a missing user throws KeyNotFoundException. Each call returns the result of Connect for that
    /// user and this machine's name, and every database helper here goes through it.
    /// </summary>
    private INorneniaArchive ConnectNornenia() {
      if (_paa is null) {
        _paa = NorneniaArchiveAccessInt.ConnectConfiguration(configFile);
      }

      //FindUserByName is also caching user, so it is safe to call this for every session init.
      if (_jobsUser == null) {
        _jobsUser = _paa.FindUserByName("NORNENIA.Archive.Jobs");
        if (_jobsUser == null) {
          throw new KeyNotFoundException("NORNENIA.Archive.Jobs user no present in NORNENIA Archive");
        }
      }

      return _paa.Connect(_jobsUser, Environment.MachineName);
    }

    /// <summary>
    /// Null until ConnectNornenia has run at least once.
    /// </summary>
    public PAUser JobUser => _jobsUser;

    /// <summary>
    /// Writing STARTED_AT makes ReadJobs_internal report the job as Working until LogRunDetails
    /// clears it; a failure here is only logged, so the run goes ahead.
    /// </summary>
    private void LogJobStartedAt(string jobId, DateTime startTime) {
      try {
        INorneniaArchive paa = ConnectNornenia();
        using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
          using var update = dbConn.CreateUpdate(null, tabJob.TableName);
          update.AddConditionEqual(tabJob.ID.Name, jobId);
          update.AddSet(tabJob.STARTED_AT, startTime);
          int result = update.Execute();
        }
      } catch (Exception ex) {
        log.Fatal("Job log fatal error, could no write job last execution time, jobId: " + jobId, ex);
      }
    }

    /// <summary>
    /// Stamps LAST_RUN with the current time and stores the counters; errors are logged and not
    /// thrown, so a worker callback never fails because of this write.
    /// </summary>
    public void LogLastRun(string jobId, int errorCount, int processed) {
      try {
        INorneniaArchive paa = ConnectNornenia();
        using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
          using var update = dbConn.CreateUpdate(null, tabJob.TableName);
          update.AddCondition(tabJob.ID, ConditionQueryOperator.Equal, jobId);
          update.AddSet(tabJob.LAST_RUN, DateTime.Now);
          update.AddSet(tabJob.ERROR_COUNT, errorCount);
          update.AddSet(tabJob.PROCESSED, processed);
          int result = update.Execute();
        }
        log.Info(string.Format("Last run, jobId={0}, errorCount={1}, processed={2}", jobId, errorCount, processed));
      } catch (Exception ex) {
        log.Fatal(string.Format("Job log fatal warning, could no write job last execution, jobId={0}, errorCount={1}, processed={2}", jobId, errorCount, processed), ex);
      }
    }


    /// <summary>
    /// Called by the schedule loop after each run: it stamps LAST_RUN, clears STARTED_AT and stores
    /// the counters. The elapsed values are written only when elapsedTime is above zero, so a run
    /// reporting 0 seconds keeps the previous ELAPSED_TIME and ELAPSED_COUNT. Errors are only
    /// logged.
    /// </summary>
    public void LogRunDetails(string jobId, int errorCount, int processed, int elapsedTime, int elapsedCount) {
      try {
        INorneniaArchive paa = ConnectNornenia();
        using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
          using var update = dbConn.CreateUpdate(null, tabJob.TableName);
          update.AddCondition(tabJob.ID, ConditionQueryOperator.Equal, jobId);
          update.AddSet(tabJob.LAST_RUN, DateTime.Now);
          update.AddSet(tabJob.STARTED_AT, null);
          update.AddSet(tabJob.ERROR_COUNT, errorCount);
          update.AddSet(tabJob.PROCESSED, processed);
          if (elapsedTime > 0) {
            update.AddSet(tabJob.ELAPSED_TIME, elapsedTime);
            update.AddSet(tabJob.ELAPSED_COUNT, elapsedCount);
          }
          update.Execute();
        }
        log.Info(string.Format("Last run, jobId={0}, errorCount={1}, processed={2}", jobId, errorCount, processed));
      } catch (Exception ex) {
        log.Fatal(string.Format("Job log fatal warning, could no write job last execution, jobId={0}, errorCount={1}, processed={2}", jobId, errorCount, processed), ex);
      }
    }
    #endregion

    #region Set to finished
    /// <summary>
    /// Update [NORNENIA_ARCHIVE_JOB] set LAST_RUN = t, FINISHED = 1, ACTIVE = 0 where ID = jobId
    /// </summary>
    public void SetToFinished(string jobId) {
      // Unlike the other log writers, a failure here is rethrown, so the calling worker learns
      // that the finished state was not stored.
      try {
        INorneniaArchive paa = ConnectNornenia();
        using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
          using var update = dbConn.CreateUpdate(null, tabJob.TableName);
          update.AddCondition(tabJob.ID, ConditionQueryOperator.Equal, jobId);
          update.AddSet(tabJob.LAST_RUN, DateTime.Now);
          update.AddSet(tabJob.FINISHED, 1);
          update.AddSet(tabJob.ACTIVE, 0);
          int result = update.Execute();
        }
        var message = "Job ended: JobId = " + jobId;
        Log(jobId, LogType.Configuration, "JobManager", message);
        log.Info(message);
      } catch (Exception ex) {
        log.Fatal("Job log fatal warning, could no write job execution state (finished), jobId: " + jobId, ex);
        throw;
      }
    }

    /// <summary>
    /// Update [NORNENIA_ARCHIVE_JOB] set LAST_RUN = t, FINISHED = 1, ACTIVE = 0 where ID = jobId, but if no errors the delete the job!
    /// </summary>
    public void SetToFinishedAnDelete(string jobId) {
      // Removes the job from the active list and stops it. The error count is taken from the
      // in-memory description and, when that is zero, from ERROR_COUNT in the database. With
      // errors, the row is kept and marked finished and inactive; with none, the job row and its
      // files are deleted. For example, a job with 0 errors both in memory and in the table is
      // deleted, and Removed makes its loop leave without logging run details.
      JobInfo job = null;
      int errorCount = 0;

      lock (jobsLock) {
        job = FindJobById(jobId);
        if (job != null) {
          jobs.Remove(job);
        }
      }

      if (job != null) {
        try {
          job.CanContinue = false;
          errorCount = job.JobDescLocal.CurErrors;
        } catch (OperationCanceledException) {
          // Expected if the job was cancelled by a shutdown indication
        }
      }

      INorneniaArchive paa = ConnectNornenia();
      using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
        if (errorCount == 0) {
          // The database is consulted only when the in-memory count is zero or the job was not in
          // the active list.
          errorCount = DBAccess.ConvertValue<int>(dbConn.ExecuteTypedScalar(null, "select " + tabJob.ERROR_COUNT.Name + " from " + tabJob.TableName, tabJob.ID.Name, tabJob.ID.DataType, jobId), 0);
        }

        if (errorCount > 0) {
          string message = "Job ended: JobId = " + jobId + " with errors";
          log.Info(message);

          using (var update = dbConn.CreateUpdate(null, tabJob.TableName)) {
            update.AddCondition(tabJob.ID, ConditionQueryOperator.Equal, jobId);
            update.AddSet(tabJob.LAST_RUN, DateTime.Now);
            update.AddSet(tabJob.FINISHED, 1);
            update.AddSet(tabJob.ACTIVE, 0);
            int result = update.Execute();
          }

          Log(jobId, LogType.Configuration, "JobManager", message);
        } else {
          log.Info("Job deleted: JobId = " + jobId);
          // The job was already removed from the list above, so DeleteJob does not find it alive
          // and does not refuse the delete.
          DeleteJob(jobId);
          if (job != null)
            job.Removed = true;
        }

        if (job != null) {
          //Stop the job worker using a fresh thread (that's so we don't shutdown the thread we are running on)
          Task.Run(() => { JobInfo.StopWorker(job); });
        }
      }
    }
    #endregion

    #region SaveJobSettings

    /// <summary>
    /// Update [NORNENIA_ARCHIVE_JOB] set JOB_DATA = t where ID = jobId
    /// </summary>
    public void SaveJobSettings(string jobId, byte[] settings) {
      // Stores the settings blob in JOB_DATA and writes a configuration log entry for each save;
      // database errors reach the caller.
      INorneniaArchive paa = ConnectNornenia();
      using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
        using var update = dbConn.CreateUpdate(null, tabJob.TableName);
        update.AddCondition(tabJob.ID, ConditionQueryOperator.Equal, jobId);
        update.AddSet(tabJob.JOB_DATA, settings);
        int result = update.Execute();
      }
      var message = "Job settings changed: JobId = " + jobId;
      Log(jobId, LogType.Configuration, "JobManager", message);
      log.Info(message);
    }

    /// <summary>
    /// Returns null both when no row matches and when JOB_DATA is null.
    /// </summary>
    public byte[] LoadJobSettings(string jobId) {
      INorneniaArchive paa = ConnectNornenia();
      using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
        using (var dbCmd = dbConn.CreateCommand(null)) {
          dbCmd.CommandText = string.Format("select {0} from {1} where {2}",
              tabJob.JOB_DATA.Name,
              tabJob.TableName,
              dbCmd.AddParameterIn(tabJob.ID, jobId));
          using (var rd = dbCmd.ExecuteReader()) {
            if (rd.Read())
              return DBAccess.GetValue<byte[]>(rd, 0, null);
            else
              return null;
          }
        }
      }
    }
    #endregion

    /// <summary>
    /// Shorthand for Log with LogType.Error that always updates both counters.
    /// </summary>
    public void LogError(string jobId, int errorCount, int processed, string docId, string errorCode, string errorMessage) {
      Log(jobId, LogType.Error, errorCode, errorMessage, errorCount, processed, docId);
    }

    /// <summary>
    /// Inserts one log row and, when errorCount or processed is given, updates those counters on
    /// the job row in the same transaction. Blank inputs are normalised first: a blank jobId
    /// throws, a blank error code becomes the log type's name, and a blank message becomes Unknown
    /// error followed by the code. The entry is mirrored to log4net at a level chosen by the log
    /// type, and any failure, including the blank jobId, is logged as Fatal and not thrown.
    /// </summary>
    public void Log(string jobId, LogType logType, string errorCode, string errorMessage,
        int? errorCount = null, int? processed = null,
        string docId = null) {
      try {

        if (string.IsNullOrWhiteSpace(jobId))
          throw new ArgumentNullException("jobId");

        if (string.IsNullOrWhiteSpace(errorCode))
          errorCode = logType.ToString();

        if (string.IsNullOrWhiteSpace(errorMessage))
          errorMessage = "Unknown error: " + errorCode + "";

        //Update Error_Count or/and Processed
        bool doUpdate = errorCount.HasValue || processed.HasValue;


        INorneniaArchive paa = ConnectNornenia();
        using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
          // A transaction is opened only when counters are updated, so the log row and the
          // counters are committed together; a plain log insert runs without one.
          using (var dbTrans = doUpdate ? dbConn.BeginTransaction() : null) {


            //Cut to fit exact length of field
            if (errorMessage != null) {
              // Cuts the message to the column length read from the metadata; if Len1 were 4000, a
              // 5000 character message would keep its first 4000 characters.
              int len = tabJobLog.ERROR_TEXT.Len1;
              if (errorMessage.Length > len)
                errorMessage = errorMessage.Substring(0, len);
            }

            int logId = dbConn.ExecuteTypedInsert(
                dbTrans,
                paa.DefaultArchiveDBScheme,
                "NORNENIA_ARCHIVE_JOB_LOG",
                "JOB_ID", tabJobLog.JOB_ID.DataType, jobId,
                "LOG_TYPE", tabJobLog.LOG_TYPE.DataType, logType,
                "LOGDATE", tabJobLog.LOGDATE.DataType, DateTime.Now,
                "ERROR_DOC", tabJobLog.ERROR_DOC.DataType, docId,
                "ERROR_TYPE", tabJobLog.ERROR_TYPE.DataType, errorCode,
                "ERROR_TEXT", tabJobLog.ERROR_TEXT.DataType, errorMessage);

            // Only the counters that have values are written; a null errorCount leaves ERROR_COUNT
            // unchanged.
            if (doUpdate) {
              using var update = dbConn.CreateUpdate(dbTrans, tabJob.TableName);
              update.AddConditionEqual(tabJob.ID.Name, tabJob.ID.DataType, jobId);
              if (errorCount != null)
                update.AddSet(tabJob.ERROR_COUNT.Name, tabJob.ERROR_COUNT.DataType, errorCount.Value);
              if (processed != null)
                update.AddSet(tabJob.PROCESSED.Name, tabJob.PROCESSED.DataType, processed.Value);
              int result = update.Execute();
            }

            if (dbTrans is not null)
              dbTrans.Commit();
          }
        }

        // Fatal, Error and Warning map to the matching log4net level, and every other log type is
        // logged at Info.
        switch (logType) {
          case LogType.Fatal:
            log.Fatal(string.Format("Job [{0}], LogType: {1}, ErrorCount: {2}, Processed: {3}, ErrorDoc: {4}, ErrorType: {5}, ErrorText: {6}",
                jobId, logType, errorCount, processed, docId, errorCode, errorMessage));
            break;
          case LogType.Error:
            log.Error(string.Format("Job [{0}], LogType: {1}, ErrorCount: {2}, Processed: {3}, ErrorDoc: {4}, ErrorType: {5}, ErrorText: {6}",
                jobId, logType, errorCount, processed, docId, errorCode, errorMessage));
            break;
          case LogType.Warning:
            log.Warn(string.Format("Job [{0}], LogType: {1}, ErrorCount: {2}, Processed: {3}, ErrorDoc: {4}, ErrorType: {5}, ErrorText: {6}",
                jobId, logType, errorCount, processed, docId, errorCode, errorMessage));
            break;
          default:
            log.Info(string.Format("Job [{0}], LogType: {1}, ErrorCount: {2}, Processed: {3}, ErrorDoc: {4}, ErrorType: {5}, ErrorText: {6}",
                jobId, logType, errorCount, processed, docId, errorCode, errorMessage));
            break;
        }

      } catch (Exception ex) {
        log.Fatal(string.Format("Job Log failure!! Log: [{0}], LogType: {1}, ErrorCount: {2}, Processed: {3}, ErrorDoc: {4}, ErrorType: {5}, ErrorText: {6}",
            jobId, logType, errorCount, processed, docId, errorCode, errorMessage), ex);
      }
    }

    /// <summary>
    /// 1) Sets job to inactive
    /// 2) Stops loop
    /// Real clean up is done asynchronously!
    /// </summary>
    /// <param name="job"></param>
    public void SetInactive(JobInfo job, bool? finished) {
      // Stores ACTIVE 0, and FINISHED too when a value is given, logs the change, then removes the
      // job from the active list and cancels it. The wait for the thread and the worker shutdown
      // run on a separate task because the usual caller is the job's own schedule thread, which
      // sets its finished event only after this call returns.
      INorneniaArchive paa = ConnectNornenia();
      using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
        if (finished.HasValue) {
          dbConn.ExecuteUpdate(null, paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB", tabJob.ID.Name, job.JobId,
              tabJob.FINISHED.Name, finished.Value, tabJob.ACTIVE.Name, 0);
        } else {
          dbConn.ExecuteUpdate(null, paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB", tabJob.ID.Name, job.JobId,
              tabJob.ACTIVE.Name, 0);
        }
      }
      Log(job.JobId, LogType.Configuration, "JobManager", "Job inactivated, JobId: " + job.JobId);

      lock (jobsLock) {
        var jobInfo = FindJobById(job.JobId);
        if (jobInfo != null) {
          //Remove job from jobs dictionary, we want exit job loop && dispose job
          jobs.Remove(jobInfo);
          job.CanContinue = false;
          //Stop the job worker using a fresh thread (that's so we don't shutdown the thread we are running on)
          Task.Run(() => {
            try {
              WaitAndUnload(jobInfo);
            } catch (AppDomainUnloadedException) { }
          });
        }
      }
    }

    /// <summary>
    /// Get existing job log
    /// </summary>
    /// <param name="jobId"></param>
    /// <returns></returns>
    public List<LogEntry> GetLog(string jobId) {
      // Returns every log entry of the job without filtering or paging.
      return GetLogFiltered(jobId, null, null);
    }

    public List<LogEntry> GetLogFiltered(string jobId, List<SearchParam> searchParams, SearchPaging searchPaging) {
      // Builds log entries from the selected columns, with defaults of 1 for Id, the call time for
      // Time, empty strings for text, and 0 for LogType. A missing table or column right after
      // installation is handled by creating the tables and querying once more; every other error
      // is returned to the client as a fault.
      try {
        var nornenia = ConnectNornenia();

        var now = DateTime.Now;
        List<LogEntry> performGetLogFiltered() {
          var impl = new List<LogEntry>();
          using (NorneniaDBConnection dbConn = nornenia.GetDbConnectionDefaultArchive()) {
            using (NorneniaDBCommand cmdSelect = GetLogFilteredCmd(dbConn, null, jobId, searchParams, searchPaging, false)) {
              using (IDataReader reader = cmdSelect.ExecuteReader()) {
                while (reader.Read()) {
                  var entry = new LogEntry();
                  entry.Id = DBAccess.ConvertValue<int>(reader, 0, 1);
                  entry.Time = DBAccess.GetValue<DateTime>(reader, 1, now);
                  entry.Document = DBAccess.GetValue<string>(reader, 2, string.Empty);
                  entry.ErrorType = DBAccess.GetValue<string>(reader, 3, string.Empty);
                  entry.ErrorText = DBAccess.GetValue<string>(reader, 4, string.Empty);
                  entry.LogType = (LogType)DBAccess.ConvertValue<int>(reader, 5, 0);
                  impl.Add(entry);
                }
              }
            }
          }
          return impl;
        }

        try {
          return performGetLogFiltered();
        } catch (NorneniaDBException ex) {
          if (ex.IsColumnNotFoundException() || ex.IsObjectNotFoundException()) {
            //This can happen after installation prior to starting the jobs
            var paa = ConnectNornenia();
            EnsureJobTables(paa);
            return performGetLogFiltered();
          } else
            throw;
        }
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "GetLog for jobId=" + jobId);
      }
    }

    public int GetLogCountFiltered(string jobId, List<SearchParam> searchParams) {
      // Counts the job's log entries under the same filters, with the same one-time table creation
      // when the table or a column is missing.
      try {
        var nornenia = ConnectNornenia();
        int performGetLogCount() {
          using (NorneniaDBConnection dbConn = nornenia.GetDbConnectionDefaultArchive()) {
            using (NorneniaDBCommand cmdSelect = GetLogFilteredCmd(dbConn, null, jobId, searchParams, null, true)) {
              return Convert.ToInt32(cmdSelect.ExecuteScalar());
            }
          }
        }
        try {
          return performGetLogCount();
        } catch (NorneniaDBException ex) {
          if (ex.IsColumnNotFoundException() || ex.IsObjectNotFoundException()) {
            //This can happen after installation prior to starting the jobs
            var paa = ConnectNornenia();
            EnsureJobTables(paa);
            return performGetLogCount();
          } else
            throw;
        }
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "GetLog for jobId=" + jobId);
      }
    }

    /// <summary>
    /// Translates LogEntry property names in the filters and in the sort order into column names,
    /// then always adds JOB_ID equal to the job id. Without a sort order the results are ordered by
    /// ID. The caller's searchPaging object is changed in place, an unknown property name throws
    /// ArgumentException, and a count query selects only ID and ignores paging.
    /// </summary>
    private NorneniaDBCommand GetLogFilteredCmd(NorneniaDBConnection dbConn, IDbTransaction transaction, string jobId, 
      List<SearchParam> searchParams, SearchPaging searchPaging, bool getCount) {
      // Make search params unique
      var uniqueSearchParams = searchParams == null ? new List<SearchParam>() : new List<SearchParam>(searchParams.Count);
      if (searchParams != null) {
        uniqueSearchParams = searchParams.Select(p => new SearchParam(OverrideJobLogColumnName(p.Name), p.Not, p.SearchOp, p.Value)).ToList();
      }
      uniqueSearchParams.Add(new SearchParam(tabJobLog.JOB_ID.Name, false, SearchOperator.Equal, jobId));

      if (!getCount && searchPaging != null) {
        if (searchPaging.Order == null || searchPaging.Order.Count == 0) {
          searchPaging.Order = new List<SearchOrder>() { new SearchOrder(tabJobLog.ID.Name, true) };
        } else {
          searchPaging.Order = searchPaging.Order.Select(o => new SearchOrder(OverrideJobLogColumnName(o.Column), o.Ascending)).ToList();
        }
      }

      string[] select = getCount ? new string[] { "ID" }
        : new string[] { "ID", "LOGDATE", "ERROR_DOC", "ERROR_TYPE", "ERROR_TEXT", "LOG_TYPE" };
      return DBAccess.NorneniaDBCommandBuilder.SelectCommand(dbConn, transaction,
          select, tabJobLog.TableName,
          uniqueSearchParams.ToArray(), tabJobLog.additionalColumns, searchPaging, getCount);
    }

    /// <summary>
    /// Maps LogEntry property names to log table columns; for example, Time becomes LOGDATE and
    /// Document becomes ERROR_DOC.
    /// </summary>
    private string OverrideJobLogColumnName(string name) {
      switch (name) {
        case nameof(LogEntry.Id):
          return tabJobLog.ID.Name;
        case nameof(LogEntry.LogType):
          return tabJobLog.LOG_TYPE.Name;
        case nameof(LogEntry.ErrorText):
          return tabJobLog.ERROR_TEXT.Name;
        case nameof(LogEntry.Time):
          return tabJobLog.LOGDATE.Name;
        case nameof(LogEntry.ErrorType):
          return tabJobLog.ERROR_TYPE.Name;
        case nameof(LogEntry.Document):
          return tabJobLog.ERROR_DOC.Name;
        default:
          throw new ArgumentException("Unknown log column '" + name + "'", nameof(name));
      }
    }

    public void ClearLog(string jobId) {
      try {
        var paa = ConnectNornenia();
        // Deletes all log rows of the job and resets ERROR_COUNT to 0 in one transaction, so both
        // change or neither does.
        using (var dbConn = paa.GetDbConnectionDefaultArchive())
        using (var dbTrans = dbConn.BeginTransaction()) {
          var log = dbConn.ExecuteDelete(dbTrans,
              paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB_LOG",
              "JOB_ID", jobId);

          var jbx = dbConn.ExecuteUpdate(dbTrans,
              paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB", "ID", jobId,
              "ERROR_COUNT", 0);

          dbTrans.Commit();
        }
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "ClearLog for jobId= " + jobId);
      }
    }
    public void ClearLogIfOlder(string jobId, DateTime time) {
      try {
        // Deletes the job's log rows in batches of at most 5000, each in its own transaction, for
        // at most 1000 batches, which is 5,000,000 rows per call. For example, 12,000 matching
        // rows are removed as 5000, 5000 and 2000, and the short last batch ends the loop. Errors
        // are only logged, because this runs inside the schedule loop.
        var paa = ConnectNornenia();
        using (var dbConn = paa.GetDbConnectionDefaultArchive()) {
          using (var dbCmd = dbConn.CreateCommand(null)) {
            var prmJobId = dbCmd.AddParameterIn(tabJobLog.JOB_ID, jobId);
            var prmLogDate = dbCmd.AddParameterIn(tabJobLog.LOGDATE, time);
            int TopOrLimitRowsCount = 5000;
            // SQL Server limits the batch with DELETE TOP; the other dialect limits it with
            // ROWNUM.
            if (dbCmd.IsMSSQL) {
              dbCmd.CommandText = $"DELETE TOP ({TopOrLimitRowsCount}) FROM {tabJobLog.TableName} WHERE {prmJobId} AND {prmLogDate}";
            } else {
              dbCmd.CommandText = $"DELETE FROM {tabJobLog.TableName} WHERE {prmJobId} AND {prmLogDate} AND ROWNUM <= {TopOrLimitRowsCount}";
            }

            for (int iCount = 0; iCount < 1000; iCount++) {
              using (var dbTrans = dbConn.BeginTransaction()) {
                dbCmd.Transaction = dbTrans;

                var rowCount = dbCmd.ExecuteNonQuery();
                log.Info($"ClearLogIfOlder: JobId: {jobId}, TopOrLimitRowsCount: {TopOrLimitRowsCount}, Tolower JobId: {jobId}, LogDateTime: {time}, iCount: {iCount}, Deleted rows :{rowCount}");
                // A batch that deleted nothing is not committed; disposing the transaction rolls
                // it back.
                if( rowCount > 0) {
                  dbTrans.Commit();
                }
                if (rowCount < TopOrLimitRowsCount)
                  break;
              }
            }
          }
        }
      } catch (Exception ex) {
        log.WarnFormat("Can not clear old logs, JobId: {0}, Message: {1}", jobId, ex.Message);
      }
    }

    /// <summary>
    /// Return all jobs of a product with their current status
    /// </summary>
    public List<JobDescription> ListAllJobs(Product norneniaProduct) {
      try {
        // Product.Any reads every row; any other product is filtered on the PRODUCT column by its
        // enum name.
        object[] jobQuery = norneniaProduct == Product.Any ? null : new object[] { "PRODUCT", norneniaProduct.ToString() };
        var listJobs = ReadJobs_internal(jobQuery);

        var listRunningJobs = ListRunningJobs(norneniaProduct);

        foreach (var job in listJobs) {
          var runningJob = listRunningJobs.Find(j => string.Equals(j.JobId, job.JobId, StringComparison.InvariantCultureIgnoreCase));
          // The status computed from the database is replaced with the in-memory one, so a job
          // missing from the active list is reported as Off.
          job.Status = runningJob == null ? JobStatus.Off : runningJob.Status;
        }
        return listJobs;
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, $"ListAllJobs norneniaProduct={norneniaProduct}");
      }
    }

    public List<JobDescription> ListRunningJobs(Product norneniaProduct) {
      // Returns the local description of every job whose thread is alive, filtered by product; a
      // job whose state cannot be read is logged and left out.
      try {
        lock (jobsLock) {
          var rv = new List<JobDescription>();
          foreach (var job in jobs) {
            try {
              if (job.IsAlive)
                if (norneniaProduct == Product.Any || job.ProductType == norneniaProduct)
                  rv.Add(job.JobDescLocal);
            } catch (Exception ex) {
              log.Warn("Could not generate job status for: " + job.JobId, ex);
            }
          }
          return rv;
        }
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, $"ListRunningJobs norneniaProduct={norneniaProduct}");
      }
    }

    /// <summary>
    /// Start existing job if not started
    /// </summary>
    /// <param name="jobId"></param>
    public void StartJobImmediately(string jobId) {
      // Runs the job right away: a waiting job is woken, a running job is stopped and started
      // again, and a job not yet started is started with a forced first run.
      StartJobInternal(jobId, true);
    }

    /// <summary>
    /// Starts a job that is not active in this manager; a job that is already alive is rejected.
    /// </summary>
    public void StartJob(string jobId) {
      StartJobInternal(jobId, false);
    }

    /// <summary>
    /// Refuses to start after StopJobs. Everything else runs under jobsLock: an alive job is either
    /// woken, or restarted through StopJob, or rejected, depending on runImmediately and IsRunning;
    /// a job in the list that is no longer alive is removed and its worker stopped. The row is then
    /// read again and a new JobInfo is started and added.
    /// </summary>
    private void StartJobInternal(string jobId, bool runImmediately) {
      if (ShutDown) {
        throw JobFault.CreateFault(JobFaultStatus.NotAllowed, "Job", "Job can not be started because jobManager is expired and will be recreated most likely. JobID: " + jobId + ". Pleas Restart job manager and retry..");
      }

      string jobName = null;

      try {
        lock (jobsLock) {
          var job = FindJobById(jobId);
          if (job != null && job.IsAlive) {
            if (runImmediately) {
              //One time job may be trying to stop for some time, but we have to ignore this because there can be new schedule for this job
              if (!job.IsRunning) {
                try {
                  job.ForceRunNow();
                  AttentionPleaseEvent.Set();
                  // Set followed by Reset wakes the loops that are currently waiting without
                  // leaving the event signalled.
                  AttentionPleaseEvent.Reset();
                  return;
                } catch (Exception ex) {
                  log.Warn("Suppressed exception trying to wake job " + jobId + " to run immediately", ex);
                }
              }
              //Job is still running, terminate it and start new
              StopJob(jobId);
              job = null;
            } else {
              //One time job should not be started more then once
              jobName = job.JobName;
              throw new ArgumentException(string.Format("Job Id={0} is already running", jobId));
            }
          }

          if (job != null) {
            jobs.Remove(job);
            JobInfo.StopWorker(job);
          }

          object[] jobQuery = new object[] { "ID", jobId };
          // The row is read again here, so the new worker gets the stored settings, schedules and
          // counters.
          var j = ReadJobs_internal(jobQuery).FirstOrDefault();
          if (j == null)
            throw new KeyNotFoundException(string.Format("No job with id = {0}", jobId));
          jobName = j?.JobName;
          var newJob = StartJob(j, runImmediately);
          jobs.Add(newJob);
        }
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "StartJob for jobId=" + jobId + " With name = " + (jobName ?? "unknown"));
      }
    }


    /// <summary>
    /// Stop job before finish
    /// </summary>
    /// <param name="jobId"></param>
    public bool StopJob(string jobId) {
      // Returns false when the job is not in the active list. Otherwise it marks the job removed,
      // cancels its loop, wakes the waiting loops and takes the job off the list under the lock,
      // then waits for the thread and stops the worker after releasing the lock.
      try {
        JobInfo job = null;

        lock (jobsLock) {

          job = FindJobById(jobId);
          if (job == null) {
            return false;
          }

          if (!job.ScheduleCancellationToken.IsCancellationRequested) {
            try {
              job.Removed = true;
              job.CanContinue = false;
            } catch (Exception) { }

            job.ScheduleCancellationToken.Cancel();
          }
          AttentionPleaseEvent.Set();
          AttentionPleaseEvent.Reset();
          var result = jobs.Remove(job);
        }
        // threadFinishedName is read here, after the job has already left the list.
        WaitAndUnload(job, job.threadFinishedName);
        return true;
      } catch (AppDomainUnloadedException) {
        return true;
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "WorkerStop for jobId=" + jobId);
      }
    }

    private void WaitAndUnload(JobInfo job, string threadFinishedName = null) {
      // Waits up to 60 seconds for the job's schedule thread to signal its finished event, then
      // cancels the loop, drops the thread reference and stops the worker. Failures other than an
      // unloaded app domain are returned as a fault.
      try {
        if (job == null)
          return;

        // Thread is not created if StartJob() fails
        if (threadFinishedName == null)
          threadFinishedName = JobInfo.GetThreadFinishedName(job);

        // give the thread a while before stopping it
        bool isMutexCreated;
        // With a null name this creates a new unnamed event that nobody else holds, so the created
        // flag is true and no wait takes place.
        var finished = new EventWaitHandle(true, EventResetMode.ManualReset, threadFinishedName, out isMutexCreated);
        // A created flag of false means the thread's event already exists, so this waits for the
        // thread to finish, up to 60 seconds.
        if (!isMutexCreated)
          _ = finished.WaitOne(60000);

        Thread.Sleep(10);
        job.KillIfThreadAlive();
        JobInfo.StopWorker(job);
      } catch (AppDomainUnloadedException) { }
      catch (Exception ex) {
        throw LogAndCreateFault(ex, "WorkerStop for jobId=" + job?.JobId);
      }
    }

    public bool DeleteJob(string jobId) {
      // Refuses to delete a job whose thread is alive; a job in the list that is not alive is
      // removed and its worker stopped. The job row is then deleted and the job's file directory
      // removed; a failure to delete files is only logged.
      try {
        JobInfo job = null;
        lock (jobsLock) {
          job = FindJobById(jobId);
          if (job != null) {
            if (job.IsAlive)
              throw new Exception(string.Format("Can not destroy active job, JobId: {0}", job.JobId));
            jobs.Remove(job);
            JobInfo.StopWorker(job);
          }
        }

        INorneniaArchive paa = ConnectNornenia();
        int res = 0;
        using (var dbConn = paa.GetDbConnectionDefaultArchive()) {
          res = dbConn.ExecuteDelete(null, paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB", "ID", jobId);
        }

        try {
          JobFileDelete(jobId, null);
        } catch (Exception ex) {
          log.WarnFormat("Target files not deleted after Job removal, Job: {0}, Message: {1}", jobId, ex.Message);
        }

        // True when the delete removed at least one row; an unknown id gives false.
        return res >= 1;
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "DeleteJob for jobId=" + jobId);
      }
    }

    #region File management
    /// <summary>
    /// The JobFiles folder under the application base directory, created on first use.
    /// </summary>
    public static string GetJobFilesDirectory() {
      string rv = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JobFiles");
      if (!Directory.Exists(rv))
        Directory.CreateDirectory(rv);
      return rv;
    }

    /// <summary>
    /// Removes dots and dashes and keeps only the last path part, so the id cannot point outside
    /// JobFiles; for example, a/../b becomes a//b and then b. When allowCreate is false and the
    /// folder does not exist, null is returned.
    /// </summary>
    public static string GetJobFilesDirectory(string jobId, bool allowCreate) {
      string path = jobId.Replace(".", "");
      path = path.Replace("-", "");
      path = Path.GetFileName(path);
      string rv = Path.Combine(GetJobFilesDirectory(), path);
      if (!Directory.Exists(rv)) {
        if (allowCreate) {
          var dir = Directory.CreateDirectory(rv);
        } else {
          return null;
        }
      }

      return rv;
    }

    /// <summary>
    /// Resolves the full path and requires it to stay inside the job folder. For example, ..\x
    /// resolves outside the folder and throws ArgumentException, and an empty name resolves to the
    /// folder itself, whose length equals baseDir and is rejected. Returns null when the folder is
    /// missing and may not be created.
    /// </summary>
    public static string GetJobFilePath(string jobId, string fileName, bool allowCreateDirectory) {

      string dir = GetJobFilesDirectory(jobId, allowCreateDirectory);
      if (string.IsNullOrEmpty(dir)) {
        return null;
      }

      // The trailing separator makes the prefix test match whole folder names, so a sibling folder
      // whose name begins with the same characters does not pass.
      string baseDir = Path.GetFullPath(dir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
      string rv = Path.GetFullPath(Path.Combine(baseDir, fileName));
      if (!rv.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase) || rv.Length == baseDir.Length) {
        throw new ArgumentException(string.Format("Invalid job file name '{0}'", fileName), nameof(fileName));
      }

      return rv;
    }
    #endregion

    /// <summary>
    /// Get job, null if not found
    /// </summary>
    /// <param name="jobId"></param>
    public JobDescription GetJob(string jobId) {
      // Returns null for an unknown id; for a known job the status comes from the active list and
      // is Off when the job is not there.
      try {
        object[] jobQuery = new object[] { "ID", jobId };
        var rv = ReadJobs_internal(jobQuery).FirstOrDefault();
        if (rv != null) {
          JobDescription tmp = ListRunningJobs(Product.Any).Find(j => String.Equals(j.JobId, rv.JobId, StringComparison.InvariantCultureIgnoreCase));
          rv.Status = tmp == null ? JobStatus.Off : tmp.Status;
        }

        return rv;
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "GetJob for jobId=" + jobId);
      }
    }

    /// <summary>
    /// Returns one pair per log type present for the job, holding that type and its number of
    /// entries.
    /// </summary>
    public List<(LogType, int)> GetLogTypes(string jobId) {
      try {
        List<(LogType, int)> rv = new();

        var paa = ConnectNornenia();

        using (var dbConn = paa.GetDbConnection(paa.DefaultArchive))
        using (var cmdSelect = dbConn.CreateCommand(null)) {
          cmdSelect.CommandText = "select LOG_TYPE, COUNT(ID) from " + tabJobLog.TableName
                + " where JOB_ID = " + cmdSelect.AddParameterIn("JOB_ID", DbType.AnsiString, jobId, 50) +
                " group by LOG_TYPE";

          using (var reader = cmdSelect.ExecuteReader()) {
            while (reader.Read()) {
              LogType logType = (LogType)DBAccess.ConvertValue<int>(reader, 0, 0);
              int count = DBAccess.ConvertValue<int>(reader, 1, 0);
              rv.Add((logType, count));
            }
          }
        }
        return rv;
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "GetLogTypes for jobId=" + jobId);
      }
    }

    public void SetJobStatus(string jobId, bool active) {
      // Only the ACTIVE flag in the database changes; a JobInfo that is already running is not
      // started or stopped here. An id that matches no row throws KeyNotFoundException, which is
      // returned as a fault.
      try {
        var paa = ConnectNornenia();
        using (var dbConn = paa.GetDbConnection(paa.DefaultArchive)) {
          if (0 >= dbConn.ExecuteUpdate(null, paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB", tabJob.ID.Name, jobId, tabJob.ACTIVE.Name, active ? 1 : 0))
            throw new KeyNotFoundException(string.Format("Failed when changing job status, job not found Id: {0}", jobId));
        }

        Log(jobId, LogType.Configuration, "JobManager", "Job status changed, JobId: " + jobId + ", Active: " + (active ? string.Empty : "false") + "");
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, string.Format("Failed when changing job status, job not found Jobid: {0}, IsActive: {1}", jobId, active));
      }
    }

    /// <summary>
    /// Create nev job
    /// </summary>
    /// <returns>create job id</returns>
    public string CreateJob(JobDescription job) {
      try {
        // Any JobId already set on the description is replaced by a new guid in the N format, 32
        // hex digits with no dashes.
        job.JobId = Guid.NewGuid().ToString("N");
        SaveJob(job, change: false);

        return job.JobId;
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "CreateJob");
      }
    }

    /// <summary>
    /// Update existing job 
    /// </summary>

    public void UpdateJob(JobDescription job) {
      // A missing id is rejected before any database access.
      try {
        if (string.IsNullOrEmpty(job.JobId)) {
          throw new ArgumentNullException("job.JobId", "Job ID not fount in properties for update");
        }
        SaveJob(job, change: true);
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "UpdateJob for jobId=" + job.JobId);
      }
    }

    /// <summary>
    /// Matches ids ignoring case; callers hold jobsLock while they use the result.
    /// </summary>
    private JobInfo FindJobById(string jobId) {
      foreach (var j in jobs) {
        if (string.Equals(j.JobId, jobId
            , StringComparison.InvariantCultureIgnoreCase))
          return j;
      }
      return null;
    }

    /// <summary>
    /// Reads LOCKDATE and returns true when the job is not locked; with lockJob true it also locks
    /// the row for 30 minutes from now. SaveJob calls it with false, so there it only checks.
    /// </summary>
    private bool LockJob(INorneniaArchive paa, DBConnectionLogger dbConn, IDbTransaction dbTran, string jobId, bool lockJob) {
      string sqlstr = string.Format("select LOCKDATE from {0}.{1} where ID = :ID"
          , paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB");

      object oLockdate = dbConn.ExecuteScalar(dbTran, sqlstr
          , tabJob.ID.Name, jobId);

      if (false == IsJobLocked(oLockdate)) {
        if (lockJob) {
          dbConn.ExecuteUpdate(dbTran, paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB",
              tabJob.ID.Name, jobId,
              tabJob.LOCKDATE.Name, DateTime.Now.AddMinutes(30));
        }
        return true;
      } else {
        return false;
      }
    }

    /// <summary>
    /// A lock counts only while its time lies in the future; for example, a LOCKDATE of 10:30
    /// checked at 10:00 is locked, and the same value checked at 10:31 is not.
    /// </summary>
    private bool IsJobLocked(object olockDate) {
      if (olockDate == null || DBNull.Value == olockDate)
        return false;

      DateTime dlockDate = Convert.ToDateTime(olockDate);
      DateTime dnow = DateTime.Now;

      return (dlockDate > dnow);
    }

    /// <summary>
    /// Writes a complete job row and its schedules in one transaction inside a logged script. An
    /// update is refused while the job's thread is alive and fails with KeyNotFoundException when
    /// no row matches. Both insert and update reset ERROR_COUNT to 0 and clear LAST_RUN and
    /// LOCKDATE.
    /// </summary>
    private void SaveJob(JobDescription job, bool change) {
      if (change) {
        int activeCount = 0;
        lock (jobsLock) {
          // Counts only live JobInfo objects with this id, so a job that has stopped may be
          // edited.
          activeCount = jobs.Where(j => { return j.IsAlive ? j.JobId == job.JobId : false; }).Count();
        }
        if (activeCount > 0) {
          throw new ArgumentException(String.Format("Update job({0}) failed - in try of update existing job that is running", job.JobName));
        }
      }

      if (string.IsNullOrEmpty(job.JobName)) {
        throw new ArgumentException("Job name can not be empty", "JobName");
      }

      INorneniaArchive paa = ConnectNornenia();

      // A ModifiedBy of 0 means none was given; it becomes the jobs user's id, which
      // ConnectNornenia has just loaded, or 1.
      if (job.ModifiedBy == 0) {
        job.ModifiedBy = _jobsUser != null ? _jobsUser.Id : 1;
      }

      using (var dbConn = paa.GetDbConnectionLoggerDefaultArchive(SetupType.DataUpdate))
      using (var dbTran = dbConn.BeginTransaction())
      using (var scrLogger = dbConn.Factory.BeginScript(ScriptType.UpdateJobDefinition)) {

        bool success = false;
        try {

          if (change) {
            bool b = LockJob(paa, dbConn, dbTran, job.JobId, false);

            using (var cmdup = dbConn.CreateUpdateLogger(dbTran, tabJob.TableName)) {
              cmdup.AddCondition(tabJob.ID, ConditionQueryOperator.Equal, job.JobId);

              cmdup.AddSet(tabJob.NAME, job.JobName);
              cmdup.AddSet(tabJob.PRODUCT, job.Product.ToString());
              cmdup.AddSet(tabJob.JOB_TYPE, job.JobType.ToString());
              cmdup.AddSet(tabJob.JOB_CLASS, job.JobClass);
              cmdup.AddSet(tabJob.JOB_APPBASE, job.AppBase);
              cmdup.AddSet(tabJob.JOB_APPCONFIG, job.AppConfig);
              cmdup.AddSet(tabJob.JOB_DATA, job.Settings);
              cmdup.AddSet(tabJob.ERROR_COUNT, 0);
              cmdup.AddSet(tabJob.ERROR_MAX, job.MaxErrors);
              cmdup.AddSet(tabJob.LAST_RUN, DBNull.Value);
              cmdup.AddSet(tabJob.FINISHED, job.Finished ? 1 : 0);
              cmdup.AddSet(tabJob.ACTIVE, job.Active ? 1 : 0);
              cmdup.AddSet(tabJob.PROCESSED, job.Processed);
              cmdup.AddSet(tabJob.LOCKDATE, DBNull.Value);
              cmdup.AddSet(tabJob.TENANT_ID, job.Tenant);
              cmdup.AddSet(tabJob.MODIFIED_BY, job.ModifiedBy);
              cmdup.AddSet(tabJob.MODIFIED_AT, DateTime.Now);

              int result = cmdup.Execute();
              if (result < 1)
                throw new KeyNotFoundException(string.Format("Job not found to update, jobId = {0}", job.JobId));
            }
          } else {
            using (var cmdin = dbConn.CreateInsertLogger(dbTran, tabJob.TableName)) {

              cmdin.AddValue(tabJob.ID, job.JobId);
              cmdin.AddValue(tabJob.NAME, job.JobName);
              cmdin.AddValue(tabJob.PRODUCT, job.Product.ToString());
              cmdin.AddValue(tabJob.JOB_TYPE, job.JobType.ToString());
              cmdin.AddValue(tabJob.JOB_CLASS, job.JobClass);
              cmdin.AddValue(tabJob.JOB_APPBASE, job.AppBase);
              cmdin.AddValue(tabJob.JOB_APPCONFIG, job.AppConfig);
              cmdin.AddValue(tabJob.JOB_DATA, job.Settings);
              cmdin.AddValue(tabJob.ERROR_COUNT, 0);
              cmdin.AddValue(tabJob.ERROR_MAX, job.MaxErrors);
              cmdin.AddValue(tabJob.LAST_RUN, DBNull.Value);
              cmdin.AddValue(tabJob.FINISHED, job.Finished ? 1 : 0);
              cmdin.AddValue(tabJob.ACTIVE, job.Active ? 1 : 0);
              cmdin.AddValue(tabJob.PROCESSED, job.Processed);
              cmdin.AddValue(tabJob.LOCKDATE, DBNull.Value);
              cmdin.AddValue(tabJob.TENANT_ID, job.Tenant);
              cmdin.AddValue(tabJob.MODIFIED_BY, job.ModifiedBy);
              cmdin.AddValue(tabJob.MODIFIED_AT, DateTime.Now);

              int result = cmdin.Execute();
            }
          }

          // Runs inside the same transaction, so the job row and its schedules are committed
          // together or not at all.
          SaveSchedule(job, paa, dbConn, dbTran, change);

          dbTran.Commit();

          string message = change ?
              "Job updated: JobId = " + job.JobId :
              "Job created: JobId = " + job.JobId;

          Log(job.JobId, LogType.Configuration, "JobManager", message);

          scrLogger.CommitScript();
          success = true;
        } catch (Exception ex) {

          // The flag keeps a script that was committed from being marked as failed.
          if (!success) {
            scrLogger.SetAsFailed(ex.ToString());
          }

          throw;
        }
      }
    }

    /// <summary>
    /// Writes one schedule row per DailySchedule, deleting the job's old rows first when clearFirst
    /// is set. A null list writes nothing; a description read by ReadJobs_internal that had no rows
    /// carries DailySchedule.Always, and saving it stores that schedule as a row.
    /// </summary>
    private void SaveSchedule(JobDescription job, INorneniaArchive paa, DBConnectionLogger dbConn, IDbTransaction tran, bool clearFirst) {
      using (var cmd = dbConn.CreateCommandLogger(tran)) {
        if (clearFirst) {
          using (var cmdDel = dbConn.CreateCommandLogger(tran)) {
            cmdDel.CommandText = string.Format("delete from {0}.{1} where JOB_ID = {2}",
                paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB_SCHEDULE",
                cmdDel.AddParameterIn("JOB_ID", DbType.AnsiString, job.JobId, 50));
            cmdDel.ExecuteNonQuery();
          }

        }
        // The insert command is prepared once; only the parameter values change per schedule.
        cmd.CommandText = string.Format(@"insert into {0}.{1}( JOB_ID, DAY, STARTTIME, STOPTIME, RECURSECONDS) "
                + " values ( {2}, {3}, {4}, {5}, {6})",
            paa.DefaultArchiveDBScheme, "NORNENIA_ARCHIVE_JOB_SCHEDULE",
            cmd.AddParameterIn(tabJobSchedule.JOB_ID),
            cmd.AddParameterIn(tabJobSchedule.DAY),
            cmd.AddParameterIn(tabJobSchedule.STARTTIME),
            cmd.AddParameterIn(tabJobSchedule.STOPTIME),
            cmd.AddParameterIn(tabJobSchedule.RECURSECONDS));

        // Parameter 0 is the job id and stays the same for every row.
        cmd.SetParamValue(0, job.JobId);

        if (job.Schedules != null) {
          foreach (var schedule in job.Schedules) {
            cmd.SetParamValue(1, schedule.ScheduleDays.ToString());
            cmd.SetParamValue(2, schedule.StartTime.AsString);
            cmd.SetParamValue(3, schedule.StopTime.AsString);
            cmd.SetParamValue(4, schedule.RecurSeconds);
            cmd.ExecuteNonQuery();
          }
        }

      }
    }

    /// <summary>
    /// Called from the schedule thread through CloseJobRun when its loop ends.
    /// </summary>
    internal void RemoveJob(JobInfo job) {
      lock (jobsLock) {
        jobs.Remove(job);
      }
    }

    /// <summary>
    /// Writes a chunk of a job file, creating the job folder when needed. An offset of -1 appends
    /// at the end. Append mode allows seeking only at or after the existing end, so an offset
    /// before the current length throws and is returned as a fault.
    /// </summary>
    public void JobFileAdd(string jobId, string name, byte[] data, long offset) {
      try {
        if (string.IsNullOrEmpty(jobId))
          throw new ArgumentNullException("jobId");

        using (FileStream fs = File.Open(GetJobFilePath(jobId, name, true), FileMode.Append, FileAccess.Write, FileShare.Read)) {
          if (offset != -1)
            fs.Position = offset;

          fs.Write(data, 0, data.Length);
        }
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "JobFileAdd for jobId=" + jobId + ", name=" + name);
      }
    }

    /// <summary>
    /// Compares the file's MD5 with the given checksum; a missing file or an invalid checksum
    /// string ends as a fault instead of false.
    /// </summary>
    public bool JobFileVerify(string jobId, string name, string checksum) {
      try {
        string fn = GetJobFilePath(jobId, name, true);
        var check = new Md5Value(checksum);
        var cur = Md5Value.CreateMD5(fn);
        return (cur == check);
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "JobFileVerify for jobId=" + jobId+ ", name=" + name);
      }

    }

    /// <summary>
    /// A null or empty jobId does nothing. With no name, the whole job folder and its contents are
    /// deleted; with a name, only that file, and a missing file is not an error.
    /// </summary>
    public void JobFileDelete(string jobId, string name) {
      try {
        if (string.IsNullOrEmpty(jobId)) {
          return;
        }

        if (string.IsNullOrEmpty(name)) {
          // Delete directory and its content

          string dir = GetJobFilesDirectory(jobId, false);
          if (!string.IsNullOrEmpty(dir)) {
            if (Directory.Exists(dir)) {
              Directory.Delete(dir, true);
            }
          }
        } else {
          // Delete single file
          string fileName = GetJobFilePath(jobId, name, false);
          if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName)) {
            File.Delete(fileName);
          }
        }
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "JobFileDelete for jobId=" + jobId+ ", name=" + name);
      }
    }

    /// <summary>
    /// Reads at most length bytes starting at offset with a single Read. The array is shortened to
    /// the bytes actually read; for example, length 4096 with 100 bytes left gives a 100-byte
    /// array, and an offset at or past the end gives an empty one.
    /// </summary>
    public byte[] JobFileGet(string jobId, string name, long offset, int length) {
      try {
        string fileName = GetJobFilePath(jobId, name, true);
        byte[] rv = new byte[length];
        using (FileStream fs = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.Read)) {
          fs.Position = offset;
          int len = fs.Read(rv, 0, length);
          if (len < length) {
            Array.Resize(ref rv, len);
          }
        }
        return rv;
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "JobFileGet for jobId=" + jobId+ ", name=" + name);
      }
    }

    /// <summary>
    /// Lists the top-level files of the job folder with their sizes; a missing folder gives an
    /// empty array.
    /// </summary>
    public JobFile[] JobFileList(string jobId) {
      try {
        string dir = GetJobFilesDirectory(jobId, false);
        var rv = new List<JobFile>();
        if (!string.IsNullOrEmpty(dir)) {
          DirectoryInfo d = new DirectoryInfo(dir);
          foreach (var f in d.GetFiles()) {
            var item = new JobFile();
            item.Name = f.Name;
            item.Size = f.Length;
            rv.Add(item);
          }
        }

        return rv.ToArray();
      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "JobFilesList for jobId=" + jobId);
      }
    }

    public string JobsGetProgress(string jobId) {
      // An id that is not in the active list throws KeyNotFoundException. The progress call to the
      // worker happens after the lock is released, and it returns null when the worker has no
      // progress support.
      try {
        JobInfo job;
        lock (jobsLock) {
          job = FindJobById(jobId);
          if (job == null) {
            throw new KeyNotFoundException(string.Format("No job with id = {0}", jobId));
          }
        }
        return job.jobProgress?.GetProgress();

      } catch (Exception ex) {
        throw LogAndCreateFault(ex, "JobsGetProgress for jobId=" + jobId);
      }
    }

    /// <summary>
    /// Create a job worker and start its schedule loop.
    /// </summary>
    /// <returns></returns>
    private JobInfo StartJob(JobDescription jobDesc, bool runImmediately) {
      // Creates a JobInfo, which starts the worker and its thread, then enables CanContinue on the
      // worker. On failure, anything already started is stopped, a Fatal entry is logged with the
      // stored error count plus one, which Log also writes to ERROR_COUNT, and the exception is
      // rethrown.
      JobInfo job = null;
      try {
        job = new JobInfo();
        job.Init(jobDesc, this, runImmediately);
        job.CanContinue = true;
        return job;
      } catch (Exception ex) {
        // StopWorker returns at once for a null job, which covers a failure in the JobInfo
        // constructor itself.
        JobInfo.StopWorker(job);
        Log(jobDesc.JobId, LogType.Fatal, "Startup", ex.Message, jobDesc.CurErrors + 1, jobDesc.Processed);
        throw;
      }
    }
  }
}
