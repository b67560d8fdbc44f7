using cyroRel.CloudSync.O365;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using System;
using System.Threading.Tasks;
using cyroRel.CloudSync.DB;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using cyroRel.CloudSync.API;

namespace cyroRel.CloudSync;

public class Startup
{
    public IConfiguration Configuration { get; }

    public Startup(IConfiguration configuration) => Configuration = configuration;

    // This method gets called by the runtime. Use this method to add services to the container.
    // It registers what the code asks of the container.
    public void ConfigureServices(IServiceCollection services)
    {
        services.AddControllers();
        services.AddMemoryCache();

        // AppSettings are the root keys (O365, SyncSecurity, ...); Configure also registers the
        // change token source cyroRelService ties its cache to.
        services.Configure<AppSettings>(Configuration);

        // "DB" holds either one DBConfig or a list (Configs + Default); without it, or with no
        // Type, DatabaseConfiguration fetches the settings from the Admin API.
        var dbSection = Configuration.GetSection("DB");
        var dbList = dbSection.Get<cyroRel.CloudSync.DB.DB>();
        if ((dbList?.Configs?.Count ?? 0) > 0)
            services.AddSingleton(Options.Create(dbList.DefaultConfig));
        else
            services.Configure<DBConfig>(dbSection);

        var urlsConfig = Configuration.GetSection("Urls").Get<UrlsConfigExtended>();
        if (urlsConfig != null)
            services.AddSingleton(urlsConfig);

        services.AddCoreApiClients(Configuration);
        services.AddAdminApiClients(Configuration);

        services.AddSingleton<DatabaseConfiguration>();
        services.AddSingleton<IDatabaseConfiguration>(sp => sp.GetRequiredService<DatabaseConfiguration>());
        services.AddDbContext<CloudSyncDbContext>((sp, options) => options.UseDbConfig(sp.GetRequiredService<DatabaseConfiguration>().Config));
        services.AddScoped<ISubscriptionStore, SubscriptionStoreDB>();

        services.AddScoped<IGraphService, GraphService>();
        services.AddSingleton<IcyroRelService, cyroRelService>();

        // The first request of the queue is a full sync: it reads every subscription's changes
        // and (re)subscribes them, so notifications flow after a start.
        var queue = new SyncCloudTaskQueue();
        queue.Enqueue(new SyncRequest(SyncType.SyncAfterStart));
        services.AddSingleton<ISyncCloudTaskQueue>(queue);
        services.AddHostedService<BackgroundSyncService>();
    }

    // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
    public static void Configure(IApplicationBuilder app ,IWebHostEnvironment env)
    {
        // The detailed exception page is shown only in Development, so stack traces never reach
        // other environments.
        if (env.IsDevelopment())
            app.UseDeveloperExceptionPage();

        // UseRouting must come before UseEndpoints, or the mapped endpoints are never matched.
        app.UseRouting();
        app.UseEndpoints(endpoints =>
        {
            endpoints.MapControllers();
            // The root path returns plain text, so a running check needs no controller or
            // database.
            endpoints.MapGet("/", async context =>
            {
                await context.Response.WriteAsync("cyroRel.CloudSync is running!\r\n").ConfigureAwait(false);
            });
        });
    }
}
