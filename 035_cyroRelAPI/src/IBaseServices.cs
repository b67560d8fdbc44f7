#region Usings

using Prism.Events;

#endregion

namespace cyroRel.API
{
    /// <summary>
    /// Defines the contract for base implementation of a service
    /// </summary>
    public interface IBaseServices
    {
        /// <summary>
        /// Tru if the service has been called on to initialize
        /// </summary>
        bool IsInitialized { get; }
        /// <summary>
        /// Provider
        /// </summary>
        IHierarchyProvider Provider { get; }
        /// <summary>
        /// State object - allows getting info about the current state of the whole app
        /// </summary>
        IUIStateService UiStateInstance { get; }
        /// <summary>
        /// Event aggregator
        /// </summary>
        IEventAggregator EventAggregator { get; }
    }
}
