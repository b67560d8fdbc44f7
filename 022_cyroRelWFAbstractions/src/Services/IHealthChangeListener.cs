/*
 * Callback that receives health as a boolean together with the full HealthReport from the
 * Microsoft health checks library.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;
using System.Threading;
using System.Threading.Tasks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IHealthChangeListener
    {
        Task OnHealthChanged(bool isHealthy, HealthReport report, CancellationToken cancellationToken = default);
    }
}
