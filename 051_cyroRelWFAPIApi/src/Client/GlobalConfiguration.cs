/*
 * Keeps one process-wide configuration, created on first read under a lock and replaceable through
 * the Instance setter.
 */
namespace cyroRel.WF.API.Client
{
    /// <summary>
    /// The process-wide defaults every *Api configuration is merged over.
    /// </summary>
    public class GlobalConfiguration : Configuration
    {
        private static readonly object GlobalConfigSync = new object();

        private static IReadableConfiguration _globalConfiguration;

        public static IReadableConfiguration Instance
        {
            get
            {
                // The outer check skips the lock once set; the inner check stops two threads that
                // both saw null from each creating an instance.
                if (_globalConfiguration == null)
                {
                    lock (GlobalConfigSync)
                    {
                        if (_globalConfiguration == null)
                            _globalConfiguration = new GlobalConfiguration();
                    }
                }
                return _globalConfiguration;
            }
            set
            {
                lock (GlobalConfigSync)
                {
                    // Setting null makes the next read create a fresh GlobalConfiguration.
                    _globalConfiguration = value;
                }
            }
        }
    }
}
