/*
 * EF Core context that exposes one set for each table and builds its model from the configuration
 * classes in its own assembly.
 */
using Microsoft.EntityFrameworkCore;
using Repository.Models;

namespace Repository.dbContect
{
    public class AppicationContext : DbContext
    {
        //table declaration
        public DbSet<Unit> Unit { get; set; }
        public DbSet<ItemGroup> ItemGroup { get; set; }
        public DbSet<PartyMaster> PartyMaster { get; set; }
        public DbSet<ItemMaster> ItemMaster { get; set; }
        public DbSet<Terms> Terms { get; set; }
        public DbSet<Users> Users { get; set; }
        public DbSet<RefreshToken> RefreshToken { get; set; }
        public DbSet<Quotation> Quotation { get; set; }
        public DbSet<QuotationLedger> QuotationLedger { get; set; }
        public DbSet<PaymentReceived> PaymentReceived { get; set; }
        public DbSet<PFIissued> PFIissued { get; set; }

        /// <summary>
        /// The caller supplies the provider and connection settings through the options passed in
        /// here.
        /// </summary>
        public AppicationContext(DbContextOptions<AppicationContext> options) : base(options)
        {

        }

        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            // Applies every IEntityTypeConfiguration implementation found in this assembly. A new
            // configuration class therefore takes effect as soon as it is added, with no change
            // needed in this method.
            modelBuilder.ApplyConfigurationsFromAssembly(typeof(AppicationContext).Assembly);
        }

    }
}
