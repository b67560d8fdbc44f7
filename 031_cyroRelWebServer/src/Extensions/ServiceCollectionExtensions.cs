/*
 * Registers feature management so that each toggle tied to a domain service interface is switched
 * on exactly when that interface is registered in the service collection. AddFeatureToggles adds
 * browser detection, the IP check service and feature management with three feature filters, and
 * feeds it a configuration built by getFeatureTogglesConfiguration. That configuration layers
 * generated in-memory toggle values over the application configuration. The registered services
 * are read at that moment, so only services added before AddFeatureToggles is called count.
 */
using cyroRel.Web.Common.Utils.IP;
using cyroRel.Web.Domain;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Services;

using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.FeatureManagement;

using System;
using System.Collections.Generic;
using System.Linq;

namespace cyroRel.Web.Server.Extensions
{
	public static class ServiceCollectionExtensions
	{
		public static IServiceCollection AddFeatureToggles(this IServiceCollection services, IConfiguration configuration)
		{
			ArgumentNullException.ThrowIfNull(services);
			ArgumentNullException.ThrowIfNull(configuration);

			services.AddBrowserDetection();

			services.AddSingleton<IIPCheckService, IPCheckService>();
			services.AddFeatureManagement(getFeatureTogglesConfiguration(services, configuration))
				.AddFeatureFilter<Helpers.FeatureFilters.ClientFilter>()
				.AddFeatureFilter<Microsoft.FeatureManagement.FeatureFilters.TimeWindowFilter>()
				.AddFeatureFilter<Microsoft.FeatureManagement.FeatureFilters.PercentageFilter>();

			return services;
		}

		/// <summary>
		/// Interface-to-toggle table. The toggle key uses the enum member name, so IMailService
		/// controls FeatureManagement:Mail.
		/// </summary>
		private static readonly Dictionary<Type, FeatureToggle> featureServiceMapping = new Dictionary<Type, FeatureToggle> {
				{ typeof(IOfflineService), FeatureToggle.Offline },
				{ typeof(INoteService), FeatureToggle.Notes },
				{ typeof(IMailService), FeatureToggle.Mail },
				{ typeof(IReminderService), FeatureToggle.Reminders },
				{ typeof(IRasterMapService), FeatureToggle.MapSnapshots },
				{ typeof(IShareService), FeatureToggle.Sharing },
				{ typeof(ISubscriptionService), FeatureToggle.Subscriptions },
				{ typeof(ITemplateService), FeatureToggle.Templates },
				{ typeof(IWorkflowService), FeatureToggle.Workflows }
		};

		internal static IConfiguration getFeatureTogglesConfiguration(IServiceCollection services, IConfiguration configuration)
		{
			// Matched by interface name alone, only for service types in the cyroRel.Web.Domain
			// namespaces.
			var servicesImplementedInterfaces = services.Where(sd => sd.ServiceType.Namespace.StartsWith("cyroRel.Web.Domain", StringComparison.OrdinalIgnoreCase)).Select(sd => sd.ServiceType.Name).ToList();
			// Holds the generated key/value pairs. For example, FeatureManagement:Notes is "true"
			// when an INoteService is registered and "false" otherwise.
			var map = new List<KeyValuePair<string, string>>();

			// In the combined configuration built below, the in-memory source is added last. Its
			// generated values therefore replace same-named keys from the configuration file,
			// while other keys pass through unchanged.
			foreach (var pair in featureServiceMapping) {
				// this is special one which requires additional access to configuration
				if (pair.Value == FeatureToggle.Offline) {
					// is used for single/multiple user model
					// check if config setting is turned off
					if (!configuration.GetValue<bool>($"FeatureManagement:{pair.Value}")) {
						// config overrides any toggles
						continue;
					}
				}

				// The value is lower-cased so it reads as a boolean string. For Offline, this
				// entry is reached only when configuration already has it true, and then the
				// service registration decides the final value.
				map.Add(new KeyValuePair<string, string>(
					$"FeatureManagement:{pair.Value}",
					servicesImplementedInterfaces.Contains(pair.Key.Name).ToString().ToLowerInvariant())
				);
			}

			// in config file may be defined additional/other toggles so try union
			return new ConfigurationBuilder()
					.AddConfiguration(configuration)
					.AddInMemoryCollection(map)
					.Build();
		}
	}
}
