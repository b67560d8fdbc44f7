/*
 * Synchronous reads of health state: an overall flag, the HealthReport, and a flag per tag.
 */
using Microsoft.Extensions.Diagnostics.HealthChecks;

namespace cyroRel.WF.Abstractions.Services
{
    public interface IHealthCheckCache
    {
        bool IsHealthy();
        HealthReport GetHealthReport();
        bool IsTagHealthy(string tag);
    }
}
