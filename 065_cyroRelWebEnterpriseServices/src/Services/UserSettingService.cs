/*
 * Builds and saves per-user settings and assembles the current-user payload for the web client.
 * GetUserSettings and SaveUserSettings read and write the user's language through the provider's
 * client settings. GetUser fills a UserInfoResultDTO step by step from several injected services,
 * then adds an avatar unless the request is secure or a mini view. Item and form action configs,
 * including those nested in each configured default, are cloned from the general config. The
 * clones get boolean fixes and are then passed through CheckConfigsAsync before being returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;
using cyroRel.API;
using cyroRel.Web.Domain;
using static cyroRel.Web.Domain.Abstractions.Cultures;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.DTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Extensions;
using Microsoft.AspNetCore.Http;
using Microsoft.FeatureManagement;
using Serilog;

namespace cyroRel.Web.EnterpriseServices.Services
{
	public class UserSettingService : IUserSettingService
	{
		/// <summary>
		/// One static logger shared by all instances, tagged with this class as its source context.
		/// </summary>
		private static readonly ILogger _logger = Log.ForContext<UserSettingService>();

		private readonly IProvider provider;
		private readonly IConfigService configService;
		private readonly IUserResolverService userResolverService;
		private readonly IJwtService jwtService;
		private readonly IOfflineService offlineService;
		private readonly IPrincipalService principalService;
		private readonly ISidebarService sidebarService;
		private readonly IFavoriteService favoriteService;
		private readonly IWorkflowProviderAggregatorService workflowAggregatorService;
		private readonly IHttpContextAccessor httpContextAccessor;
		private readonly IUserAvatarService userAvatarService;
		private readonly ILocalizationService localizationService;
		private readonly IFeatureManager featureManager;
		private readonly IIdentityService identityService;

		public UserSettingService(
			IProvider provider,
			IConfigService configService,
			IUserResolverService userResolverService,
			IJwtService jwtService,
			IOfflineService offlineService,
			IPrincipalService principalService,
			ISidebarService sidebarService,
			IFavoriteService favoriteService,
			IWorkflowProviderAggregatorService workflowAggregatorService,
			IHttpContextAccessor httpContextAccessor,
			IUserAvatarService userAvatarService,
			ILocalizationService localizationService,
			IFeatureManager featureManager,
			IIdentityService identityService
		)
		{
			this.provider = provider;
			this.configService = configService;
			this.userResolverService = userResolverService;
			this.jwtService = jwtService;
			this.offlineService = offlineService;
			this.principalService = principalService;
			this.sidebarService = sidebarService;
			this.favoriteService = favoriteService;
			this.workflowAggregatorService = workflowAggregatorService;
			this.httpContextAccessor = httpContextAccessor;
			this.userAvatarService = userAvatarService;
			this.localizationService = localizationService;
			this.featureManager = featureManager;
			this.identityService = identityService;
		}

		public async Task<UserSettingsResultDTO> GetUserSettings(CancellationToken cancellationToken = default)
		{
			_logger.LogMethodTrace(nameof(GetUserSettings));
			UserSettingsResultDTO result = new UserSettingsResultDTO();
			// A language with a non-blank Region shows as "Name (Region)", otherwise only its
			// Name. Sorting uses that display text. The OrderBy query is deferred, so it runs when
			// AllLanguages is enumerated.
			result.AllLanguages = Languages.Select(l => new LanguageInfoDTO
			                                            {
				                                            Code = l.Code,
				                                            // i.e. " (cs-CZ)" and " (cs)" will be removed from the name of the language;
				                                            // this is done so that e.g. the drop-down list in the User Settings does not display
				                                            // "čeština (v České republice) (cs-CZ)" and "čeština (cs)"
				                                            // but "čeština (v České republice)" and "čeština"
				                                            Name = string.IsNullOrWhiteSpace(l.Region) ? l.Name : $"{l.Name} ({l.Region})",
			                                            })
			                               .OrderBy(l => l.Name);
			// The current language comes from the provider for the resolved user, not from the
			// thread culture.
			result.Current.Language = await provider.GetUserLanguage(userResolverService.User);

			// Each identity URI is set only when the user's JWT allows that action; otherwise the
			// field keeps its DTO default.
			if (jwtService.IsPasswordChangeAllowed(userResolverService.User))
			{
				result.IdentityChangePasswordUri = identityService.IdentityChangePasswordUri.ToString();
			}

			if (jwtService.Is2FaAllowed(userResolverService.User))
			{
				result.Identity2FaUri = identityService.Identity2FaUri.ToString();
			}

			return result;
		}

		public async Task<bool> SaveUserSettings(UserSettingsDTO settings, CancellationToken cancellationToken = default)
		{
			_logger.LogMethodTrace(nameof(SaveUserSettings));

			// Throws before any provider call, so a null argument changes nothing.
			ArgumentNullException.ThrowIfNull(settings);

			// Read-modify-write: fetching the stored settings first keeps every field except
			// Language as it was.
			Nornenia.Unify.Common.ClientSettings clientSettings = await provider.GetClientSettings(userResolverService.User);
			clientSettings.Language = settings.Language;

			bool res = await provider.SaveClientSettings(userResolverService.User, clientSettings);

			// invalidate token cache to make provider reflect client settings change
			if (res)
			{
				// Runs only after a successful save, so a failed save leaves cached tokens in
				// place.
				provider.InvalidateTokenCache(jwtService.GetAccessToken(userResolverService.User));
			}

			return res;
		}

		/// <inheritdoc />
		public async Task<UserInfoResultDTO> GetUser(CancellationToken cancellationToken = default)
		{
			_logger.LogMethodTrace(nameof(GetUser));

			// The base DTO comes from the provider's current user; the lines below overwrite or
			// add the remaining fields.
			UserInfoResultDTO result = (await provider.U.GetCurrentUser()).fromUnifyUser();
			result.Provider_fileVersion = HierarchyProvider.FileVersion;
			result.Provider_serviceVersion = HierarchyProvider.InterfaceVersion.ToString();
			// Both separators follow whatever UI culture is set on the current thread when this
			// runs.
			result.DecimalSeparator = Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberDecimalSeparator;
			result.ThousandSeparator = Thread.CurrentThread.CurrentUICulture.NumberFormat.NumberGroupSeparator;
			// False when the service is missing, when it returns null, or when it returns an empty
			// list.
			result.HasOfflineItems = offlineService != null && (await offlineService.GetOfflineItems(cancellationToken))?
				                                                  .Any() == true;
			result.Language = await principalService.GetCurrentUserLanguage(null, cancellationToken);
			// Short-circuits, so IsTenantAdmin is not called for a root admin.
			result.IsAdmin = await principalService.IsRootAdmin(userResolverService.User, cancellationToken)
			                 || await principalService.IsTenantAdmin(userResolverService.User, cancellationToken);
			result.Sites = await sidebarService.GetSites(cancellationToken);
			result.Features = await featureManager.GetFeatures(cancellationToken);
			result.Favorites = await favoriteService.GetFavorites(cancellationToken);
			// Cloning keeps the in-place fixes and reassignments in the helpers from altering the
			// shared GeneralConfig.
			result.ItemActions = await getItemActions(configService.GeneralConfig.ItemActions.Clone());
			result.FormActions = await getFormActions(configService.GeneralConfig.FormActions.Clone());
			result.IsWfEnabled = await workflowAggregatorService.IsEnabled(null, cancellationToken);
			// Has to run after IsWfEnabled is set, because the navigation depends on that flag.
			result.MainNavigation = await sidebarService.GetMainNavigation(result.IsWfEnabled, cancellationToken);
			result.Defaults = await getDefaults(cancellationToken);

			// For secure or mini-view requests, the result is returned without any avatar, not
			// even the default one.
			if (httpContextAccessor.HttpContext.IsSecure()
			    || httpContextAccessor.HttpContext.IsMiniView())

			{
				return result;
			}

			byte[] res = await userAvatarService.GetUserAvatarOrDefault(result.Id, cancellationToken);
			if (res != null)
			{
				try
				{
					result.Avatar = Base64Image.ToString(res);
				}
				catch (NotSupportedException ex)
				{
					// The error is logged and Avatar stays null, so the default silhouette below
					// replaces it.
					_logger.LogError(LoggingEvents.FileParsingError, ex, "Cannot calculate User Avatar for user {id}", result.Id);
				}
			}

			// if has no avatar, use default neutral silhouette
			if (result.Avatar == null)
			{
				result.Avatar = $"data:image/jpeg;base64,{UserInfoResultDTO.DefaultAvatar}";
			}

			return result;
		}

		/// <summary>
		/// Returns null for null input. Otherwise it mutates and returns the same instance, so
		/// callers pass a clone.
		/// </summary>
		private async Task<ItemActionsConfig> getItemActions(ItemActionsConfig result)
		{
			if (result == null)
			{
				return null;
			}

			// fix configuration issue: other configurations have permissions and the ItemActions was missed
			result.Actions?.ForEach(action =>
			{
				// Each action gets the boolean fix on both its command props and its view. The
				// null-conditionals skip any missing level.
				action?
					.CommandAction?
					.Props?
					.FixBooleanConversion();

				action?
					.View?
					.FixBooleanConversion();
			});

			// Categories and Actions are both replaced by what CheckConfigsAsync returns, not
			// edited in place.
			result.Categories = await result.Categories.CheckConfigsAsync(localizationService, principalService);
			result.Actions = await result.Actions.CheckConfigsAsync(localizationService, principalService);
			return result;
		}

		/// <summary>
		/// Works like getItemActions, but only command props get the boolean fix and there are no
		/// categories to check.
		/// </summary>
		private async Task<FormActionsConfig> getFormActions(FormActionsConfig result)
		{
			if (result == null)
			{
				return null;
			}

			// fix configuration issue: other configurations have permissions and the ItemActions was missed
			result.Actions?.ForEach(action =>
			{
				action?
					.CommandAction?
					.Props?
					.FixBooleanConversion();
			});

			result.Actions = await result.Actions.CheckConfigsAsync(localizationService, principalService);
			return result;
		}

		private async Task<IList<DefaultsDTO>> getDefaults(CancellationToken cancellationToken)
		{
			// Works on a clone of the configured defaults, so the general config is left
			// untouched.
			IList<DefaultsDTO> result = configService.GeneralConfig.Defaults.Clone();
			foreach (DefaultsDTO dto in result)
			{
				// Cancellation is checked once per entry, because the action helpers take no
				// token.
				cancellationToken.ThrowIfCancellationRequested();

				// Each default's nested action configs go through the same fixes and checks as the
				// top-level ones; a null config stays null.
				dto.FormActions = await getFormActions(dto.FormActions);
				dto.ItemActions = await getItemActions(dto.ItemActions);
			}

			return result;
		}
	}
}
