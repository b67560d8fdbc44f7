using cyroRel.Web.Common.Utils.IP;
using cyroRel.Web.Domain.ConfigDTO;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.Server.Helpers.FeatureFilters;
using Microsoft.Extensions.Configuration;
using Microsoft.FeatureManagement;
using Microsoft.FeatureManagement.FeatureFilters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Extensions.DependencyInjection
{
  /// <summary>
  /// Extensions methods for working with <see cref="IServiceCollection">service collections</see>.
  /// </summary>
  public static class ServiceCollectionExtensions
  {
    /// <summary>
    /// Registers support functions to manage toggle/feature flags.
    /// </summary>
    /// <param name="services"> Collection of services. </param>
    /// <param name="configuration"> Configuration with parsed toggles. </param>
    /// <returns> Collection of services. </returns>
    public static IServiceCollection AddFeatureToggles(this IServiceCollection services, IConfiguration configuration)
    {
      if (services is null)
      {
        throw new ArgumentNullException(nameof(services));
      }

      if (configuration is null)
      {
        throw new ArgumentNullException(nameof(configuration));
      }

      // Browser detection and the IP check service are registered here so the feature filters can
      // resolve them.
      services.AddBrowserDetection();
      services.AddSingleton<IIPCheckService, IPCheckService>();

      //start registering features and built in filters
      services.AddFeatureManagement(getFeatureTogglesConfiguration(services, configuration))
        .AddFeatureFilter<ClientFilter>()
        .AddFeatureFilter<TimeWindowFilter>()  //needs string Start/End date
        .AddFeatureFilter<PercentageFilter>(); //expect Value between 0-100
      return services;
    }

    //A list to control that features are turned off when no implementation is defined and to specify what controller belongs to a feature
    private static readonly Dictionary<Type, FeatureToggle> featureServiceMapping = new()
    {
      [typeof(INoteService)] = FeatureToggle.Notes,
      [typeof(IMailService)] = FeatureToggle.Postmarks,
      [typeof(IReminderService)] = FeatureToggle.Reminders,
      [typeof(IRasterMapService)] = FeatureToggle.RasterMaps,
      [typeof(IShareService)] = FeatureToggle.Shares,
      [typeof(ITemplateService)] = FeatureToggle.Templates,
      [typeof(IWorkflowService)] = FeatureToggle.Workflows,
    };

    /// <summary> Merges provided configuration with additional fallback values for features enabling.<br/> Priority is based on "overwrite" method (next/added configuration has higher priority) </summary>
    /// <param name="services"> Collection of services. </param>
    /// <param name="configuration"> Provided configuration. </param>
    /// <returns> Collection of services. </returns>
    private static IConfiguration getFeatureTogglesConfiguration(IServiceCollection services, IConfiguration configuration)
    {
      // Matches by simple type name within cyroRel.Web.Domain namespaces only, so services must be
      // registered before AddFeatureToggles is called or their features default to false.
      var implementedFeatures = services.Where(sd => sd.ServiceType.Namespace.StartsWith("cyroRel.Web.Domain", StringComparison.OrdinalIgnoreCase)).Select(sd => sd.ServiceType.Name).ToList();
      var fallbackSettings = new List<KeyValuePair<string, string>>();

      // Writes "true" or "false" per feature, for example FeatureManagement:Notes=false when no
      // INoteService is registered. An implemented feature that is already configured keeps its setting.
      foreach (var featureMap in featureServiceMapping)
      {
        if (implementedFeatures.Contains(featureMap.Key.Name) && configuration.GetSection($"FeatureManagement:{featureMap.Value}").Exists())
        {
          continue;
        }
        fallbackSettings.Add(new KeyValuePair<string, string>($"FeatureManagement:{featureMap.Value}", implementedFeatures.Contains(featureMap.Key.Name).ToString().ToLowerInvariant())
        );
      }

      // Sources added later override earlier ones, so these computed values take priority over the
      // supplied configuration for the features they contain.
      return new ConfigurationBuilder()
        .AddConfiguration(configuration)
        .AddInMemoryCollection(fallbackSettings)
        .Build();
    }
  }
}
