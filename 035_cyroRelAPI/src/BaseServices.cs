#region Usings

using Prism.Events;

#endregion

namespace cyroRel.API
{
    /// <summary>
    /// Base implementation of a service
    /// </summary>
    public abstract class BaseServices : IBaseServices
    {
        /// <summary>
        /// Null until BaseInitialize runs; the accessors return these fields directly.
        /// </summary>
        private IHierarchyProvider _provider;
        private IUIStateService _uiStateInstance;
        private IEventAggregator _eventAggregator;

        /// <summary>
        /// Constructor
        /// </summary>
        protected BaseServices() { }

        /// <summary>
        /// Initialize
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="uiStateInstance"></param>
        /// <param name="eventAggregator"></param>
        protected virtual void BaseInitialize(IHierarchyProvider provider, IUIStateService uiStateInstance,
            IEventAggregator eventAggregator)
        {
            // Calling again replaces all three references; nothing prevents re-initialization, and
            // IsInitialized stays true.
            _provider = provider;
            _uiStateInstance = uiStateInstance;
            _eventAggregator = eventAggregator;

            // Set only after all three fields are assigned, so a true value means the accessors
            // return what was passed in. Nothing here rejects null arguments, so the flag can be
            // true while an accessor returns null.
            IsInitialized = true;
        }

        /// <summary>
        /// Tru if the service has been called on to initialize
        /// </summary>
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Provider
        /// </summary>
        public IHierarchyProvider Provider { get { return _provider; } }
        /// <summary>
        /// State object - allows getting info about the current state of the whole app
        /// </summary>
        public IUIStateService UiStateInstance { get { return _uiStateInstance; } }
        /// <summary>
        /// Event aggregator
        /// </summary>
        public IEventAggregator EventAggregator { get { return _eventAggregator; } }

    }
}
