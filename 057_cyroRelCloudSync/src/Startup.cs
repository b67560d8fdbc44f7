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

namespace cyroRel.CloudSync;

public class Startup
{
    public IConfiguration Configuration { get; }

    public Startup(IConfiguration configuration) => Configuration = configuration;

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
