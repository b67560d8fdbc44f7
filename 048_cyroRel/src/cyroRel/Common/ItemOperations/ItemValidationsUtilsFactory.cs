/*
 * Builds validation helpers that share one set of UI, backend and logging dependencies, while each
 * helper carries its own payload.
 */
namespace cyroRel.Common.ItemOperations;

public class ItemValidationsUtilsFactory : IItemValidationsUtilsFactory
{
    internal IItemValidationsUtilsUI UiUtils { get; }

    internal IItemValidationsUtilsBackend BackendUtils { get; }
    
    internal Serilog.ILogger Log { get; }

    public ItemValidationsUtilsFactory(IItemValidationsUtilsUI uiUtils, IItemValidationsUtilsBackend backendUtils, Serilog.ILogger log)
    {
        // The UI helper may be null, but the backend helper and the logger are required and throw
        // ArgumentNullException when missing.
        UiUtils = uiUtils;
        BackendUtils = backendUtils ?? throw new ArgumentNullException(nameof(backendUtils));
        Log = log ?? throw new ArgumentNullException(nameof(log));
    }

    
    /// <param name="payload">a payload to use in validation (for example a trustee for moving folders)</param>
    public IItemValidationUtils Build(object payload)
    {
        return new ItemValidationsUtils(UiUtils, BackendUtils, Log, payload);
    }
}
