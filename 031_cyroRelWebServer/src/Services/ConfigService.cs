/*
 * Loads typed settings sections from IConfiguration into the public properties and reloads them
 * whenever the configuration reports a change. Reload reassigns every property from scratch. For
 * the General section, MergeGeneralDefaults groups Defaults entries that share ItemUri,
 * ExactItemUri and FormatIds and unions their actions by Id. It then adds the actions of
 * AlwaysDefaults entries to every merged entry. Exceptions from the first load in the constructor
 * propagate to the caller, while exceptions during change-triggered reloads are only logged.
 */
using cyroRel.Web.Common.Config;
using cyroRel.Web.Common.Utils.Config;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Extensions;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Server.Helpers;
using Microsoft.Extensions.Configuration;
using Serilog;
using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Web.Server.Services
{
	public class ConfigService : IConfigService
	{
		private static readonly ILogger logger = Log.ForContext<ConfigService>();

		public ConfigService(IConfiguration configuration)
		{
			ArgumentNullException.ThrowIfNull(configuration, nameof(configuration));

			// The initial load runs before subscribing, so the properties are populated as soon as
			// construction finishes.
			Reload(configuration);

			// subscribe for changes
			configuration.OnChange(state =>
			{
				logger.LogInformation("Reloading appsettings configuration...");
				try
				{
					Reload(configuration);
				}
				catch(Exception ex)
				{
					// Properties assigned before the failing step keep their new values, and the
					// remaining properties keep their previous ones.
					logger.LogError(ex, "Error while reloading appsettings configuration!");
				}
			}, this);
		}

		public ServerHostConfig WebHostConfig { get; private set; }

		public GeneralConfigWithExtras GeneralConfig { get; private set; }

		public AuthenticationConfig AuthConfig { get; private set; }

		public BrandingConfig BrandingConfig { get; private set; }

		public UrlsConfigExtended UrlsConfig { get; private set; }

		public void Reload(IConfiguration configuration)
		{
			ArgumentNullException.ThrowIfNull(configuration, nameof(configuration));

			// General
			var generalSection = configuration.GetSection("General");
			// A missing section yields an empty instance, so the calls below can dereference
			// GeneralConfig.
			GeneralConfig = generalSection.CustomGet<GeneralConfigWithExtras>() ?? new GeneralConfigWithExtras();
			try
			{
				GeneralConfig.AddDefaultViewerExtensionsIfEmpty();
				GeneralConfig.Defaults = MergeGeneralDefaults();
			}
			catch(Exception ex)
			{
				// On failure, Defaults keeps whatever it held before the merge, and the rest of
				// Reload still runs.
				logger.Error(ex, "Could not merge General:Defaults");
			}

			// Web
			WebHostConfig = configuration.GetValidatedConfig<ServerHostConfig>("Web") ?? new();

			// Urls
			UrlsConfig = configuration.GetValidatedConfig<UrlsConfigExtended>() ?? new();

			// Branding
			BrandingConfig = configuration.GetValidatedConfig<BrandingConfig>("Branding") ?? new();

			// Authentication
			AuthConfig = configuration.GetValidatedConfig<AuthenticationConfig>("Authentication");
			// Authentication has no fallback, so AuthConfig stays null when the section is absent
			// or not returned.
			if(AuthConfig != null)
			{
				AuthConfig.Google.IsValid();
				AuthConfig.HttpImpersonation.IsValid();
				AuthConfig.Microsoft.IsValid();
				AuthConfig.Salesforce.IsValid();
			}

			var generalFeatures = configuration.GetSection("General:Features");
			// With Microsoft.Extensions.Configuration, Value is null for a section that only has
			// children, so this warns only when General:Features holds a plain value.
			if(generalFeatures.Value != null)
			{
				logger.Warning("General/Features has been superseded by FeatureManagement - please manually migrate those settings otherwise they will be ignored!");
			}
		}

		private List<DefaultsDTO> MergeGeneralDefaults()
		{
			var getMergedDefaults = new List<DefaultsDTO>();
			foreach(var config in GeneralConfig.Defaults.ToArray())
			{

				// Entries already flagged AlwaysDefaults are never merge targets. Because
				// FormatIds are compared as sets, entries with FormatIds [1,2] and [2,1] and the
				// same ItemUri and ExactItemUri merge into one.
				var existingMatch = getMergedDefaults.Find(a => a.ItemUri == config.ItemUri
					&& a.AlwaysDefaults == false	// Need to keep Defaults with AlwaysDefaults on their own
					&& a.ExactItemUri == config.ExactItemUri
					&& AreEqual(a.FormatIds, config.FormatIds));

				if(existingMatch == null)
				{
					getMergedDefaults.Add(config);
				}
				else
				{
					if(config.ItemActions?.Actions != null)
					{
						if(existingMatch.ItemActions == null)
						{
							existingMatch.ItemActions = config.ItemActions;
						}
						else if(existingMatch.ItemActions.Actions == null)
						{
							existingMatch.ItemActions.Actions = config.ItemActions.Actions;
						}
						else
						{
							// UnionBy keeps the first item seen per Id, so an earlier entry's
							// action wins over a later one with the same Id.
							existingMatch.ItemActions.Actions = existingMatch.ItemActions.Actions.UnionBy(config.ItemActions.Actions, a => a.Id).ToList();
						}
					}
					if(config.ItemActions?.Categories != null)
					{
						if(existingMatch.ItemActions == null)
						{
							existingMatch.ItemActions = config.ItemActions;
						}
						else if(existingMatch.ItemActions.Categories == null)
						{
							existingMatch.ItemActions.Categories = config.ItemActions.Categories;
						}
						else
						{
							existingMatch.ItemActions.Categories = existingMatch.ItemActions.Categories.UnionBy(config.ItemActions.Categories, a => a.Id).ToList();
							// This branch also unions Actions. If the Actions branch above already
							// merged them, repeating the union adds nothing, because those Ids are
							// already present.
							existingMatch.ItemActions.Actions = (existingMatch.ItemActions.Actions ?? Enumerable.Empty<ItemActionConfig>()).UnionBy(config.ItemActions.Actions ?? Enumerable.Empty<ItemActionConfig>(), a => a.Id).ToList();
						}
					}
					if(config.FormActions?.Actions != null)
					{
						if(existingMatch.FormActions == null)
						{
							existingMatch.FormActions = config.FormActions;
						}
						else if(existingMatch.FormActions.Actions == null)
						{
							existingMatch.FormActions.Actions = config.FormActions.Actions;
						}
						else
						{
							existingMatch.FormActions.Actions = existingMatch.FormActions.Actions.UnionBy(config.FormActions.Actions, a => a.Id).ToList();
						}
					}
				}
			}

			// Add "AlwaysDefaults" on top to each
			var alwaysDefaultsList = GeneralConfig.Defaults.Where(a=>a.AlwaysDefaults).ToList();
			// AlwaysDefaults entries may also sit in the merged list themselves, and unioning them
			// with their own actions adds nothing new.
			if(alwaysDefaultsList.Count > 0)
			{
				foreach(var config in getMergedDefaults.ToArray())
				{
					config.ItemActions ??= new();
					// Actions and categories of all AlwaysDefaults entries are flattened and
					// appended after the entry's own. Ids the entry already has are kept as they
					// are.
					config.ItemActions.Actions = (config.ItemActions.Actions ?? Enumerable.Empty<ItemActionConfig>()).UnionBy(alwaysDefaultsList.SelectMany(a => a.ItemActions?.Actions ?? new List<ItemActionConfig>()), a => a.Id).ToList();
					config.ItemActions.Categories = (config.ItemActions.Categories ?? Enumerable.Empty<ItemActionCategoryConfig>()).UnionBy(alwaysDefaultsList.SelectMany(a => a.ItemActions?.Categories ?? new List<ItemActionCategoryConfig>()), a => a.Id).ToList();
					config.FormActions ??= new();
					config.FormActions.Actions = (config.FormActions.Actions ?? Enumerable.Empty<FormActionConfig>()).UnionBy(alwaysDefaultsList.SelectMany(a => a.FormActions?.Actions ?? new List<FormActionConfig>()), a => a.Id).ToList();
				}
			}

			return getMergedDefaults;
		}

		private bool AreEqual<T>(IEnumerable<T> a, IEnumerable<T> b)
		{
			if(a == null && b == null) return true;
			if(a == null || b == null) return false;
			// Order and duplicates are ignored, so [1,2,2] equals [2,1]. Two nulls count as equal,
			// while one null against one list does not.
			return new HashSet<T>(a).SetEquals(b);
		}
	}
}
