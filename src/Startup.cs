using System;
using InterfaceManager.RepositoryInterface;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Repository.dbContect;
using Repository.Repository;

namespace Repository
{
    /// <summary>
    /// Registers the context, the AutoMapper profiles and the repositories, and makes the schema
    /// when the host starts.
    /// </summary>
    public class Startup
    {
        public Startup(IConfiguration configuration)
        {
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        // This method gets called by the runtime. Use this method to add services to the container.
        public void ConfigureServices(IServiceCollection services)
        {
            // PostgreSQL stands in for SQL Server; legacy timestamps save the callers' dates as given.
            AppContext.SetSwitch("Npgsql.EnableLegacyTimestampBehavior", true);
            services.AddDbContext<AppicationContext>(o => o.UseNpgsql(Configuration.GetConnectionString("DefaultConnection")));
            services.AddAutoMapper(typeof(Startup).Assembly);

            services.AddScoped<IAuthRepo, AuthRepo>();
            services.AddScoped<IUnitRepo, UnitRepo>();
            services.AddScoped<IItemGroupRepo, ItemGroupRepo>();
            services.AddScoped<IItemMasterRepo, ItemMasterRepo>();
            services.AddScoped<IPartyMasterRepo, PartyMasterRepo>();
            services.AddScoped<ITermsRepo, TermsRepo>();
            services.AddScoped<IQuotationRepo, QuotationRepo>();
            services.AddScoped<IPFIissuedRepo, PFIissuedRepo>();
            services.AddScoped<IPaymentReceivedRepo, PaymentReceivedRepo>();
        }

        // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
        public void Configure(IApplicationBuilder app, IWebHostEnvironment env, AppicationContext context)
        {
            // No migration exists for this context, so the tables are made from the model.
            context.Database.EnsureCreated();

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
