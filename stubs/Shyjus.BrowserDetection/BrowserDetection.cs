// Stand-in for Shyjus.BrowserDetection (not served by any registry): the browser of the current
// request, read from its User-Agent header.
using Microsoft.AspNetCore.Http;
using Shyjus.BrowserDetection;

namespace Shyjus.BrowserDetection
{
    public static class BrowserNames
    {
        public const string Chrome = "Chrome";
        public const string EdgeChromium = "EdgeChromium";
        public const string Edge = "Edge";
        public const string Firefox = "Firefox";
        public const string InternetExplorer = "InternetExplorer";
        public const string Opera = "Opera";
        public const string Safari = "Safari";
    }

    /// <summary>
    /// IBrowser here gives only Name and Version, while the library's IBrowser also exposes the
    /// device type and the operating system.
    /// </summary>
    public interface IBrowser
    {
        string Name { get; }
        string Version { get; }
    }

    public interface IBrowserDetector
    {
        /// <summary>The browser of the current request; null when it cannot be told.</summary>
        IBrowser Browser { get; }
    }

    internal sealed class Browser : IBrowser
    {
        public Browser(string name, string version)
        {
            Name = name;
            Version = version;
        }

        public string Name { get; }
        public string Version { get; }
    }

    public sealed class BrowserDetector : IBrowserDetector
    {
        // Order matters: Chromium-based browsers also name Chrome and Safari in their user agent.
        private static readonly (string Token, string Name)[] signatures =
        {
            ("Edg/", BrowserNames.EdgeChromium),
            ("EdgA/", BrowserNames.EdgeChromium),
            ("EdgiOS/", BrowserNames.EdgeChromium),
            ("Edge/", BrowserNames.Edge),
            ("OPR/", BrowserNames.Opera),
            ("Opera/", BrowserNames.Opera),
            ("Firefox/", BrowserNames.Firefox),
            ("FxiOS/", BrowserNames.Firefox),
            ("CriOS/", BrowserNames.Chrome),
            ("Chrome/", BrowserNames.Chrome),
            ("Trident/", BrowserNames.InternetExplorer),
            ("MSIE ", BrowserNames.InternetExplorer),
            ("Version/", BrowserNames.Safari),
        };

        private readonly IHttpContextAccessor httpContextAccessor;
        private readonly Lazy<IBrowser> browser;

        public BrowserDetector(IHttpContextAccessor httpContextAccessor)
        {
            this.httpContextAccessor = httpContextAccessor ?? throw new ArgumentNullException(nameof(httpContextAccessor));
            browser = new Lazy<IBrowser>(() => Detect(this.httpContextAccessor.HttpContext?.Request.Headers.UserAgent.ToString()));
        }

        public IBrowser Browser => browser.Value;

        public static IBrowser Detect(string userAgent)
        {
            if (string.IsNullOrWhiteSpace(userAgent))
                return null;
            foreach (var (token, name) in signatures)
            {
                var index = userAgent.IndexOf(token, StringComparison.Ordinal);
                if (index < 0)
                    continue;
                if (name == BrowserNames.Safari && userAgent.IndexOf("Safari/", StringComparison.Ordinal) < 0)
                    continue;
                var start = index + token.Length;
                var end = start;
                while (end < userAgent.Length && (char.IsDigit(userAgent[end]) || userAgent[end] == '.'))
                    end++;
                return new Browser(name, userAgent.Substring(start, end - start));
            }
            return null;
        }
    }
}

namespace Microsoft.Extensions.DependencyInjection
{
    public static class BrowserDetectionServiceCollectionExtensions
    {
        public static IServiceCollection AddBrowserDetection(this IServiceCollection services)
        {
            ArgumentNullException.ThrowIfNull(services);
            services.AddHttpContextAccessor();
            services.AddScoped<IBrowserDetector, BrowserDetector>();
            return services;
        }
    }
}
