/*
 * Base for selection-driven command actions. It stores the provider and UI state for subclasses
 * and leaves all three operations abstract.
 */
namespace cyroRel.API.PurgeRequest
{
    public abstract class SharedCommandActionBase<T> : ISharedCommandAction<T>
    {
        protected readonly IHierarchyProvider hierarchyProvider;
        protected readonly IUIStateService stateService;
        protected readonly log4net.ILog log;

        public abstract bool CanExecute();

        public abstract bool ShouldBeVisible();

        public abstract Task<T?> ExecuteAsync();

        public SharedCommandActionBase(IHierarchyProvider hierarchyProvider, IUIStateService stateService)
        {
            this.hierarchyProvider = hierarchyProvider;
            this.stateService = stateService;
            // GetType returns the runtime subclass, so log entries carry the concrete command's
            // name.
            this.log = log4net.LogManager.GetLogger(this.GetType());
        }
    }
}
