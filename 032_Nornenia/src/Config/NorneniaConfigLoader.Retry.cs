using System;

namespace Nornenia.Config
{
    using System.Configuration;
    using System.Threading;

    public partial class NorneniaConfigLoader<ConfigSection>
    {
        /// <summary>
        /// Runs a configuration read or write, retrying up to <paramref name="retries"/> times
        /// with <paramref name="waitMs"/> ms pauses while another writer holds the file
        /// (ConfigurationErrorsException or IOException); the last failure is thrown.
        /// </summary>
        private static T GetReaderWriterLock<T>(Func<T> action, int retries, int waitMs)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    return action();
                }
                catch (Exception ex) when ((ex is ConfigurationErrorsException || ex is System.IO.IOException) && attempt < retries)
                {
                    Thread.Sleep(waitMs);
                }
            }
        }
    }
}
