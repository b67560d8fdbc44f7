namespace cyroRel.Web.Domain.Services
{
    /// <summary>
    /// Provider of webhook client connection functions
    /// </summary>
    public interface IWebHookClientProvider
    {
        /// <summary>
        /// Name identifying this webhook client.
        /// </summary>
        string WebHookClientName { get; }

        /// <summary>
        /// Registers and returns the subscriber id used later to disable it.
        /// </summary>
        Task<Guid> Subscribe(CancellationToken cancellationToken = default);
        Task DisableSubscription(Guid subscriberId, CancellationToken cancellationToken = default);
    }
}
