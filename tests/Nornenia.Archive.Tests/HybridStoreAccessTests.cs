/*
 * Checks which failures HybridStoreAccess.IsRetryableError treats as worth a retry, for service
 * faults and for exceptions from other sources.
 */
using System.ServiceModel;
using Nornenia.Archive.HybridStore;

namespace Nornenia.Archive.Tests;

/// <summary>HybridStore access: which failures the client retries.</summary>
public class HybridStoreAccessTests
{
    /// <summary>
    /// Wraps a HybridStoreFault with the given code, or with no code at all when null, in a WCF
    /// FaultException.
    /// </summary>
    private static FaultException<HybridStoreFault> Fault(HybridStoreStatus? code) =>
        new(new HybridStoreFault { ErrorCode = code, ErrorMessage = "x" }, "x");

    [Fact]
    public void Faults_the_service_reports_deliberately_are_final_others_and_transport_errors_are_retried()
    {
        Assert.False(HybridStoreAccess.IsRetryableError(Fault(HybridStoreStatus.NotFound)));
        Assert.False(HybridStoreAccess.IsRetryableError(Fault(HybridStoreStatus.BadCheckSum)));
        Assert.True(HybridStoreAccess.IsRetryableError(Fault(HybridStoreStatus.UnknownError)));
        // A fault that carries no error code is treated like an unknown error and retried.
        Assert.True(HybridStoreAccess.IsRetryableError(Fault(null)));
        Assert.True(HybridStoreAccess.IsRetryableError(new TimeoutException()));
        Assert.False(HybridStoreAccess.IsRetryableError(new InvalidOperationException()));
    }
}
