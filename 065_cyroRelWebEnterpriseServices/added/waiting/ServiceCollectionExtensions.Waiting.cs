// WAITING COUNTERPART of src/Extensions/ServiceCollectionExtensions.cs (first commit), compiled only while that file
// sits in the WAIT item group (see the csproj and /work/tools/notes/issue9.md). It makes the same registrations as the
// original for the services whose files build today, in the same order; the services whose files still wait
// (folder/share services, the ResultFlags item-context provider) are not registered; TemplateService and FormService build
// but are not registered either, because they take IFolderService (FolderService waits). A request that needs one of
// them fails when its controller is activated. Drop this file together with the WAIT entry of
// ServiceCollectionExtensions.cs.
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
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;

namespace cyroRel.Web.EnterpriseServices.Extensions;

[SuppressMessage(category: "Ignored", checkId: "IL2026:RequiresUnreferencedCode", Justification = "Following best practices in DI")]
public static class ServiceCollectionExtensions
{
  public static IServiceCollection AddEnterpriseServices(this IServiceCollection services, IConfigService configService)
  {
    ArgumentNullException.ThrowIfNull(configService);
    var defaultLanguage = new DefaultLanguage
    {
      Culture = Cultures.Default,
    };
    services.AddSingleton(defaultLanguage);
    services.Configure<RequestLocalizationOptions>(options =>
    {
      options.SetDefaultCulture(defaultLanguage.Culture)
        .AddSupportedCultures(Cultures.Supported.ToArray())
        .AddSupportedUICultures(Cultures.Supported.ToArray());
      options.RequestCultureProviders.Insert(0, new UserRequestCultureProvider());
    });

    services.AddCyroRelIdentity(configService);
    services.AddTransient<IClaimsTransformation, ClaimsTransformation>();

    services.AddSingleton<ILicensingService, LicensingService>();
    services.AddSingleton<ICacheService, CacheService>();
    services.AddSingleton<IPlugins, Plugins>();
    services.AddSingleton<IProvider, Provider>();

    services.AddScoped<IFormEnricher, DocAttributesEnricher>();

    services.AddScoped<IArchiveTargetService, ArchiveTargetService>()
      .AddScoped<IDocumentService, DocumentService>()
      .AddScoped<INoteService, NoteService>()
      .AddScoped<IReminderService, ReminderService>()
      .AddScoped<ISubscriptionService, SubscriptionService>()
      .AddScoped<IMailService, MailService>()
      .AddScoped<IUserSettingService, UserSettingService>()
      .AddScoped<IFavoriteService, FavoriteService>()
      .AddScoped<IUserHomeService, UserHomeService>()
      .AddScoped<ISidebarItemService, SidebarItemService>()
      .AddScoped<ISidebarService, SidebarService>()
      .AddScoped<IWorkflowService, Services.Workflow.WorkflowService>()
      .AddScoped<ISearchService, SearchService>()
      .AddScoped<IRasterMapService, RasterMapService>();

    services.AddScoped<IItemContextProvider, OfflineContextProvider>()
      .AddScoped<IItemContextProvider, DefaultContextProvider>()
      .AddScoped<IItemContextProvider, FormatIdContextProvider>()
      .AddScoped<IItemContextProvider, DocumentContextProvider>()
      .AddScoped<IItemContextProvider, LockedInfoContextProvider>()
      .AddScoped<IItemContextProvider, FolderContextProvider>()
      .AddScoped<IItemContextProvider, ItemStatusContextProvider>()
      .AddScoped<IItemContextProvider, WorkflowContextProvider>()
      .AddScoped<IItemContextProvider, PdfContextProvider>()
      .AddScoped<IItemContextProvider, ViewNameContextProvider>()
      .AddScoped<IItemContextProvider, ShareContextProvider>()
      .AddScoped<IItemContextProvider, TogglesContextProvider>();
    services.AddScoped<IItemContextService, ItemContextService>();
    services.AddScoped<IWorkflowProvider, Services.Workflow.AxonIvyWorkflowProvider>();

    services.AddHttpClient<IUserAvatarService, UserAvatarService>();
    services.AddHttpClient("WithDefaultCredentials").ConfigurePrimaryHttpMessageHandler(() => new HttpClientHandler { UseDefaultCredentials = true });
    services.AddScoped<IPrincipalService, PrincipalService>();
    services.AddScoped<IOfflineService, OfflineService>();

    services.AddFoundatio().Caching.UseInMemory()
            .Locking.UseCache().Messaging.UseInMemory();

    services.AddSignalR(static o => o.EnableDetailedErrors = true).AddNewtonsoftJsonProtocol();
    return services;
  }
}
