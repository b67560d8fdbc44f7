/*
 * Fetches a user's avatar PNG over HTTP from the configured core URL, shrinks it to a thumbnail
 * and keeps the result in memory for a day per user id. GetUserAvatarOrDefault checks
 * configuration, then asks the cache, and only on a miss does the factory call downloadAvatar,
 * which turns HTTP failures into null.
 */
using System;
using System.Globalization;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using Microsoft.Extensions.Caching.Memory;
using Serilog;

namespace cyroRel.Web.EnterpriseServices;

public class UserAvatarService : IUserAvatarService
{
    private static readonly ILogger _logger = Log.ForContext<UserAvatarService>();
    private readonly IConfigService _configService;

    private readonly IMemoryCache _memoryCache;
    private readonly HttpClient _httpClient;

    public UserAvatarService(IMemoryCache memoryCache, IConfigService configService, HttpClient httpClient)
    {
        _memoryCache = memoryCache;
        _httpClient = httpClient;
        _configService = configService;
    }

    public async Task<byte[]> GetUserAvatarOrDefault(int id, CancellationToken cancellationToken = default)
    {
        // Without a core URL no download address can be built, so null is returned before the
        // cache is touched.
        if (_configService.UrlsConfig?.cyroRelCore == null)
        {
            return null;
        }

        // One entry per id, e.g. id 42 uses key "avatar_42". The factory runs only when that key
        // is absent, and a null result is stored too.
        return await _memoryCache.GetOrCreateAsync<byte[]>($"avatar_{id}", async entry =>
        {
            // Each entry, including a null one, lasts one day from creation, so a missing avatar
            // is not retried sooner.
            entry.AbsoluteExpiration = DateTime.Now.AddDays(1);
            try
            {
                var avatar = await downloadAvatar(id);
                if (avatar == null || avatar.Length == 0)
                {
                    _logger.LogTrace("No User Avatar found for user {id}", id);
                    return null;
                }

                return Base64Image.GetThumbnail<byte[]>(avatar);
            }
            catch (NotSupportedException e)
            {
                // A NotSupportedException ends as a cached null rather than propagating to the
                // caller.
                _logger.LogError(LoggingEvents.NotSupported, e, "Cannot get User Avatar for user {id}, falling back to default.", id);
                return null;
            }
        });
    }

    private async Task<byte[]> downloadAvatar(int id)
    {
        try
        {
            _logger.LogTrace("Downloading Avatar for user {id}", id);
            // Ids of zero or below fetch the shared default image, e.g. 7 gives "7" and -1 gives
            // "default".
            var idFormatted = id <= 0 ? "default" : id.ToString(CultureInfo.InvariantCulture);
            // The core URL is joined as text, so it needs a trailing slash to yield
            // ".../user/7.png".
            var urlAvatar = new Uri($"{_configService.UrlsConfig.cyroRelCore}user/{idFormatted}.png");
            var content = await _httpClient.GetByteArrayAsync(urlAvatar);

            _logger.LogTrace("Downloaded Avatar for user {id}: {bytes} bytes", id, content?.Length);

            return content;
        }
        catch (HttpRequestException e)
        {
            // Only HTTP request failures are caught here and become null. Other exceptions reach
            // the caller.
            _logger.LogWarning(LoggingEvents.NotSupported, e, $"Cannot download avatar for user {id}");
        }

        return null;
    }
}
