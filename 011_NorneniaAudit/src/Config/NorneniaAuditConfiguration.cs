using System.Configuration;

namespace Nornenia.Audit.Config
{
    /// <summary>
    /// Configuration section for the audit manager
    /// </summary>
    public partial class NorneniaAuditConfiguration : ConfigurationSection
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public NorneniaAuditConfiguration()
            : base()
        {
        }

        /// <summary>
        /// The RuleBookConfigurationCollection
        /// </summary>
        [ConfigurationProperty("", IsDefaultCollection = true)]
        public RuleBookConfigurationCollection RuleBooks
        {
            get
            {
                return this[""] as RuleBookConfigurationCollection;
            }
        }

        /// <summary>
        /// The number of worker threads
        /// </summary>
        [ConfigurationProperty("numberOfWorkerThreads", IsRequired = false, DefaultValue = 20)]
        public int NumberOfWorkerThreads
        {
            get
            {
                // Falls back to 20 threads when the attribute is absent; a value that is not an
                // integer fails while the section is parsed.
                return (int)this["numberOfWorkerThreads"];
            }
        }

        /// <summary>
        /// The number of messages to batch before adding to the queue
        /// </summary>
        [ConfigurationProperty("batchSize", IsRequired = false, DefaultValue = 10)]
        public int BatchSize
        {
            get
            {
                // Falls back to a batch of 10 messages when the attribute is absent.
                return (int)this["batchSize"];
            }
        }

        /// <summary>
        /// The amount of time to wait before flushing the current buffer
        /// </summary>
        /// <remarks>
        ///     This ensures that any messages not batched into the requred batch size
        ///     not just hang arround until they last long enough in memeory to be written
        ///     to disk as a file.        
        /// </remarks>
        [ConfigurationProperty("flushTimer", IsRequired = false, DefaultValue = 30)]
        public int FlushTimer
        {
            get
            {
                // Falls back to 30 when the attribute is absent; the unit is set by whatever reads
                // this value.
                return (int)this["flushTimer"];
            }
        }

        /// <summary>
        /// Overidden to validate the instance after deserialisation
        /// </summary>
        protected override void PostDeserialize()
        {
            base.PostDeserialize();

            //  We cannot set performance counters if we disable the default configuration
            if (RuleBooks.Count > 0)
            {
                // Performance counters are set up only when at least one rule book is configured,
                // and only after the base class has deserialised the section.
                Nornenia.Audit.Rules.PerformanceCounterHelper.initPerformanceCounters(RuleBooks);
            }
        }
    }
}
