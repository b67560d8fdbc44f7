/*
 * Registers a callback that runs action(state) after configuration reloads. Reload signals
 * arriving close together are collapsed into one call made three seconds after the last signal.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Primitives;

namespace cyroRel.Web.Server.Helpers
{
    public static class IConfigurationExtensions
    {
        public static void OnChange<T>(this IConfiguration config, Action<T?> action, T state)
        {
            ArgumentNullException.ThrowIfNull(config);

            var debouncer = new Debouncer<T?>(TimeSpan.FromSeconds(3));
            // ChangeToken.OnChange fetches a fresh reload token after each signal, so every later
            // reload is seen as well.
            ChangeToken.OnChange<object?>(
                config.GetReloadToken,
                _ =>
                {
                    // Brief delay to ensure file watcher event fully processed & IConfiguration itself  finished reloading
                    debouncer.Debounce(action, state);
                },
                null);
        }
    }
}
