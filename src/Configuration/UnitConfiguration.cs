/*
 * Maps Unit to the "Unit" table with an identity unitId key and a required unit name of at most
 * 100 characters that must be unique. ItemMaster and QuotationLedger refer to units by unitId.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Repository.Models;

namespace Repository.Configuration
{
    public class UnitConfiguration : IEntityTypeConfiguration<Unit>
    {
        public void Configure(EntityTypeBuilder<Unit> builder)
        {
            builder.ToTable("Unit");
            //set primary key
            builder.HasKey(p => p.unitId);
            builder.Property(p => p.unitId).UseIdentityColumn(1, 1);
            //set unique index
            builder.HasIndex(p => p.unitName).IsUnique();
            // specify values for columns
            builder.Property(p => p.unitName).IsRequired().HasMaxLength(100);

        }
    }
}
