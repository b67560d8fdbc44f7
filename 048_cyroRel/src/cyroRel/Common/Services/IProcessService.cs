/*
 * Returns the sync and standalone executable paths as strings.
 */
using cyroRel.Registry;

namespace cyroRel.Common.Services
{
    public interface IProcessService
    {
        string GetSyncExePath();

        string GetStandaloneExePath();
    }
}
