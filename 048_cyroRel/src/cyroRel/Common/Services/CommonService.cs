/*
 * Holds the process-wide IRegistryUtil and IProcessService instances that the caller supplies
 * through Initialize. Each instance is built from its factory only while it is unset, so the first
 * call that yields a non-null instance wins and later calls keep it. The Has properties let
 * callers test for an instance. The instance properties throw InvalidOperationException when none
 * is set, so Initialize must run before they are read.
 */
using System;

using cyroRel.Registry;

using Serilog;

namespace cyroRel.Common.Services
{
    public static class CommonService
    {
        private static readonly ILogger _log = Log.ForContext(typeof(CommonService));

        private static IProcessService _processService;
        private static IRegistryUtil _registryUtil;

        public static bool HasProcessService => _processService != null;

        public static IProcessService ProcessService
            => _processService ?? throw new InvalidOperationException("No ProcessService instance registered!");

        public static bool HasRegistryUtil => _registryUtil != null;

        public static IRegistryUtil RegistryUtil
            => _registryUtil ?? throw new InvalidOperationException("No RegistryUtil instance registered!");

        /// <summary>
        /// Initialization - by the caller
        /// </summary>
        /// <param name="registryUtil">Delegate method to create an <see cref="IRegistryUtil"/> instance - if required</param>
        public static void Initialize(Func<IRegistryUtil> registryUtil, Func<IProcessService> processService)
        {
            if (!HasRegistryUtil)
            {
                // A null factory, or one that returns null, leaves the field null, so a later
                // Initialize call can still supply the instance.
                IRegistryUtil instance = registryUtil?.Invoke();
                SetRegistryUtil(instance);
                _log.Debug("Initialized RegistryUtil with {RegistryUtilType}", instance?.GetType());
            }
            if (!HasProcessService)
            {
                IProcessService processServiceInstance = processService?.Invoke();
                _processService = processServiceInstance;
                _log.Debug("Initialized ProcessService with {RegistryUtilType}", processServiceInstance?.GetType());
            }
        }

        internal static void SetRegistryUtil(object registryUtil)
        {
            // The as cast stores null for an argument that does not implement IRegistryUtil, which
            // clears any instance already set.
            _registryUtil = registryUtil as IRegistryUtil;
        }
    }
}
