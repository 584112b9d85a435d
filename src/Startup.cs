using System;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;

namespace Repository
{
    /// <summary>
    /// Registers no services, so nothing in this host can be injected beyond the framework
    /// defaults.
    /// </summary>
    public class Startup
    {
        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
        
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env)
        {
            // The detailed exception page is shown only in the Development environment.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }

            // UseRouting must come before UseEndpoints so the matched endpoint is known when
            // endpoints run.
            app.UseRouting();

            app.UseEndpoints(endpoints =>
            {
                // Only the root path is mapped; every other request gets no endpoint.
                endpoints.MapGet("/", async context =>
                {
                    await context.Response.WriteAsync("Hello World!");
                });
            });
        }
    }
}
