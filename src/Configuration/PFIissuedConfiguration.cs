/*
 * Maps PFIissued to the "PFIissued" table with an identity Id key, and makes finYear, vNo and
 * pfiNo required, capped at 5, 5 and 15 characters.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;
namespace Repository.Configuration
{
    public class PFIissuedConfiguration : IEntityTypeConfiguration<PFIissued>
    {
        public void Configure(EntityTypeBuilder<PFIissued> builder)
        {
            builder.ToTable("PFIissued");
            //set primary key
            builder.HasKey(p => p.Id);
            // No unique index is declared for this table, so the schema does not stop two rows
            // from having the same vNo or pfiNo.
            builder.Property(p => p.Id).UseIdentityColumn(1, 1);
            // specify values for columns
            builder.Property(p => p.finYear).IsRequired().HasMaxLength(5);
            builder.Property(p => p.vNo).IsRequired().HasMaxLength(5);
            builder.Property(p => p.pfiNo).IsRequired().HasMaxLength(15);
        }
    }
}
