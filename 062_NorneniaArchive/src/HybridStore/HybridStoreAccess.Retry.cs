using System;
using System.ServiceModel;
using System.Threading;

namespace Nornenia.Archive.HybridStore
{
    public partial class HybridStoreAccess
    {
        /// <summary>
        /// Runs call on a new channel; a retryable error (see IsRetryableError) is tried again up
        /// to retryMax attempts with GetRetryWait between them, any other error is thrown at once.
        /// The channel is closed after success and aborted after a failure.
        /// </summary>
        internal T RetryCall<T>(Func<IHybridStore, T> call, string name)
        {
            for (int attempt = 1; ; attempt++)
            {
                IHybridStore channel = Connect();
                try
                {
                    T result = call(channel);
                    ((ICommunicationObject)channel).Close();
                    return result;
                }
                catch (Exception ex)
                {
                    ((ICommunicationObject)channel).Abort();
                    if (attempt >= retryMax || !IsRetryableError(ex, name))
                        throw;
                    if (log.IsWarnEnabled)
                        log.WarnFormat("HybridStore {0} attempt {1} failed, retrying: {2}", name, attempt, ex.Message);
                    Thread.Sleep(GetRetryWait(attempt));
                }
            }
        }
    }
}
