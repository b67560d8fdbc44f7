using Serilog;

namespace cyroRel.Common.ItemOperations
{
    /// <summary>
    /// Validations used when deciding if transfer (cut/copy/move/create document link/paste) can be done
    /// </summary>
    public class ItemValidationsFactory : IItemValidationsFactory
    {
        /// <summary>
        /// Created once per factory. Each Build call asks it for fresh utils bound to the payload.
        /// </summary>
        internal IItemValidationsUtilsFactory UtilsFactory { get; }

        /// <summary>
        /// Initialize a new instance of the <see cref="ItemValidationsFactory"/> class
        /// </summary>
        public ItemValidationsFactory(IItemValidationsUtilsUI uiUtils, IItemValidationsUtilsBackend backendUtils, ILogger logger)
        {
            // The factory combines the UI side, the backend side and the logger, so validations
            // can both authorize and notify.
            UtilsFactory = new ItemValidationsUtilsFactory(uiUtils, backendUtils, logger);
        }


        /// <inheritdoc />
        public (IItemValidations Validations, IItemValidationUtils Utils) Build(object payload)
        {
            // The same utils instance is returned with the validations, so a caller working with
            // both shares one payload context.
            var utils = UtilsFactory.Build(payload);
            return (new ItemValidations(utils), utils);
        }
    }
}
