using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Threading;
using log4net;
using Nornenia.Audit.Config;

namespace Nornenia.Audit.Rules
{
    /// <summary>
    /// NORNENIA log management class. Automatically launches worker threads that pass the logs to Worker instances.
    /// </summary>
    public class Manager : IDisposable
    {
        /// <summary>
        /// Logger
        /// </summary>
        private static readonly ILog _log = LogManager.GetLogger("Nornenia.Audit.Rules.Manager");

        /// <summary>
        /// Thread pool
        /// </summary>
        private List<Thread> _threadPool;

        /// <summary>
        /// Object for locking the queue operation
        /// </summary>
        private object _lockCriteria;

        /// <summary>
        /// Timer checkpoint
        /// </summary>
        private Timer _timer;

        /// <summary>
        /// Logs queue
        /// </summary>
        private Queue<AuditLogEntry> _logQueue;

        /// <summary>
        /// Wait lock
        /// </summary>
        private EventWaitHandle _waitHandle;

        /// <summary>
        /// Initialized?
        /// </summary>
        private bool? _init;

        /// <summary>
        /// Disposing?
        /// </summary>
        private volatile bool _disposing;

        public Manager()
        {
            _threadPool = new List<Thread>();
            _lockCriteria = new object();
            _logQueue = new Queue<AuditLogEntry>();
            _waitHandle = new AutoResetEvent(false);

            //==================================================================================================
            this.DefaultDbConnString = string.Empty;
            this.DefaultDbType = "BASE";
            this.DefaultDbSchema = "BASE";
            this.DefaultDbTable = "LISTENER";

            //==================================================================================================
            int workerThreadNumber = Config.NumberOfWorkerThreads;
            int batchSize = Config.BatchSize;
            int flushTimer = Config.FlushTimer;
            int? ruleBookSize = Config.RuleBooks?.Count;

            LogHelper.MyDebug(_log, () => $"Runtime configuration: NumberOfWorkerThreads='{workerThreadNumber}', FlushTimer='{batchSize}', BatchSize='{flushTimer}', RuleBooks='{ruleBookSize}'.");

            for (int threadNumber = 1; threadNumber <= workerThreadNumber; threadNumber++)
            {
                // - create thread name
                string namedPipeName = $"Thread [{threadNumber}]";

                try
                {
                    Thread thread = new Thread(new ThreadStart(Process)) { IsBackground = true, Name = namedPipeName };
                    _threadPool.Add(thread);
                    thread.Start();
                }
                catch (ThreadStartException exc)
                {
                    LogHelper.MyError(_log, () => $"{namedPipeName} - exception: {exc}");
                }
            }
        }

        /// <summary>
        /// Instance of NORNENIA rule manager
        /// </summary>
        private static Manager _instance;

        /// <summary>
        /// Nornenia configuration file
        /// </summary>
        private static System.Configuration.Configuration _configFile = null;

        /// <summary>
        /// Returns a singleton instance of the Nornenia rule manager.
        /// </summary>
        public static Manager Instance
        {
            get
            {
                if (_instance == null)
                {
                    LogHelper.MyDebug(_log, () => $"Create Nornenia rule manager.");
                    _instance = new Manager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Load configuration from the selected configuration file.
        /// </summary>
        public static void LoadConfiguration(string configFile)
        {
            _configFile = ConfigurationManager.OpenMappedExeConfiguration(
                new ExeConfigurationFileMap { ExeConfigFilename = configFile },
                ConfigurationUserLevel.None);
        }

        /// <summary>
        /// NORNENIA configuration
        /// </summary>
        public static NorneniaAuditConfiguration Config
        {
            get
            {
                try
                {
                    var section = _configFile == null
                        ? (NorneniaAuditConfiguration)ConfigurationManager.GetSection(NorneniaAuditConfiguration.NorneniaAuditConfigurationSectionName)
                        : (NorneniaAuditConfiguration)_configFile.GetSection(NorneniaAuditConfiguration.NorneniaAuditConfigurationSectionName);
                    if (section == null)
                    {
                        throw new ArgumentException($"{NorneniaAuditConfiguration.NorneniaAuditConfigurationSectionName} section is not defined in the configuration file");
                    }
                    return section;
                }
                catch (Exception exc)
                {
                    LogHelper.MyErrorThread(_log, () => $"Acquire configuration exception: {exc}", exc);
                    throw;
                }
            }
        }

        public string DefaultDbConnString { get; set; }

        public string DefaultDbType { get; set; }

        public string DefaultDbSchema { get; set; }

        public string DefaultDbTable { get; set; }

        /// <summary>
        /// Adds a log entry to the audit log queue.
        /// </summary>
        /// <param name="logEntry">audit log entry to add</param>
        public void AddLogEntry(AuditLogEntry logEntry)
        {
            if (!_init.HasValue)
            {
                Initialize();
            }

            // add the log entry to the queue
            lock (_lockCriteria)
            {
                _logQueue.Enqueue(logEntry);
            }

            // if the rule manager was initiated, unblock the signal
            if (_init.Value)
                _waitHandle.Set();
        }

        // Initialize the manager
        protected void Initialize()
        {
            _init = false;

            LogHelper.MyDebugThread(_log, () => $"Preparing the Nornenia rule manager instance - one empty message to force DB connection");

            var worker = new Worker();
            worker.Process(new List<AuditLogEntry>() { new AuditLogEntry() { UserId = string.Empty, Source = RuleSource.WCF, Action = "NORNENIA_INIT", ObjectId = null, Description = "INIT", Content = null } });

            LogHelper.MyDebug(_log, () => $"One malformed message successfully recorded in the database - Nornenia rule manager is ready, flush timer '{Config.FlushTimer}' seconds");

            _timer = new Timer((e) => TimedFlushQueue(),
                                null, // no second parameter
                                0, // first execution immediately
                                Config.FlushTimer * 1000); // repeat in flush timer x milliseconds

            _init = true;

            _waitHandle.Set();
        }

        /// <summary>
        /// Flush timer triggered event
        /// </summary>
        private void TimedFlushQueue()
        {
            bool flush = false;
            lock (_lockCriteria)
            {
                // flush only if the queue has not reached the batch size (full batches are left to the worker threads)
                flush = _logQueue.Count < Config.BatchSize;
            }

            if (flush)
            {
                try
                {
                    Flush(flushAll: true);
                }
                catch (Exception exc)
                {
                    LogHelper.MyFatalThread(_log, () => $"Timed queue flush exception", exc);
                }
            }
        }

        /// <summary>
        /// Separate thread for processing audit logs.
        /// </summary>
        private void Process()
        {
            LogHelper.MyDebugThread(_log, () => $"Rule management processing thread started");

            try
            {
                Flush(flushAll: false);

                LogHelper.MyDebugThread(_log, () => $"Rule management processing thread finished");
            }
            catch (Exception exc)
            {
                LogHelper.MyFatalThread(_log, () => $"Rule management processing exception", exc);
            }
        }

        /// <summary>
        /// Flush the logs to database
        /// </summary>
        /// <param name="flushAll">Flush all of the remaining logs from queue</param>
        private void Flush(bool flushAll)
        {
            var batch = new List<AuditLogEntry>();
            bool commit = false;
            var worker = new Worker();

            // prepare out loop
            while (!commit)
            {
                // first, add logs to batch
                lock (_lockCriteria)
                {
                    // how much log enties are we processing?
                    int entryCount = flushAll ? _logQueue.Count : Config.BatchSize;
                    // take entries until the batch size is reached or the queue is empty
                    if (_logQueue.Count > 0 && (_logQueue.Count >= entryCount || _disposing))
                    {
                        if (flushAll)
                            LogHelper.MyDebugThread(_log, () => $"Flushing all '{entryCount}' messages");
                        else
                            LogHelper.MyDebugThread(_log, () => $"Dequeuing batch of '{entryCount}' messages from queue");

                        while (batch.Count < entryCount && _logQueue.Count > 0)
                        {
                            AuditLogEntry logEntry = _logQueue.Dequeue();
                            //  any terminator, just roll for exit
                            if (logEntry == null)
                            {
                                commit = true;
                            }
                            // there are some logs there - add to batch
                            else
                            {
                                batch.Add(logEntry);
                            }
                        }
                    }
                    else if (_disposing && !flushAll)
                    {
                        // nothing left to process while disposing - exit
                        commit = true;
                    }
                }

                // second, process batch of logs (at the end always)
                if (batch.Count > 0)
                {
                    LogHelper.MyDebugThread(_log, () => $"Processing batch of '{batch.Count}' messages");
                    // process the logs
                    bool result = worker.Process(batch);
                    // clear the batch
                    batch.Clear();
                }
                // third, block the thread if we are a terminator
                else if (!flushAll && !commit)
                {
                    LogHelper.MyDebugThread(_log, () => $"Queue sleeping or no more messages");
                    bool result = _waitHandle.WaitOne();
                    LogHelper.MyDebugThread(_log, () => $"Queue woke up, resuming processing");
                }
                if (flushAll)
                {
                    return;
                }
            }

            if (commit)
            {
                LogHelper.MyDebugThread(_log, () => $"Queue commit received, exiting");
                // wake the next waiting thread so it can exit too
                _waitHandle.Set();
            }
        }

        ~Manager()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private void Dispose(bool disposing)
        {
            try
            {
                // stop the timer
                _timer?.Change(0, Timeout.Infinite);

                _disposing = true;

                // flush whole queue
                for (int i = 0; i < _threadPool.Count; i++)
                    AddLogEntry(null);

                // wait for threads
                for (int i = 0; i < _threadPool.Count; i++)
                    _threadPool[i].Join();

                // remove all from pool
                _threadPool.Clear();
            }
            catch (Exception exc)
            {
                _log.Fatal($"Rule management destructor thread exception", exc);
            }
            try
            {
                Flush(flushAll: true);
            }
            catch (Exception exc)
            {
                _log.Fatal($"Rule management destructor flush exception", exc);
            }
        }
    }
}
