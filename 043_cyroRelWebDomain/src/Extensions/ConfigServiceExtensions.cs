/*
 * Builds the anonymous objects that expose selected authentication, host and general settings,
 * adding the feature toggles that are currently on. It also normalises stringly-typed booleans in
 * property dictionaries and fills the item visibility flags with defaults. Other helpers copy
 * lists and dictionaries and supply default viewer file extensions. GetShouldBeVisibleWithDefaults
 * depends on FixBooleanConversion running before GetValueAs, because GetValueAs casts the stored
 * object straight to the requested type. Several helpers change their argument in place and return
 * that same instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.Web.Common.Config;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Services;
using Microsoft.FeatureManagement;

namespace cyroRel.Web.Domain.Extensions;

public static class ConfigServiceExtensions
{
    /// <summary>
    /// Every member is read through null-conditional access, so a null config or identity service
    /// still yields an object whose corresponding members are null.
    /// </summary>
    public static object GetPublic(this AuthenticationConfig authConfig, IIdentityService identityService)
    {
        return new
        {
            authConfig?.Authority,
            authConfig?.RedirectUrl,
            authConfig?.LogoutRedirectUrl,
            authConfig?.ForceLogin,
            authConfig?.UseCustomAuthHeader,
            identityService?.AuthorizeEndpoint,
            identityService?.TokenEndpoint,
            identityService?.EndSessionEndpoint,
            identityService?.ClientId,
            identityService?.Scope,
            Resource = identityService?.Resource ?? string.Empty,
            identityService?.ResponseType,
            identityService?.ForceLoginPrompt,
        };
    }

    /// <summary>
    /// Exposes only the base name of the host config, or null when the config is null.
    /// </summary>
    public static object GetPublic(this ServerHostConfig webHostConfig)
    {
        return new
        {
            webHostConfig?.Basename
        };
    }

    /// <summary>
    /// This necessary because if IslandUser is disabled (we are in the Windows Auth Mode),
    /// then IsTrailPage is not loaded from DB (DB already knows nothing about IslandUser)
    /// and is interpreted as string "True" / "False"
    /// </summary>
    public static void FixBooleanConversion(this IDictionary<string, object> props)
    {
        if (props == null || props.Count <= 0) return;

        // The keys are copied to a list first, because assigning props[key] while enumerating a
        // Dictionary's live Keys collection throws InvalidOperationException.
        foreach (var key in props.Keys.ToList())
        {
            var val = props[key];

            if (val is bool) continue;

            // The match ignores case, so "TRUE" and "true" both become true. Values such as "yes",
            // "1" or null are left as they are.
            if (val?.ToString()?.Equals("True", StringComparison.OrdinalIgnoreCase) == true)
            {
                props[key] = true;
                continue;
            }
            
            if (val?.ToString()?.Equals("False", StringComparison.OrdinalIgnoreCase) == true)
                props[key] = false;
        }
    }

    /// <summary>
    /// Throws on a null config or feature manager. When isSecure is true, offlineFeatures is always
    /// an empty list.
    /// </summary>
    public async static Task<object> GetPublic(this GeneralConfigWithExtras config, IFeatureManager featureManager, bool isSecure, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(config);
        ArgumentNullException.ThrowIfNull(featureManager);
        
        var offlineFeatures = await featureManager.GetOfflineFeatures(isSecure, cancellationToken: cancellationToken);

        return new
        {
            config.Api,
            config.ImageViewerExtensions,
            config.MediaViewerExtensions,
            config.HtmlViewerExtensions,
            config.UploadProvider,
            config.Geo,
            config.LocalContactInfo,
            offlineFeatures
        };
    }

    /// <summary>
    /// Returns a list holding the name "offline" only when the call is not secure and that toggle
    /// is enabled. Otherwise the list is empty.
    /// </summary>
    public static async Task<IList<string>> GetOfflineFeatures(this IFeatureManager featureManager, bool isSecure = false, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(featureManager);

        var result = new List<string>();

        // The && short-circuits, so the feature manager is not queried at all for secure calls.
        if (!isSecure && await featureManager.IsEnabledAsync(FeatureToggle.offline))
            result.Add(FeatureToggle.offline.ToString());

        cancellationToken.ThrowIfCancellationRequested();

        return result;
    }

    public static async Task<IList<string>> GetFeatures(this IFeatureManager featureManager, CancellationToken cancellationToken = default)
    {
        ArgumentNullException.ThrowIfNull(featureManager);

        var result = new List<string>();

        // Walks every FeatureToggle enum value and keeps the names of those the feature manager
        // reports as enabled. Cancellation is checked before each query.
        foreach (FeatureToggle toggle in Enum.GetValues(typeof(FeatureToggle)))
        {
            cancellationToken.ThrowIfCancellationRequested();

            if (await featureManager.IsEnabledAsync(toggle.ToString()))
                result.Add(toggle.ToString());
        } 

        return result;
    }

    /// <summary>
    /// Returns fallback only when the key is missing. A key that is present but holds null gives
    /// default(T), and a stored value of another type throws InvalidCastException.
    /// </summary>
    public static T GetValueAs<T>(
        this ItemContextShouldBeVisibleDTO dto,
        ItemContextKey key,
        T fallback = default)
    {
        ArgumentNullException.ThrowIfNull(dto);

        if (!dto.ContainsKey(key)) return fallback;

        return (T)dto[key];
    }

    /// <summary>
    /// Changes dto.ShouldBeVisible in place and returns that same instance. It keeps any values
    /// already present and only fills the missing keys.
    /// </summary>
    public static ItemContextShouldBeVisibleDTO GetShouldBeVisibleWithDefaults(this DefaultsDTO dto)
    {
        ArgumentNullException.ThrowIfNull(dto);

        // Runs before the null check because FixBooleanConversion returns immediately on null. It
        // turns "True"/"False" strings into bools so the casts to bool below succeed.
        dto.ShouldBeVisible.FixBooleanConversion();

        dto.ShouldBeVisible ??= new ItemContextShouldBeVisibleDTO();

        // Every key defaults to true except IsContinuousPreview, which defaults to false.
        dto.ShouldBeVisible[ItemContextKey.IsDocEditAllowed]                      = dto.ShouldBeVisible.GetValueAs(ItemContextKey.IsDocEditAllowed, true);
        dto.ShouldBeVisible[ItemContextKey.IsDocDownloadAllowed]                  = dto.ShouldBeVisible.GetValueAs(ItemContextKey.IsDocDownloadAllowed, true);
        dto.ShouldBeVisible[ItemContextKey.IsDocAssignmentAllowed]                = dto.ShouldBeVisible.GetValueAs(ItemContextKey.IsDocAssignmentAllowed, true);
        dto.ShouldBeVisible[ItemContextKey.IsFolderClassificationEditAllowed]     = dto.ShouldBeVisible.GetValueAs(ItemContextKey.IsFolderClassificationEditAllowed, true);
        dto.ShouldBeVisible[ItemContextKey.IsDocClassificationEditAllowed]        = dto.ShouldBeVisible.GetValueAs(ItemContextKey.IsDocClassificationEditAllowed, true);
        dto.ShouldBeVisible[ItemContextKey.IsContinuousPreview]                   = dto.ShouldBeVisible.GetValueAs(ItemContextKey.IsContinuousPreview, false);
        dto.ShouldBeVisible[ItemContextKey.IsDocSendByEmailAllowed]               = dto.ShouldBeVisible.GetValueAs(ItemContextKey.IsDocSendByEmailAllowed, true);
        dto.ShouldBeVisible[ItemContextKey.CyroRelSyncIntegration]               = dto.ShouldBeVisible.GetValueAs(ItemContextKey.CyroRelSyncIntegration, true);

        return dto.ShouldBeVisible;
    }

    /// <summary>
    /// Necessary for running tests
    /// </summary>
    public static IList<T> Clone<T>(this IList<T> self)
    {
        if (self is null) return null;

        if (typeof(ICloneable<T>).IsAssignableFrom(typeof(T)))
        {
            return self.Select(x => ((ICloneable<T>)x).Clone()).ToList();
        }
        
        // Otherwise a new list holds the same element references, a shallow copy.
        return new List<T>(self);
    }

    /// <summary>
    /// Necessary for running tests
    /// </summary>
    public static IEnumerable<T> Clone<T>(this IEnumerable<T> self)
    {
        if (self is null) return null;

        if (typeof(ICloneable<T>).IsAssignableFrom(typeof(T)))
        {
            // Select is deferred, so cloning happens while the result is enumerated, and each new
            // enumeration produces fresh clones.
            return self.Select(x => ((ICloneable<T>)x).Clone());
        }
        
        return new List<T>(self);
    }

    /// <summary>
    /// Each value is handled by the first rule it matches, in this order: ICloneable values are
    /// cloned, string and object dictionaries are copied recursively, lists are rebuilt item by
    /// item, and anything else is shared by reference.
    /// </summary>
    public static IDictionary<string, object> DeepCopyDictionary(this IDictionary<string, object> original)
    {
        if (original == null) return null;

        var ret = new Dictionary<string, object>(original.Count);

        foreach (var entry in original.Keys)
        {
            // Arrays implement ICloneable, so they take this branch and never reach the IList
            // handling below.
            if (original[entry] is ICloneable)
            {
                ret[entry] = ((ICloneable)original[entry]).Clone();
                continue;
            }

            if (original[entry] is IDictionary<string, string>)
            {
                ret[entry] = DeepCopyDictionary((IDictionary<string, string>)original[entry]);
                continue;
            }

            if (original[entry] is IDictionary<string, object>)
            {
                ret[entry] = DeepCopyDictionary((IDictionary<string, object>)original[entry]);
                continue;
            }

            if (original[entry] is IList)
            {
                var list = (IList)original[entry];
                // Creates an empty list of the same runtime type, which requires that type to have
                // a public parameterless constructor.
                var newList = (IList)System.Activator.CreateInstance(list.GetType());

                foreach (var item in list)
                {
                    if (item is ICloneable)
                    {
                        newList.Add(((ICloneable)item).Clone());
                    }
                    else if (item is IDictionary<string, string>)
                    {
                        newList.Add(DeepCopyDictionary((IDictionary<string, string>)item));
                    }
                    else if (item is IDictionary<string, object>)
                    {
                        newList.Add(DeepCopyDictionary((IDictionary<string, object>)item));
                    }
                    else
                    {
                        // Items that are neither ICloneable nor dictionaries, including nested
                        // lists, are added by reference.
                        newList.Add(item);
                    }
                }

                ret[entry] = newList;
            }
            else
            {
                ret[entry] = original[entry];
            }
        }

        return ret;
    }

    /// <summary>
    /// Copies the pairs into a new Dictionary. Strings are immutable, so the copy is fully
    /// independent of the original.
    /// </summary>
    public static Dictionary<string, string> DeepCopyDictionary(this IDictionary<string, string> original)
    {
        if (original == null) return null;

        var ret = new Dictionary<string, string>(original.Count);
        
        foreach (var entry in original)
        {
            ret.Add(entry.Key, entry.Value);
        }

        return ret;
    }

    /// <summary>
    /// Throws on null. It fills only extension lists that are null; an empty array set in config is
    /// kept as it is.
    /// </summary>
    public static GeneralConfigWithExtras AddDefaultViewerExtensionsIfEmpty(this GeneralConfigWithExtras configuration)
    {
        ArgumentNullException.ThrowIfNull(configuration);

        if (configuration.ImageViewerExtensions == null)
        {
            configuration.ImageViewerExtensions = new[] { ".jpg", ".jpeg", ".gif", ".png" };
        }

        if (configuration.MediaViewerExtensions == null)
        {
            configuration.MediaViewerExtensions = new[] { ".webm", ".mp4", ".ogv", ".mp3", ".wav" };
        }

        if (configuration.HtmlViewerExtensions == null)
        {
            configuration.HtmlViewerExtensions = new[] { ".html", ".htm" };
        }

        return configuration;
    }
}
