using System;
using System.Threading.Tasks;
using cyroRel.Utils;
using Serilog;

namespace cyroRel.Registry.Win32
{
    public sealed partial class RegistryUtil
    {
        /// <summary>
        /// Creates the key and its missing parents (CreateSubKey also opens an existing key); gives
        /// the path, or null with a warning when it fails.
        /// </summary>
        public Task<RegistryPath> GetOrCreateKeyAsync(ILogger log, RegistryView registryView, RegistryPath registryPath, bool forWrite)
        {
            if (registryPath == null)
                return Task.FromResult<RegistryPath>(null);

            try
            {
                using var local = OpenBaseKey(registryPath.Hive, registryView);
                using var key = local.CreateSubKey(registryPath.Path, forWrite);
                return Task.FromResult(key != null ? registryPath : null);
            }
            catch (Exception ex)
            {
                log.WithWarning("Error creating key [{Path:l}] in registry view {View}.")
                    .Args(registryPath.GetRegEditPath(true), registryView)
                    .Exception(ex)
                    .Log();
                return Task.FromResult<RegistryPath>(null);
            }
        }
    }
}
