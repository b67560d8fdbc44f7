/*
 * Registers the enterprise web layer's services in one call. It sets up localization with a
 * user-based culture provider first, then identity and claims transformation, app-wide singletons,
 * per-request services, item context providers, form enrichers and HTTP clients. It also adds
 * in-process Foundatio caching, locking and messaging, and SignalR. The config service goes to the
 * identity setup and must not be null. Call it while building the service collection, before the
 * provider is built.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.Http;
using Foundatio;
using cyroRel.Web.Domain.Abstractions;
using cyroRel.Web.Domain.Enricher;
using cyroRel.Web.Domain.Helpers;
using cyroRel.Web.Domain.Providers;
using cyroRel.Web.Domain.Services;
using cyroRel.Web.EnterpriseServices.Enricher;
using cyroRel.Web.EnterpriseServices.Identity;
using cyroRel.Web.EnterpriseServices.Providers;
using cyroRel.Web.EnterpriseServices.Services;
using cyroRel.Web.EnterpriseServices.Services.Workflow;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace cyroRel.Web.EnterpriseServices.Extensions;

[SuppressMessage(category: "Ignored", checkId: "IL2026:RequiresUnreferencedCode", Justification = "Following best practices in DI")]
public static class ServiceCollectionExtensions
{
  public static IServiceCollection AddEnterpriseServices(this IServiceCollection services, IConfigService configService)
  {
    // Throws ArgumentNullException before anything is registered, so a null config leaves the
    // collection untouched.
    ArgumentNullException.ThrowIfNull(configService);
    // Default language
    var defaultLanguage = new DefaultLanguage
    {
      Culture = Cultures.Default,
    };
    // The same instance is registered and captured by the localization lambda below, so both see
    // one culture.
    services.AddSingleton(defaultLanguage);
    // Culture settings
    services.Configure<RequestLocalizationOptions>(options =>
    {
      options.SetDefaultCulture(defaultLanguage.Culture)
        .AddSupportedCultures(Cultures.Supported.ToArray())
        .AddSupportedUICultures(Cultures.Supported.ToArray());
      // Index 0 puts this provider ahead of the built-in query string, cookie and Accept-Language
      // providers, so its culture wins whenever it returns one.
      options.RequestCultureProviders.Insert(0, new UserRequestCultureProvider());
    });

    services.AddCyroRelIdentity(configService);
    // Transient, so a new ClaimsTransformation is created each time one is resolved.
    services.AddTransient<IClaimsTransformation, ClaimsTransformation>();

    // These four are created once and shared by all requests, so any state they keep is shared
    // across concurrent requests.
    services.AddSingleton<ILicensingService, LicensingService>();
    services.AddSingleton<ICacheService, CacheService>();
    services.AddSingleton<IPlugins, Plugins>();
    services.AddSingleton<IProvider, Provider>();

    services.AddFormEnrichers();

    // Simple providers and service
    services.AddScoped<IArchiveTargetService,ArchiveTargetService>()
      .AddScoped<IDocumentService, DocumentService>()
      .AddScoped<IFolderService, FolderService>()
      .AddScoped<ITemplateService, TemplateService>()
      .AddScoped<INoteService, NoteService>()
      .AddScoped<IReminderService, ReminderService>()
      .AddScoped<ISubscriptionService, SubscriptionService>()
      .AddScoped<IFormService, FormService>()
      .AddScoped<IMailService, MailService>()
      .AddScoped<IShareService, ShareService>()
      .AddScoped<IUserSettingService, UserSettingService>()
      .AddScoped<IFavoriteService, FavoriteService>()
      .AddScoped<IUserHomeService, UserHomeService>()
      .AddScoped<ISidebarItemService, SidebarItemService>()
      .AddScoped<ISidebarService, SidebarService>()
      .AddScoped<IWorkflowService, Services.Workflow.WorkflowService>()
      .AddScoped<ISearchService, SearchService>()
      .AddScoped<IRasterMapService, RasterMapService>();

    services.AddItemContextProviders();
    services.AddScoped<IItemContextService, ItemContextService>();
    services.AddScoped<IWorkflowProvider, AxonIvyWorkflowProvider>();

    // Typed client: the factory builds UserAvatarService with its own managed HttpClient.
    services.AddHttpClient<IUserAvatarService, UserAvatarService>();
    // Requests through this named client send the credentials of the account the process runs as,
    // as used by Windows authentication.
    services.AddHttpClient("WithDefaultCredentials").ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler { UseDefaultCredentials = true });
    services.AddScoped<IPrincipalService, PrincipalService>();
    services.AddScoped<IOfflineService, OfflineService>();

    // Foundatio Service
    services.AddFoundatio().Caching.UseInMemory()
            .Locking.UseCache().Messaging.UseInMemory();

    // SignalR Hubs
    services.AddSignalR(static o => o.EnableDetailedErrors = true).AddNewtonsoftJsonProtocol();
    // Returns the same collection so callers can chain further registrations.
    return services;
  }

  /// <summary>
  /// All thirteen register the same interface, so resolving IEnumerable&lt;IItemContextProvider&gt;
  /// yields them in this order, while resolving a single IItemContextProvider gives the last one,
  /// TogglesContextProvider.
  /// </summary>
  private static IServiceCollection AddItemContextProviders(this IServiceCollection services) =>
    services
      .AddScoped<IItemContextProvider, OfflineContextProvider>()
      .AddScoped<IItemContextProvider, DefaultContextProvider>()
      .AddScoped<IItemContextProvider, FormatIdContextProvider>()
      .AddScoped<IItemContextProvider, DocumentContextProvider>()
      .AddScoped<IItemContextProvider, LockedInfoContextProvider>()
      .AddScoped<IItemContextProvider, FolderContextProvider>()
      .AddScoped<IItemContextProvider, ItemStatusContextProvider>()
      .AddScoped<IItemContextProvider, WorkflowContextProvider>()
      .AddScoped<IItemContextProvider, ResultFlagsContextProvider>()
      .AddScoped<IItemContextProvider, PdfContextProvider>()
      .AddScoped<IItemContextProvider, ViewNameContextProvider>()
      .AddScoped<IItemContextProvider, ShareContextProvider>()
      .AddScoped<IItemContextProvider, TogglesContextProvider>()
    ;

  /// <summary>
  /// Only one form enricher is registered; further AddScoped&lt;IFormEnricher, ...&gt; calls would
  /// add to the set resolved as IEnumerable&lt;IFormEnricher&gt;.
  /// </summary>
  private static IServiceCollection AddFormEnrichers(this IServiceCollection services) =>
    services.AddScoped<IFormEnricher, DocAttributesEnricher>();
}
